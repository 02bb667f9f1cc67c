/*
 * Adapts a generic device list item for the client side. ClientUsbDeviceItem records the server
 * address the item came from, and ClientItemAction turns the item's commands into client calls.
 * Double-click opens a modal property window. The left command attaches the device on its server
 * and then looks up the local port it was imported on. The right command detaches by that port.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using USBIPCommonLibrary;

namespace USBIPClientDemoApp
{
    public class ClientItemAction : IUsbDeviceItemAction
    {
        public ClientItemAction(IUsbipClient sdk)
        {
            this.sdk = sdk;
        }

        public void DoubleClickCommandAction(UsbDeviceItem item)
        {
            var devWin = new DevicePropertyWindow(item);
            devWin.ShowDialog();
        }

        public void LeftCommandAction(UsbDeviceItem item)
        {
            ClientUsbDeviceItem cItem = item as ClientUsbDeviceItem;
            // Success is checked against SDK_NO_ERROR; any other return code falls through to the
            // exception below and leaves Using and PortId unchanged.
            if (sdk.Attach(cItem.ServerIp, item.BusId) == UsbipDefines.SDK_NO_ERROR)
            {
                item.Using = true;
                List<UsbDevice> list = sdk.ImportDevices();
                // PortId -1 marks an attach that succeeded but reported no imported devices, and
                // -2 one whose bus id was not among them; both are at or below zero, so
                // RightCommandAction will not try to detach them.
                if (list == null || list.Count == 0)
                {
                    item.PortId = -1;
                    return;
                }

                UsbDevice dev = list.Find(x => x.BusId == item.BusId);
                if (dev != null)
                {
                    item.PortId = dev.PortId;
                }
                else
                {
                    item.PortId = -2;
                }
                return;
            }

            throw new Exception("Device attach failed.");
        }

        public void RightCommandAction(UsbDeviceItem item)
        {
            // Items that were never attached, or whose port lookup failed, are skipped silently
            // here rather than raising an error.
            if (item.PortId > 0)
            {
                if (sdk.Detach((uint)item.PortId) == UsbipDefines.SDK_NO_ERROR)
                {
                    item.Using = false;
                    return;
                }

                throw new Exception("Device detach failed.");
            }
        }

        private IUsbipClient sdk;
    }

    public class ClientUsbDeviceItem : UsbDeviceItem
    {
        /// <summary>
        /// Without an explicit client, each item gets its own ClientItemAction over a new
        /// UsbipClient.
        /// </summary>
        public ClientUsbDeviceItem(string serverIpAddress, UsbDevice usbDevice) :
            this(serverIpAddress, usbDevice, new ClientItemAction(new UsbipClient()))
        {
        }

        public ClientUsbDeviceItem(UsbDevice usbDevice, IUsbDeviceItemAction action) : 
            base(usbDevice, action)
        {
        }

        public ClientUsbDeviceItem(string serverIpAddress, UsbDevice usbDevice, IUsbipClient sdk) :
            this(serverIpAddress, usbDevice, new ClientItemAction(sdk))
        {
        }

        public ClientUsbDeviceItem(string serverIpAddress, UsbDevice usbDevice, ClientItemAction action) :
            base(usbDevice, action)
        {
            ServerIp = serverIpAddress;
        }

        public string ServerIp { get; set; }
    }
}
