/*
 * Tests how a client item moves between off and on through its two commands, and how the device
 * list observer merges each server's listing. FakeUsbipClient stands in for IUsbipClient, so port
 * ids and detach calls can be checked directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using USBIPClientDemoApp;
using USBIPCommonLibrary;
using Xunit;

namespace USBIPTests
{
    /// <summary>
    /// Test double of the managed client: each server's shared devices, and the local import list.
    /// A server that shares nothing does not answer, as on the stand-in.
    /// </summary>
    public class FakeUsbipClient : IUsbipClient
    {
        /// <summary>
        /// Observer threads read this while the test thread calls Share, so both sides lock it.
        /// </summary>
        private readonly Dictionary<string, List<UsbDevice>> servers = new Dictionary<string, List<UsbDevice>>();
        public List<UsbDevice> Imported = new List<UsbDevice>();
        public List<uint> Detached = new List<uint>();

        public void Share(string serverIp, params string[] busIds)
        {
            lock (this.servers)
            {
                // Replaces the server's whole list; Share with no bus ids leaves it empty, which
                // ListRemoteDevices then treats as no answer.
                this.servers[serverIp] = busIds.Select(x => new UsbDevice(x, "dev " + x)).ToList();
            }
        }

        public List<UsbDevice> ListRemoteDevices(string ipAddr)
        {
            lock (this.servers)
            {
                if (!this.servers.TryGetValue(ipAddr, out List<UsbDevice> devices) || devices.Count == 0)
                {
                    throw new InvalidOperationException("SDK Error: -1");
                }
                // Returns fresh copies, so no UsbDevice is shared between the fake and the
                // observer's items.
                return devices.Select(x => new UsbDevice(x.BusId, x.Name)).ToList();
            }
        }

        public int Attach(string ipAddr, string busId)
        {
            return 0;
        }

        public int Detach(uint portId)
        {
            Detached.Add(portId);
            return 0;
        }

        /// <summary>
        /// The live list is returned, so entries the test adds before an attach are what the item
        /// searches for its port.
        /// </summary>
        public List<UsbDevice> ImportDevices()
        {
            return Imported;
        }
    }

    public class DeviceRuleTests
    {
        /// <summary>
        /// Polls up to 200 times, 50 ms apart (about ten seconds), then asserts once more so a
        /// timeout fails the test.
        /// </summary>
        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 200 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            Assert.True(condition());
        }

        [Fact]
        public void ItemIsOffUntilAttachedThenOnWithItsPortUntilDetached()
        {
            FakeUsbipClient client = new FakeUsbipClient();
            // A different device comes first in the import list, so the item must match by bus id
            // "1-1" to get port 7, not take the first entry.
            client.Imported.Add(new UsbDevice("1-2", "other", 4));
            client.Imported.Add(new UsbDevice("1-1", "dev", 7));
            UsbDeviceItem item = new ClientUsbDeviceItem("10.0.0.1", new UsbDevice("1-1", "dev"), client);

            Assert.Equal(UsbDeviceItem.OFF, item.Status);
            Assert.Equal(UsbDeviceItem.OFF_IMAGE, item.ImageButtonName);
            Assert.True(item.LeftCommand.CanExecute(null));
            Assert.False(item.RightCommand.CanExecute(null));

            item.LeftCommand.Execute(null);

            Assert.True(item.Using);
            Assert.Equal(7, item.PortId);
            Assert.Equal(UsbDeviceItem.ON, item.Status);
            Assert.Equal(UsbDeviceItem.ON_IMAGE, item.ImageButtonName);
            Assert.False(item.LeftCommand.CanExecute(null));
            Assert.True(item.RightCommand.CanExecute(null));

            item.RightCommand.Execute(null);

            // The detach goes to the port found at attach time.
            Assert.Equal(new List<uint> { 7 }, client.Detached);
            Assert.Equal(UsbDeviceItem.OFF, item.Status);
        }

        /// <summary>
        /// With an empty import list the port becomes -1; with imports that do not include "1-1" it
        /// becomes -2. In both cases the item still counts as in use and a detach sends nothing to
        /// the client.
        /// </summary>
        [Theory]
        [InlineData(null, -1)]
        [InlineData("1-9", -2)]
        public void AttachWithoutItsPortInTheImportListKeepsASentinelThatIsNeverDetached(string importedBusId, int sentinel)
        {
            FakeUsbipClient client = new FakeUsbipClient();
            if (importedBusId != null)
            {
                client.Imported.Add(new UsbDevice(importedBusId, "other", 3));
            }
            UsbDeviceItem item = new ClientUsbDeviceItem("10.0.0.1", new UsbDevice("1-1", "dev"), client);

            item.LeftCommand.Execute(null);
            item.RightCommand.Execute(null);

            Assert.True(item.Using);
            Assert.Equal(sentinel, item.PortId);
            Assert.Empty(client.Detached);
        }

        [Fact]
        public void ObserverBringsEachServersItemsInLineAndKeepsThoseStillShared()
        {
            FakeUsbipClient client = new FakeUsbipClient();
            client.Share("10.0.0.1", "1-1", "1-2");
            client.Share("10.0.0.2", "2-1");
            MainViewModel viewModel = new MainViewModel(client);
            UsbDeviceItems list = viewModel.DeviceListObserver.DeviceList;

            viewModel.ListRefreshThreadStartCall("10.0.0.2");
            WaitFor(() => list.Count == 1);
            viewModel.ListRefreshThreadStartCall("10.0.0.1");
            WaitFor(() => list.Count == 3);
            UsbDeviceItem kept = list.Single(x => x.BusId == "1-1");
            // Setting Using here lets the test check that the merge keeps this same object rather
            // than building a new one.
            kept.LeftCommand.Execute(null);

            // Now 1-2 is gone and 1-3 is new: the merge removes 1-2, appends 1-3 at the end and
            // leaves 1-1 where it was, giving 2-1, 1-1, 1-3.
            client.Share("10.0.0.1", "1-1", "1-3");
            WaitFor(() => list.Any(x => x.BusId == "1-3"));

            Assert.Equal(new[] { "2-1", "1-1", "1-3" }, list.Select(x => x.BusId));
            Assert.Same(kept, list[1]);
            Assert.True(kept.Using);
            Assert.Equal("10.0.0.1", ((ClientUsbDeviceItem)list[2]).ServerIp);

            // The fake now throws for this server, which the observer counts as no devices, so 2-1
            // is removed while the other server's items stay.
            client.Share("10.0.0.2");
            WaitFor(() => list.Count == 2);

            Assert.Equal(new[] { "1-1", "1-3" }, list.Select(x => x.BusId));
        }
    }
}
