/*
 * Drives the list, attach and detach jobs through MainViewModel, the device observer and
 * UsbipClient against the native SDK, whose shared devices come from the file named by
 * USBIP_STUB_DEVICES. The constructor rewrites that file before each test; each line holds server,
 * bus id, vendor id, product id and name.
 */
using System;
using System.IO;
using System.Linq;
using USBIPClientDemoApp;
using USBIPCommonLibrary;
using Xunit;

namespace USBIPTests
{
    /// <summary>
    /// The list, attach and detach jobs through the program's own joins, on the native client SDK's
    /// stand-in, whose attached devices live in this process.
    /// </summary>
    [Collection("ClientSdkStub")]
    public class StubJobTests : IClosable
    {
        /// <summary>
        /// Set when the add command closes this object as its dialog window.
        /// </summary>
        private bool closed;

        public StubJobTests()
        {
            File.WriteAllText(Environment.GetEnvironmentVariable("USBIP_STUB_DEVICES"),
                "192.168.7.1 1-1 046d c077 USB Optical Mouse\n" +
                "192.168.7.2 2-1 04f2 b2ea Integrated Camera\n" +
                "192.168.7.1 1-2 0781 5581 USB Flash Drive\n");
        }

        public void Close()
        {
            this.closed = true;
        }

        /// <summary>
        /// Goes through ServerAddViewModel as the dialog does, passing this as the window; the
        /// observer's list holds the items of every added server.
        /// </summary>
        private UsbDeviceItems AddServer(MainViewModel viewModel, string serverIp)
        {
            viewModel.addServerViewModel.ServerIpAddress = serverIp;
            viewModel.addServerViewModel.AddCommand.Execute(this);
            return viewModel.DeviceListObserver.DeviceList;
        }

        private UsbDeviceItem ListedItem(string busId)
        {
            UsbDeviceItems list = AddServer(new MainViewModel(), "192.168.7.1");
            DeviceRuleTests.WaitFor(() => list.Count == 2);
            return list.Single(x => x.BusId == busId);
        }

        /// <summary>
        /// A fresh client reads the import list; SingleOrDefault gives 0 when the bus id is not
        /// imported.
        /// </summary>
        private static int ImportedPort(string busId)
        {
            return new UsbipClient().ImportDevices().Where(x => x.BusId == busId).Select(x => x.PortId).SingleOrDefault();
        }

        [Fact]
        public void ListShowsTheAddedServersDevicesAndGoesOnAfterAnUnknownServer()
        {
            MainViewModel viewModel = new MainViewModel();
            // The unknown server's listing keeps failing and counts as empty, so it adds nothing
            // and does not stop the next server.
            UsbDeviceItems list = AddServer(viewModel, "192.168.7.9");
            AddServer(viewModel, "192.168.7.1");

            DeviceRuleTests.WaitFor(() => list.Count == 2);
            Assert.True(this.closed);
            Assert.Equal(new[] { "USB Optical Mouse", "USB Flash Drive" }, list.Select(x => x.Name));
            Assert.Equal(new[] { "1-1", "1-2" }, list.Select(x => x.BusId));
            // The file's hex ids show up in upper case, for example 046d c077 as
            // VID_046D&PID_C077.
            Assert.Equal(new[] { "VID_046D&PID_C077", "VID_0781&PID_5581" }, list.Select(x => x.Description));
        }

        [Fact]
        public void AttachTurnsTheItemOnWithTheStandInsPortAndAFailedAttachLeavesItOff()
        {
            UsbDeviceItem item = ListedItem("1-1");

            item.LeftCommand.Execute(null);

            Assert.True(item.Using);
            Assert.True(item.PortId > 0);
            Assert.Equal(ImportedPort("1-1"), item.PortId);
            Assert.Equal(UsbDeviceItem.ON_IMAGE, item.ImageButtonName);
            Assert.True(item.RightCommand.CanExecute(null));
            Assert.False(item.LeftCommand.CanExecute(null));

            // Bus id 9-9 is not in the file, so the attach fails with this message and the item
            // stays off with port 0.
            UsbDeviceItem unshared = new ClientUsbDeviceItem("192.168.7.1", new UsbDevice("9-9", "gone"));
            Exception error = Assert.Throws<Exception>(() => unshared.LeftCommand.Execute(null));
            Assert.Equal("Device attach failed.", error.Message);
            Assert.False(unshared.Using);
            Assert.Equal(0, unshared.PortId);
            Assert.Equal(UsbDeviceItem.OFF_IMAGE, unshared.ImageButtonName);
        }

        [Fact]
        public void DetachTurnsTheItemOffAndReleasesItsPort()
        {
            UsbDeviceItem item = ListedItem("1-2");
            item.LeftCommand.Execute(null);

            item.RightCommand.Execute(null);

            Assert.False(item.Using);
            Assert.Equal(UsbDeviceItem.OFF, item.Status);
            Assert.True(item.LeftCommand.CanExecute(null));
            // After the detach the bus id has left the import list, so ImportedPort gives 0.
            Assert.Equal(0, ImportedPort("1-2"));
        }

        [Fact]
        public void ClientStoresTheAttachedPortOnTheDeviceAndTurnsSdkErrorsIntoExceptions()
        {
            UsbipClient client = new UsbipClient();
            UsbDevice device = client.ListRemoteDevices("192.168.7.2").Single();

            // A successful attach writes the imported port onto the UsbDevice itself.
            Assert.Equal(UsbipDefines.SDK_NO_ERROR, client.AttachToDevice("192.168.7.2", device));
            Assert.Equal(ImportedPort("2-1"), device.PortId);
            int port = device.PortId;
            // A second attach of the same device returns the attach-fail code and leaves the
            // stored port unchanged.
            Assert.Equal(UsbipDefines.SDK_ATTACH_FAIL, client.AttachToDevice("192.168.7.2", device));
            Assert.Equal(port, device.PortId);
            // A listing the SDK fails becomes an exception carrying its error code.
            InvalidOperationException error = Assert.Throws<InvalidOperationException>(() => client.ListRemoteDevices("192.168.7.9"));
            Assert.Equal("SDK Error: -1", error.Message);
        }
    }
}
