using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using USBIPCommonLibrary;

namespace USBIPClientDemoApp
{
    /// <summary>
    /// Keeps DeviceList in line with the devices each detected server shares, one background
    /// thread a server. A listing that fails counts as no devices for that round.
    /// </summary>
    public class ClientDeviceListObserver
    {
        private const int REFRESH_INTERVAL_MS = 3000;
        private readonly IUsbipClient sdk;

        public ClientDeviceListObserver(IUsbipClient sdk)
        {
            this.sdk = sdk;
            DeviceList = new UsbDeviceItems();
        }

        public UsbDeviceItems DeviceList { get; set; }

        /// <summary>
        /// Changes reach DeviceList through the caller's SynchronizationContext, where it has one.
        /// </summary>
        public void StartDetect(string serverIp)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            Thread thread = new Thread(() =>
            {
                while (true)
                {
                    List<UsbDevice> devices = ListRemoteDevices(serverIp);
                    if (context != null)
                    {
                        context.Send(state => Update(serverIp, devices), null);
                    }
                    else
                    {
                        Update(serverIp, devices);
                    }
                    Thread.Sleep(REFRESH_INTERVAL_MS);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        private List<UsbDevice> ListRemoteDevices(string serverIp)
        {
            try
            {
                return this.sdk.ListRemoteDevices(serverIp);
            }
            catch (Exception)
            {
                return new List<UsbDevice>();
            }
        }

        /// <summary>
        /// Items already listed are kept as they are, so their Using and PortId stay.
        /// </summary>
        private void Update(string serverIp, List<UsbDevice> devices)
        {
            List<ClientUsbDeviceItem> serverItems = DeviceList.OfType<ClientUsbDeviceItem>()
                .Where(x => x.ServerIp == serverIp).ToList();
            foreach (ClientUsbDeviceItem item in serverItems)
            {
                if (!devices.Exists(x => x.BusId == item.BusId))
                {
                    DeviceList.Remove(item);
                }
            }
            foreach (UsbDevice device in devices)
            {
                if (!serverItems.Exists(x => x.BusId == device.BusId))
                {
                    DeviceList.Add(new ClientUsbDeviceItem(serverIp, device, this.sdk));
                }
            }
        }
    }
}
