using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using GuiInstaller.EventArguments;
using GuiInstaller.Analytics;
using GuiInstaller.Enumerations;
using TrackEvents = GuiInstaller.Analytics.TrackEvents;

// ReSharper disable once CheckNamespace
namespace GuiInstaller.Views;

public partial class ProgressBarPage
{
    public ProgressBarPage()
    {
        InitializeComponent();
        DataContextChanged += ProgressBarPage_DataContextChanged;
    }

    /// <summary>
    /// DataContext must be an InstallationContext; a null context throws here when InstallProgress
    /// is read.
    /// </summary>
    private void ProgressBarPage_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        // ReSharper disable once PossibleNullReferenceException
        ((InstallationContext) DataContext).InstallProgress.InstallationFinished += InstallProgress_InstallationFinished;
    }

    /// <summary>
    /// Tracking is awaited before the UI reacts, so the outcome is recorded even when the
    /// application shuts down afterwards.
    /// </summary>
    private async void InstallProgress_InstallationFinished(object sender, EventArgs e)
    {
        // Only InstallationFinishedEventArgs carry a return code; any other args are ignored.
        if (e is not InstallationFinishedEventArgs eventArgs)
        {
            return;
        }

        await TrackInstallationResult(eventArgs.InstallerReturnCode);
        Application.Current.Dispatcher.Invoke(new Action(() =>
        {
            //This event handler may run on another thread, so the UI is accessed through the dispatcher
            NavigationService navigationService = NavigationService.GetNavigationService(this);

            // 0 is the Windows Installer success code and 1602 the code for a user cancel; every
            // other code is a failure.
            if (eventArgs.InstallerReturnCode == (int)SystemErrorCode.ERROR_SUCCESS)
            {
                // Bring the window to the front before showing the success page.
                Window.GetWindow(this).Activate();
                //Navigating to success page
                navigationService.Navigate(new Uri("Views/InstallSuccessfulPage.xaml", UriKind.RelativeOrAbsolute));

                return;
            }

            //If install ends unsuccessfully and window is still open
            if (eventArgs.InstallerReturnCode != (int)SystemErrorCode.ERROR_INSTALL_USEREXIT)
            {
                MessageBox.Show($"Installation failed, error code: {eventArgs.InstallerReturnCode}", "PrineLin Universal Windows Installer");
                Application.Current?.Shutdown();

                return;
            }

            //If installation is cancelled either by hitting cancel button or because of Cancel Installation message
            //Window is already closed , so we don't need to show error message
            if (eventArgs.InstallerReturnCode == (int)SystemErrorCode.ERROR_INSTALL_USEREXIT)
            {
                Application.Current?.Shutdown();
            }
        }));
    }

    /// <summary>
    /// Maps codes the same way as the UI handler: 0 is completed, 1602 is a user exit, and anything
    /// else is a failure with its code.
    /// </summary>
    private async Task TrackInstallationResult(int returnCode)
    {
        if (returnCode == (int)SystemErrorCode.ERROR_SUCCESS)
        {
            await TrackingHelper.TrackEventAsync(new TrackEvents.InstallationCompletedEvent());

            return;
        }

        if (returnCode != (int)SystemErrorCode.ERROR_INSTALL_USEREXIT)
        {
            await TrackingHelper.TrackEventAsync(new TrackEvents.InstallationFailedEvent
            {
                Reason = "Installation failed, error code: " + returnCode
            });

            return;
        }

        if (returnCode == (int)SystemErrorCode.ERROR_INSTALL_USEREXIT)
        {
            await TrackingHelper.TrackEventAsync(new TrackEvents.InstallationFailedEvent
            {
                Reason = "Installation failed, User Exited."
            });
        }
    }
}
