/*
 * Converts the marshaled device-info structs into UsbDevice objects. Every overload copies the bus
 * id, the description as Name, the vendor id and the product id. The local form also sets IsBinded
 * and the import form sets PortId. Each Creates overload maps its array element by element into a
 * new list in the same order.
 */
using System.Collections.Generic;
using static USBIPCommonLibrary.UsbipDefines;

namespace USBIPCommonLibrary
{
    public class UsbDeviceFactory
    {
        public static UsbDevice Create(UOIP_LOCAL_DEVICE_INFO info)
        {
            UsbDevice item = new UsbDevice();

            item.BusId = info.deviceInfo.busId;
            item.Name = info.deviceInfo.deviceDescription;
            item.VendorId = info.deviceInfo.vendorId;
            item.ProductId = info.deviceInfo.productId;
            // Only BINDED (1) counts as bound; UNBINDED (2), 0 or any other value gives false.
            item.IsBinded = info.isBinded == BINDED;
            return item;
        }
        public static UsbDevice Create(UOIP_IMPORT_DEVICE_INFO info)
        {
            UsbDevice item = new UsbDevice();

            item.BusId = info.deviceInfo.busId;
            item.Name = info.deviceInfo.deviceDescription;
            item.VendorId = info.deviceInfo.vendorId;
            item.ProductId = info.deviceInfo.productId;
            item.PortId = info.portId;
            return item;
        }
        public static UsbDevice Create(UOIP_REMOTE_DEVICE_INFO info)
        {
            UsbDevice item = new UsbDevice();

            // Remote records carry no bind state or port id, so those properties are left unset.
            item.BusId = info.deviceInfo.busId;
            item.Name = info.deviceInfo.deviceDescription;
            item.VendorId = info.deviceInfo.vendorId;
            item.ProductId = info.deviceInfo.productId;
            return item;
        }
        public static List<UsbDevice> Creates(UOIP_LOCAL_DEVICE_INFO[] info)
        {
            List<UsbDevice> items = new List<UsbDevice>();
            // An empty array yields an empty list, and a null array throws on info.Length.
            for (int i = 0; i < info.Length; i++)
            {
                items.Add(Create(info[i]));
            }
            return items;
        }

        public static List<UsbDevice> Creates(UOIP_REMOTE_DEVICE_INFO[] info)
        {
            List<UsbDevice> items = new List<UsbDevice>();
            for (int i = 0; i < info.Length; i++)
            {
                items.Add(Create(info[i]));
            }
            return items;
        }

        public static List<UsbDevice> Creates(UOIP_IMPORT_DEVICE_INFO[] info)
        {
            List<UsbDevice> items = new List<UsbDevice>();
            for (int i = 0; i < info.Length; i++)
            {
                items.Add(Create(info[i]));
            }
            return items;
        }


    }
}
