/*
 * Main window, bound to a MainViewModel built with the default client.
 */
using System.Windows;

namespace USBIPClientDemoApp
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
            DataContext = new MainViewModel();
        }
    }
}
