/*
 * Checks UsbipClient against a fake native SDK: arguments are rejected before any SDK call, each
 * list is read by asking its count with size 0 and then filling a buffer of that size, and a count
 * that drops between the two calls or a failing import is handled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using USBIPClientDemoApp;
using USBIPCommonLibrary;
using Xunit;

namespace USBIPTests
{
    /// <summary>
    /// Test double of the native SDK's list calls: fills at most the size asked and records it.
    /// </summary>
    public class FakeUsbIpClientSdk : IUsbIpClientSdk
    {
        public string[] RemoteBusIds = new string[0];
        public string[] ImportedBusIds = new string[0];
        public int ImportResult = 0;
        /// <summary>
        /// The fill call reports this many fewer devices than the sizing call, as if devices
        /// vanished in between.
        /// </summary>
        public int DroppedAfterSizing = 0;
        public List<uint> SizesAsked = new List<uint>();

        private static UsbipDefines.UOIP_DEVICE_INFO Info(string busId)
        {
            return new UsbipDefines.UOIP_DEVICE_INFO { busId = busId, deviceDescription = "dev " + busId };
        }

        public int ListRemoteDevices(uint ipAddr, UsbipDefines.UOIP_REMOTE_DEVICE_INFO[] remoteDevicesInfo, uint remoteDevicesInfoSize, out uint actualRemoteDevicesInfoSize)
        {
            SizesAsked.Add(remoteDevicesInfoSize);
            // For example, with three remote ids and one dropped, the size-0 call reports 3 and
            // the fill call with size 3 reports 2 and fills two slots.
            int count = RemoteBusIds.Length - (remoteDevicesInfoSize == 0 ? 0 : DroppedAfterSizing);
            actualRemoteDevicesInfoSize = (uint)count;
            for (int i = 0; i < remoteDevicesInfoSize && i < count; i++)
            {
                remoteDevicesInfo[i].deviceInfo = Info(RemoteBusIds[i]);
            }
            return 0;
        }

        public int Attach(uint ipAddr, string busId, int busIdSize)
        {
            return 0;
        }

        public int Detach(uint portId)
        {
            return 0;
        }

        public int ImportDevices(UsbipDefines.UOIP_IMPORT_DEVICE_INFO[] importDevicesInfo, uint importDevicesInfoSize, out uint actualImportDevicesInfoSize)
        {
            SizesAsked.Add(importDevicesInfoSize);
            int count = ImportedBusIds.Length - (importDevicesInfoSize == 0 ? 0 : DroppedAfterSizing);
            actualImportDevicesInfoSize = (uint)count;
            for (int i = 0; i < importDevicesInfoSize && i < count; i++)
            {
                importDevicesInfo[i].deviceInfo = Info(ImportedBusIds[i]);
                // Ports are numbered by position from 1, so the client's port values can be
                // checked.
                importDevicesInfo[i].portId = i + 1;
            }
            // The same result code is returned for both the sizing call and the fill call.
            return ImportResult;
        }
    }

    public class UsbipClientTests
    {
        [Fact]
        public void EmptyArgumentsAreRejectedBeforeTheSdk()
        {
            FakeUsbIpClientSdk sdk = new FakeUsbIpClientSdk();
            UsbipClient client = new UsbipClient(sdk);

            Assert.Throws<ArgumentNullException>(() => client.Attach("", "1-1"));
            Assert.Throws<ArgumentNullException>(() => client.Attach("10.0.0.1", null));
            // Port 0 is refused in the same way as an empty string.
            Assert.Throws<ArgumentNullException>(() => client.Detach(0));
            Assert.Throws<ArgumentNullException>(() => client.ListRemoteDevices(null));
            Assert.Throws<ArgumentNullException>(() => client.AttachToDevice("10.0.0.1", null));
            // No size was ever asked, so none of the rejected calls reached the SDK.
            Assert.Empty(sdk.SizesAsked);
        }

        [Fact]
        public void ListsAskTheCountFirstThenFillABufferOfThatSize()
        {
            FakeUsbIpClientSdk sdk = new FakeUsbIpClientSdk();
            sdk.RemoteBusIds = new[] { "1-1", "1-2", "1-3" };
            sdk.ImportedBusIds = new[] { "1-2", "1-3" };
            UsbipClient client = new UsbipClient(sdk);

            Assert.Equal(sdk.RemoteBusIds, client.ListRemoteDevices("10.0.0.1").Select(x => x.BusId));
            Assert.Equal(new[] { 1, 2 }, client.ImportDevices().Select(x => x.PortId));
            // Remote listing asks 0 then 3; the import list asks 0 then 2.
            Assert.Equal(new uint[] { 0, 3, 0, 2 }, sdk.SizesAsked);
        }

        [Fact]
        public void DevicesGoneBeforeTheFillCallAreNotListed()
        {
            FakeUsbIpClientSdk sdk = new FakeUsbIpClientSdk();
            sdk.RemoteBusIds = new[] { "1-1", "1-2", "1-3" };
            sdk.ImportedBusIds = new[] { "1-2", "1-3" };
            sdk.DroppedAfterSizing = 1;
            UsbipClient client = new UsbipClient(sdk);

            // The client keeps only as many entries as the fill call reports, so the last slot of
            // the larger buffer is not listed.
            Assert.Equal(new[] { "1-1", "1-2" }, client.ListRemoteDevices("10.0.0.1").Select(x => x.BusId));
            Assert.Equal(new[] { "1-2" }, client.ImportDevices().Select(x => x.BusId));
        }

        [Fact]
        public void ImportFailureIsAnEmptyListAndAnAttachWithoutImportsThrows()
        {
            FakeUsbIpClientSdk sdk = new FakeUsbIpClientSdk();
            sdk.ImportedBusIds = new[] { "1-1" };
            sdk.ImportResult = UsbipDefines.SDK_IPC_READ_FAIL;
            UsbipClient client = new UsbipClient(sdk);

            // A failing import result yields an empty list, and an attach then finds no imported
            // port for the device and throws.
            Assert.Empty(client.ImportDevices());
            Assert.Throws<InvalidOperationException>(() => client.AttachToDevice("10.0.0.1", new UsbDevice("1-1")));
        }
    }
}
