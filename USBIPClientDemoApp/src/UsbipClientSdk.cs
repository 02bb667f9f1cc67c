/*
 * Declares cdecl P/Invoke entry points into uoip_client_sdk.dll, each returning an int status
 * code. The list and import functions take a caller-allocated array, its capacity and an out count
 * of available entries. [Out] copies the natively filled elements back into the managed array.
 * Attach takes the bus id marshalled as an ANSI string, plus its length as a separate argument.
 */
using System.Runtime.InteropServices;
using USBIPCommonLibrary;

namespace USBIPClientDemoApp
{
    public class UsbipClientSdk
    {
        [DllImport("uoip_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UoipClient_ListRemoteDevices(uint ipAddr,
            [Out] UsbipDefines.UOIP_REMOTE_DEVICE_INFO[] remoteDevicesInfo, 
            uint remoteDevicesInfoSize,
            out uint actualRemoteDevicesInfoSize);

        [DllImport("uoip_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UoipClient_Attach(uint ipAddr,
            [MarshalAs(UnmanagedType.LPStr)] string busId, 
            int busIdSize);

        [DllImport("uoip_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UoipClient_Detach(uint portId);

        [DllImport("uoip_client_sdk.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UoipClient_ImportDevices([Out] UsbipDefines.UOIP_IMPORT_DEVICE_INFO[] importDevicesInfo, 
            uint importDevicesInfoSize,
            out uint actualImportDevicesInfoSize);
    }
}
