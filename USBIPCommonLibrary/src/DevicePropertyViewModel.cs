/*
 * A read-only view of one UsbDeviceItem for a property dialog. Each property reads the item on
 * every get, so the dialog shows the item's current values, such as PortId after an attach.
 */
using System.Windows.Input;

namespace USBIPCommonLibrary
{
    public class DevicePropertyViewModel
    {
        private readonly UsbDeviceItem item;

        public DevicePropertyViewModel(UsbDeviceItem item)
        {
            this.item = item;
            // The command parameter must be the window and must implement IClosable, or the cast
            // throws.
            CloseCommand = new GeneralDelegateCommand(window => ((IClosable)window).Close());
        }

        public string Name
        {
            get { return this.item.Name; }
        }

        public string BusId
        {
            get { return this.item.BusId; }
        }

        public string Description
        {
            get { return this.item.Description; }
        }

        public int PortId
        {
            get { return this.item.PortId; }
        }

        public ICommand CloseCommand { get; }
    }
}
