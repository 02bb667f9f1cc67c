/*
 * Main window view model that holds the client, the device list observer built over that client,
 * and the server-add view model whose entered address it exposes as ServerIp. Every constructor
 * funnels into the (sdk, addServerViewModel) one, which supplies defaults for both when they are
 * not given. The add-server command opens a modal window bound to this same ServerAddViewModel
 * instance, so whatever it collects is read back through ServerIp.
 */
using System.Windows.Input;
using USBIPCommonLibrary;

namespace USBIPClientDemoApp
{
    public class MainViewModel : IClientMainViewModel
    {
        private IUsbipClient sdk;
        public ServerAddViewModel addServerViewModel;
        public ClientDeviceListObserver DeviceListObserver { get; set; }
        public ICommand AddServerCommand { get; set; }

        public string ServerIp
        {
            get { return addServerViewModel.ServerIpAddress; }
        }

        public MainViewModel(IUsbipClient sdk, ServerAddViewModel addServerViewModel)
        {
            AddServerCommand = new GeneralDelegateCommand(AddServerAction);
            this.sdk = sdk;

            // A null argument makes a new ServerAddViewModel that receives this view model.
            if (addServerViewModel == null)
            {
                this.addServerViewModel = new ServerAddViewModel(this);
            }
            else
            {
                this.addServerViewModel = addServerViewModel;
            }

            DeviceListObserver = new ClientDeviceListObserver(sdk);
        }

        public MainViewModel(ServerAddViewModel addServerViewModel)
            : this(new UsbipClient(), addServerViewModel)
        {
        }

        public MainViewModel() : this(new UsbipClient(), null)
        {
        }

        public MainViewModel(IUsbipClient sdk) : this(sdk, null)
        {
        }

        public void ListRefreshThreadStartCall(string serverIP)
        {
            DeviceListObserver.StartDetect(serverIP);
        }

        private void AddServerAction(object obj)
        {
            var addWin = new AddServerWindow(addServerViewModel);
            addWin.ShowDialog();
        }
    }
}
