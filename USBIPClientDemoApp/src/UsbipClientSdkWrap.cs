/*
 * UsbipClient checks its arguments, converts the server address with NetworkHelper.ToIntHostOrder,
 * and forwards each call to an IUsbIpClientSdk. That SDK is the native-backed UsbipClientSdkWrap
 * by default, or one given to the constructor. Device enumeration makes two calls: the first asks
 * for the count with an empty buffer, and the second fills a buffer of that size. The entries are
 * then turned into UsbDevice objects by UsbDeviceFactory. AttachToDevice chains Attach,
 * ImportDevices and FindPortId, so a successful attach also stores the local port on the device.
 */
using System;
using System.Collections.Generic;
using USBIPCommonLibrary;

namespace USBIPClientDemoApp
{
    public class UsbipClient : IUsbipClient
    {
        private readonly IUsbIpClientSdk sdk;

        public UsbipClient()
        {
            this.sdk = new UsbipClientSdkWrap();
        }

        /// <summary>
        /// Lets the caller supply the IUsbIpClientSdk in place of the native wrapper.
        /// </summary>
        public UsbipClient(IUsbIpClientSdk mockSdk)
        {
            this.sdk = mockSdk;
        }

        public int Attach(string ipAddress, string busId)
        {
            if (string.IsNullOrEmpty(ipAddress) || string.IsNullOrEmpty(busId))
            {
                throw new ArgumentNullException("BusId is null or empty.");
            }

            // The bus id's length is passed alongside the string as the native size argument, and
            // the status code is returned to the caller unchecked.
            return sdk.Attach(NetworkHelper.ToIntHostOrder(ipAddress), busId, busId.Length);
        }

        public int Detach(uint portId)
        {
            if (portId == 0)
            {
                throw new ArgumentNullException("Invalid Port Id");
            }

            return sdk.Detach(portId);
        }

        public List<UsbDevice> ImportDevices()
        {
            UsbipDefines.UOIP_IMPORT_DEVICE_INFO[] deviceInfoArray = null;
            uint actualDeviceInfoSize;
            List<UsbDevice> list = new List<UsbDevice>();
            // The first call passes a null array with capacity 0 only to learn how many imported
            // devices exist; an error here yields an empty list rather than an exception.
            if (sdk.ImportDevices(deviceInfoArray, 0, out actualDeviceInfoSize) != UsbipDefines.SDK_NO_ERROR)
            {
                return list;
            }

            if (actualDeviceInfoSize == 0)
            {
                return list;
            }

            // Example: if the first call reports 3, a 3-element buffer is allocated. If the second
            // call then reports 2, the resize trims the buffer to 2, while a report of 5 keeps all
            // 3, since only 3 slots exist.
            deviceInfoArray = new UsbipDefines.UOIP_IMPORT_DEVICE_INFO[actualDeviceInfoSize];
            if (sdk.ImportDevices(deviceInfoArray, (uint)deviceInfoArray.Length, out actualDeviceInfoSize) != UsbipDefines.SDK_NO_ERROR)
            {
                return list;
            }

            Array.Resize(ref deviceInfoArray, (int)Math.Min(actualDeviceInfoSize, (uint)deviceInfoArray.Length));
            return UsbDeviceFactory.Creates(deviceInfoArray);
        }

        public List<UsbDevice> ListRemoteDevices(string ipAddress)
        {
            if (string.IsNullOrEmpty(ipAddress))
            {
                throw new ArgumentNullException("ipAddr is null or empty.");
            }

            UsbipDefines.UOIP_REMOTE_DEVICE_INFO[] remoteDeviceInfoArray = null;
            // Same two-call pattern as ImportDevices, except that an SDK error in either call
            // throws InvalidOperationException carrying the code.
            int result = sdk.ListRemoteDevices(NetworkHelper.ToIntHostOrder(ipAddress), remoteDeviceInfoArray, 0, out uint actualRemoteDeviceInfoSize);
            if (result != UsbipDefines.SDK_NO_ERROR)
            {
                throw new InvalidOperationException($"SDK Error: {result}");
            }

            if (actualRemoteDeviceInfoSize == 0)
            {
                return new List<UsbDevice>();
            }

            remoteDeviceInfoArray = new UsbipDefines.UOIP_REMOTE_DEVICE_INFO[actualRemoteDeviceInfoSize];
            result = sdk.ListRemoteDevices(NetworkHelper.ToIntHostOrder(ipAddress), remoteDeviceInfoArray, (uint)remoteDeviceInfoArray.Length, out actualRemoteDeviceInfoSize);
            if (result != UsbipDefines.SDK_NO_ERROR)
            {
                throw new InvalidOperationException($"SDK Error: {result}");
            }

            Array.Resize(ref remoteDeviceInfoArray, (int)Math.Min(actualRemoteDeviceInfoSize, (uint)remoteDeviceInfoArray.Length));
            return UsbDeviceFactory.Creates(remoteDeviceInfoArray);
        }

        public int AttachToDevice(string ipAddress, UsbDevice device)
        {
            if (string.IsNullOrEmpty(ipAddress) || device == null)
            {
                throw new ArgumentNullException("ipAddress or usbDevice is null or empty.");
            }

            int result = Attach(ipAddress, device.BusId);
            if (result == UsbipDefines.SDK_NO_ERROR)
            {
                // Only a successful attach triggers the port lookup; FindPortId can throw, so this
                // method may fail even though the device is already attached.
                device.PortId = FindPortId(ImportDevices(), device.BusId);
            }

            return result;
        }

        private static int FindPortId(List<UsbDevice> list, string busId)
        {
            // An empty list also results when ImportDevices hits an SDK error, because it returns
            // an empty list then; a non-empty list without the bus id gives -1 instead.
            if (list.Count == 0)
            {
                throw new InvalidOperationException("Attach OK but Not Exist : " + busId);
            }

            UsbDevice dev = list.Find(x => x.BusId == busId);
            if (dev != null)
            {
                return dev.PortId;
            }

            return -1;
        }

    }

    /// <summary>
    /// Thin forwarder from IUsbIpClientSdk to the static P/Invoke methods, so UsbipClient can be
    /// handed another implementation.
    /// </summary>
    class UsbipClientSdkWrap : IUsbIpClientSdk
    {
        public int Attach(uint ipAddr, string busId, int busIdSize)
        {
            return UsbipClientSdk.UoipClient_Attach(ipAddr, busId, busIdSize);
        }

        public int Detach(uint portId)
        {
            return UsbipClientSdk.UoipClient_Detach(portId);
        }

        public int ImportDevices(UsbipDefines.UOIP_IMPORT_DEVICE_INFO[] importDevicesInfo, uint importDevicesInfoSize, out uint actualImportDevicesInfoSize)
        {
            return UsbipClientSdk.UoipClient_ImportDevices(importDevicesInfo, importDevicesInfoSize, out actualImportDevicesInfoSize);
        }

        public int ListRemoteDevices(uint ipAddr, UsbipDefines.UOIP_REMOTE_DEVICE_INFO[] remoteDevicesInfo, uint remoteDevicesInfoSize, out uint actualRemoteDevicesInfoSize)
        {
            return UsbipClientSdk.UoipClient_ListRemoteDevices(ipAddr, remoteDevicesInfo, remoteDevicesInfoSize, out actualRemoteDevicesInfoSize);
        }
    }
}
