/*
 * Property dialog for one device item, bound to a DevicePropertyViewModel built around it.
 */
using System.Windows;
using USBIPCommonLibrary;

namespace USBIPClientDemoApp
{
    /// <summary>
    /// DevicePropertyWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class DevicePropertyWindow : Window, IClosable
    {
        public DevicePropertyWindow(UsbDeviceItem usbDeviceItem)
        {
            InitializeComponent();
            DataContext = new DevicePropertyViewModel(usbDeviceItem);
        }

        void IClosable.Close()
        {
            // Resolves to Window.Close, not back to this method, because explicit interface
            // members can't be called by simple name.
            Close();
        }
    }
}
