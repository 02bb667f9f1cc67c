/*
 * Declares buffer sizes, SDK result codes, bind states and packed structs laid out byte for byte
 * for interop marshaling. Each device record begins with UOIP_DEVICE_INFO, followed by a bind
 * state or port id where that record type has one.
 */
using System.Runtime.InteropServices;

namespace USBIPCommonLibrary
{ 
    public class UsbipDefines
    {
        public const int BUS_ID_MAX_SIZE = 32;
        public const int DESC_MAX_SIZE = 260;

        public const int SDK_NO_ERROR = 0;
        public const int SDK_ERROR = -1;
        public const int SDK_IPC_OPEN_FAIL = -10;
        public const int SDK_IPC_WRITE_FAIL = -11;
        public const int SDK_IPC_READ_FAIL = -12;
        public const int SDK_ATTACH_FAIL = -20;
        public const int SDK_DETACH_FAIL = -21;
        public const int SDK_BIND_FAIL = -22;
        public const int SDK_UNBIND_FAIL = -23;

        /// <summary>
        /// These are the values carried in UOIP_LOCAL_DEVICE_INFO.isBinded.
        /// </summary>
        public const int BINDED = 1;
        public const int UNBINDED = 2;        

        /// <summary>
        /// The bytes lie as busId 0–31, deviceDescription 32–291, vendorId 292–293 and productId
        /// 294–295, so Size is 296. ByValTStr counts characters, so these offsets hold only under
        /// the default single-byte ANSI marshaling, and each string keeps its terminating null
        /// inside SizeConst.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 296)]
            public struct UOIP_DEVICE_INFO
            {
                [FieldOffset(0)]
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = BUS_ID_MAX_SIZE)]
                public string busId;
                [FieldOffset(BUS_ID_MAX_SIZE)]
                [MarshalAs(UnmanagedType.ByValTStr, SizeConst = DESC_MAX_SIZE)]
                public string deviceDescription;
                [FieldOffset(BUS_ID_MAX_SIZE + DESC_MAX_SIZE)]
                [MarshalAs(UnmanagedType.U2)]
                public ushort vendorId;
                [FieldOffset(BUS_ID_MAX_SIZE + DESC_MAX_SIZE + 2)]
                [MarshalAs(UnmanagedType.U2)]
                public ushort productId;
            }

            /// <summary>
            /// With Pack = 1, isBinded follows the 296-byte device info directly, for 300 bytes in
            /// all; the import struct places portId the same way.
            /// </summary>
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct UOIP_LOCAL_DEVICE_INFO
            {
                public UOIP_DEVICE_INFO deviceInfo;
                public int isBinded;
            }
            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct UOIP_REMOTE_DEVICE_INFO
            {
                public UOIP_DEVICE_INFO deviceInfo;
            }

            [StructLayout(LayoutKind.Sequential, Pack = 1)]
            public struct UOIP_IMPORT_DEVICE_INFO
            {
                public UOIP_DEVICE_INFO deviceInfo;
                public int portId;
            }
    }
}
