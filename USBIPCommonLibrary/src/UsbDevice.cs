/*
 * Holds one USB device's bus id, display name, vendor and product ids, binding flag and port
 * number as plain settable properties.
 */
namespace USBIPCommonLibrary
{
    public class UsbDevice
    {
        public UsbDevice() { } //empty

        /// <summary>
        /// Chains with an empty name, so Name starts empty rather than null.
        /// </summary>
        public UsbDevice(string busId) : this(busId, "") { }

        public UsbDevice(string busId, string name)
        {
            BusId = busId;
            Name = name;
        }

        public UsbDevice(string busId, string name, int portId) : this(busId, name)
        {
            PortId = portId;
        }

        public string BusId { get; set; }
        public string Name { get; set; }
        public ushort VendorId { get; set; }
        public ushort ProductId { get; set; }
        public bool IsBinded { get; set; }
        public int PortId { get; set; }
    }
}
