/*
 * Backs the add-server dialog: the typed address goes to the main view model's refresh start, then
 * the dialog closes itself.
 */
using System.Windows.Input;

namespace USBIPCommonLibrary
{
    public class ServerAddViewModel
    {
        private readonly IClientMainViewModel mainViewModel;

        public ServerAddViewModel(IClientMainViewModel mainViewModel)
        {
            this.mainViewModel = mainViewModel;
            AddCommand = new GeneralDelegateCommand(AddAction);
        }

        public string ServerIpAddress { get; set; }

        public ICommand AddCommand { get; }

        /// <summary>
        /// The window comes in as the command parameter and must implement IClosable.
        /// </summary>
        private void AddAction(object window)
        {
            this.mainViewModel.ListRefreshThreadStartCall(ServerIpAddress);
            ((IClosable)window).Close();
        }
    }
}
