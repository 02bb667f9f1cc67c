using System.Net;

namespace USBIPCommonLibrary
{
    public class NetworkHelper
    {
        public static uint ToIntHostOrder(string ipAddress)
        {
            byte[] bytes = IPAddress.Parse(ipAddress).GetAddressBytes();
            return (uint)(bytes[0] << 24 | bytes[1] << 16 | bytes[2] << 8 | bytes[3]);
        }
    }
}
