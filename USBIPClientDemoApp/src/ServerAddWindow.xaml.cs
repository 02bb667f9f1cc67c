/*
 * Modal window for adding a server, bound to the ServerAddViewModel passed in, which can close it
 * through IClosable.
 */
using System.Windows;
using USBIPCommonLibrary;

namespace USBIPClientDemoApp
{
    /// <summary>
    /// ServerAddWindow.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AddServerWindow : Window, IClosable
    {
        public AddServerWindow(ServerAddViewModel viewModel)
        {
            InitializeComponent();
            DataContext = viewModel;
        }

        void IClosable.Close()
        {
            Close();
        }
    }
}
