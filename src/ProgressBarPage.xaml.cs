/*
 * Moves the installer UI on when installation ends. Once a data context is set, the page
 * subscribes to that context's install-progress finished event. On success it activates the window
 * and navigates to the success page; on any other code except a user exit, it shows the code and
 * shuts the application down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using GuiInstaller.Enumerations;

namespace GuiInstaller
{
    public partial class ProgressBarPage : Page
    {
        public ProgressBarPage()
        {
            this.InitializeComponent();

            this.DataContextChanged += this.ProgressBarPage_DataContextChanged;
        }

        /// <summary>
        /// The cast is unchecked, so any new DataContext must be an InstallationContext, and each
        /// context change adds another subscription.
        /// </summary>
        void ProgressBarPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e) =>
            ((InstallationContext)this.DataContext).InstallProgress.InstallationFinished += this.InstallProgress_InstallationFinished;

        void InstallProgress_InstallationFinished(object sender, EventArgs e)
        {
            // Defaults to success when the event args are not InstallationFinishedEventArgs.
            int installerReturnCode = (int)SystemErrorCode.ERROR_SUCCESS;
            EventArguments.InstallationFinishedEventArgs args = e as EventArguments.InstallationFinishedEventArgs;
            if (args != null)
            {
                installerReturnCode = args.InstallerReturnCode;
            }

            NavigationService navigationService = NavigationService.GetNavigationService(this);
            if (installerReturnCode == (int)SystemErrorCode.ERROR_SUCCESS)
            {
                //success
                Window.GetWindow(this).Activate();
                navigationService.Navigate(new Uri("InstallSuccessfulPage.xaml", UriKind.RelativeOrAbsolute));
            }
            else if (installerReturnCode != (int)SystemErrorCode.ERROR_INSTALL_USEREXIT)
            {
                MessageBox.Show("Installation failed, error code: " + installerReturnCode, "PrineLin Installer");
                Application.Current?.Shutdown();
            }
        }
    }
}
