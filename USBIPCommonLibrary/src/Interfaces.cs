/*
 * Declares contracts for the USB/IP client and server, the view model, the device-item actions,
 * and the file, path and environment helpers. In the *Sdk interfaces the caller passes a
 * preallocated array and its length, and the count actually filled comes back through an out
 * parameter. IUsbipClient and IUsbIpServer expose the same operations with string addresses and
 * lists of UsbDevice.
 */
using System.Collections.Generic;

namespace USBIPCommonLibrary
{ 
    public interface IClientMainViewModel
    {
        void ListRefreshThreadStartCall(string serverIP);
    }
    public interface IClosable
    {
        void Close();
    }

    public interface IEnvironmentWrapper
    {
        string GetProgramDataVariable();
    }

    public interface IFileMgr
    {
        System.IO.Stream FileOpen(string fileName);
        System.IO.Stream FileOpenOrCreate(string fileName);
        bool HasConfigFile(string fileName);
        void CreateDirectoryIfNotExist(string fileName);
    }

    public interface IPathMgr
    {
        string GetConfigDirPath();
        string GetConfigFilePath();
    }

    public interface IUsbDeviceItemAction
    {
        void LeftCommandAction(UsbDeviceItem item);
        void RightCommandAction(UsbDeviceItem item);
        void DoubleClickCommandAction(UsbDeviceItem item);
    }

    public interface IUsbIpClientSdk
    {
        /// <summary>
        /// Here ipAddr is a uint, whereas IUsbipClient takes the address as a string.
        /// </summary>
        int ListRemoteDevices(uint ipAddr,
            UsbipDefines.UOIP_REMOTE_DEVICE_INFO[] remoteDevicesInfo, uint remoteDevicesInfoSize, out uint actualRemoteDevicesInfoSize);
        /// <summary>
        /// The bus id's length is passed alongside the string.
        /// </summary>
        int Attach(uint ipAddr, string busId, int busIdSize);
        int Detach(uint portId);
        int ImportDevices(UsbipDefines.UOIP_IMPORT_DEVICE_INFO[] importDevicesInfo, uint importDevicesInfoSize,
            out uint actualImportDevicesInfoSize);
    }
    public interface IUsbIpServer
    {
        List<UsbDevice> GetConnectedList();
        int Share(string busId);
        int Unshare(string busId);
    }

    public interface IUsbipClient
    {
        List<UsbDevice> ListRemoteDevices(string ipAddr);
        int Attach(string ipAddr, string busId);
        /// <summary>
        /// Detach takes the port id that ImportDevices reports for each device, not a bus id.
        /// </summary>
        int Detach(uint PortId);
        List<UsbDevice> ImportDevices();
    }

    public interface IUsbipServerSdk
    {
        int ListLocalDevices(UsbipDefines.UOIP_LOCAL_DEVICE_INFO[] localDevicesInfo, uint localDevicesInfoSize, out uint actualLocalDevicesInfoSize);
        int Bind(string busId);
        int Unbind(string busId);
    }
}
