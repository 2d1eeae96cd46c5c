using GuiInstaller.Analytics;
using System.Threading.Tasks;
using System.Windows;

namespace GuiInstaller
{
    /// <summary>
    /// Starts the installer window with its one InstallationContext and sends the tracking queue
    /// at exit.
    /// </summary>
    public partial class App : Application
    {
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            // The context is set before the window shows, because Window_Loaded reads it.
            var mainWindow = new MainWindow();
            mainWindow.DataContext = new InstallationContext();
            this.MainWindow = mainWindow;
            mainWindow.Show();
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            // The flush runs on the thread pool: it resumes without ConfigureAwait(false) in one
            // place, which would wait for this blocked UI thread.
            Task.Run(() => TrackingHelper.FlushTrackingAsync()).Wait();
        }
    }
}
