// Stand-in for the outside single-file IniFile library, which no registry serves: only what
// ExpirationDateMgr calls. Reading and writing are handed on to ini-parser-netstandard.
using System.IO;
using IniParser;
using IniParser.Model;

public class IniFile
{
    private IniData data = new IniData();

    public IniSection this[string section]
    {
        get { return new IniSection(this.data, section); }
    }

    public void Load(Stream stream, bool append)
    {
        IniData read = new StreamIniDataParser().ReadData(new StreamReader(stream));
        if (append)
        {
            this.data.Merge(read);
        }
        else
        {
            this.data = read;
        }
    }

    /// <summary>
    /// Flushes and leaves the stream open, as its callers own it.
    /// </summary>
    public void Save(Stream stream)
    {
        StreamWriter writer = new StreamWriter(stream);
        new StreamIniDataParser().WriteData(writer, this.data);
        writer.Flush();
    }
}

public class IniSection
{
    private readonly IniData data;
    private readonly string name;

    public IniSection(IniData data, string name)
    {
        this.data = data;
        this.name = name;
    }

    public IniValue this[string key]
    {
        get { return new IniValue(this.data.Sections.GetSectionData(this.name)?.Keys[key]); }
        set
        {
            this.data.Sections.AddSection(this.name);
            this.data[this.name][key] = value.GetString();
        }
    }
}

public struct IniValue
{
    private readonly string value;

    public IniValue(string value)
    {
        this.value = value;
    }

    public string GetString()
    {
        return this.value ?? "";
    }

    public static implicit operator IniValue(string value)
    {
        return new IniValue(value);
    }
}
