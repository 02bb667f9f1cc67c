using System.Windows;
using System.Windows.Threading;
using USBIPCommonLibrary;

namespace USBIPClientDemoApp
{
    public partial class App : Application
    {
        /// <summary>
        /// The trial check runs before any window is created.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            if (!new ProgramCfg().IsExpirationValid())
            {
                MessageBox.Show("The trial period has expired.");
                Shutdown();
                return;
            }

            new MainWindow().Show();
        }

        /// <summary>
        /// A command that fails, such as an attach, shows its message and the program goes on.
        /// </summary>
        private void OnDispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
            e.Handled = true;
        }
    }
}
