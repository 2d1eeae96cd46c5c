/*
 * Main installer window. It shows a splash screen while its XAML loads, reports startup to
 * analytics with the browsers the InstallationContext found, and keeps each page hosted in
 * installerFrame bound to the frame's DataContext. Closing depends on the InstallProgress state:
 * the user confirms before leaving an unstarted setup, a running installation can only be
 * canceled, not closed, and a finished run with unopened external components asks once more, with
 * wording that depends on how many remain. Each close that goes ahead is tracked as a finishing
 * event.
 */
using GuiInstaller;
using GuiInstaller.Analytics.TrackEvents;
using GuiInstaller.Enumerations;
using GuiInstaller.ViewModels;
using GuiInstaller.Views;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Navigation;
using GuiInstaller.Analytics;
using InstallerClosedEvent = GuiInstaller.Analytics.TrackEvents.InstallerClosedEvent;

namespace GuiInstaller
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private SplashScreen splash;

        public MainWindow()
        {
            splash = new SplashScreen("gfx/SplashScreen.png");
            // Show(false) keeps the splash open until it is closed explicitly below, whether
            // initialization succeeds or fails.
            splash.Show(false);

            try
            {
                InitializeComponent();
            }
            catch (Exception e)
            {
                TrackingHelper.TrackAFinishingEvent(new InstallationFailedEvent { Reason = "Initialization of installer failed." });
                MessageBox.Show("Initialization of installer failed: " + e.Message + ", source: " + e.Source);
                splash.Close(TimeSpan.Zero);
                // The failure is tracked and shown and the splash is closed at once; the exception
                // is then rethrown, so startup still fails.
                throw;
            }

            splash.Close(TimeSpan.FromMilliseconds(100));
        }

        private void installerFrame_LoadCompleted(object sender, NavigationEventArgs e)
        {
            UpdateFrameDataContext(sender);
        }

        private async void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Expects the window's DataContext to be an InstallationContext, because the browser
            // flags sent with the event are read from it.
            var context = this.DataContext as InstallationContext;
            await TrackingHelper.TrackEventAsync(CreateInstallerStartedEvent(context));
        }

        private InstallerStartedEvent CreateInstallerStartedEvent(InstallationContext dataContext)
        {
            return new InstallerStartedEvent
            {
                ChromeAvailable = dataContext.IsChromeAvailable,
                EdgeAvailable = dataContext.IsChromiumEdgeAvailable,
                FirefoxAvailable = dataContext.IsFirefoxAvailable,
                OperaAvailable = dataContext.IsOperaAvailable,
                DefaultBrowser = dataContext.GetDefaultBrowserNameForTracking()
            };
        }

        private void installerFrame_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateFrameDataContext(sender);
        }

        /// <summary>
        /// Pages shown in a Frame do not inherit its DataContext, so both the load handler and the
        /// context-change handler copy it across; content that is not a FrameworkElement is left
        /// alone.
        /// </summary>
        private void UpdateFrameDataContext(object sender)
        {
            if (this.installerFrame.Content is FrameworkElement element)
            {
                element.DataContext = this.installerFrame.DataContext;
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            var installationContext = this.DataContext as InstallationContext;
            if (installationContext == null)
            {
                return;
            }            

            // Before the install starts, declining the dialog keeps the window open.
            if (!installationContext.InstallProgress.IsStarted)
            {
                if (!this.OpenConfirmationDialogue(ConfirmationScenario.InstallationInProgress))
                {
                    e.Cancel = true;
                }
            }
            else if (installationContext.InstallProgress.IsInstalling)
            {
                // While installing, the close is canceled either way; confirming only requests
                // cancellation, and the window stays open until the run ends.
                if (this.OpenConfirmationDialogue(ConfirmationScenario.InstallationInProgress))
                {
                    installationContext.InstallProgress.Cancel();
                    e.Cancel = true;
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else if (installationContext.InstallProgress.IsFinished && !installationContext.InstallProgress.IsCanceled
                && installationContext.ExternalComponentsNumber > 0 && !installationContext.AreExternalComponentsOpened)
            {
                // After a successful run with external components still unopened, the dialog
                // wording depends on how many remain; any other state closes without asking.
                var confirmationScenario = DetermineConfirmationScenario(installationContext);
                if (!this.OpenConfirmationDialogue(confirmationScenario))
                {
                    e.Cancel = true;
                }
            }

            // Tracking happens only when the close goes ahead, so a declined dialog records
            // nothing; the early return above also skips it when there is no InstallationContext.
            if (!e.Cancel)
            {
                this.TrackInstallerClosure(installationContext);
            }
        }

        private void TrackInstallerClosure(InstallationContext context)
        {
            TrackingHelper.TrackAFinishingEvent(new InstallerClosedEvent
            {
                ExternalComponentsMarked = context.ExternalComponentsNumber > 0,
                ExternalComponentsOpened = context.AreExternalComponentsOpened,
                Source = context.InstallerExitSource
            });
        }

        /// <summary>
        /// Example: 3 remaining components give the multiple-browser scenario and 1 gives the
        /// single-browser one. A count of 0 or less falls back to the in-progress wording, which
        /// Window_Closing never reaches because it calls this only when the count is above zero.
        /// </summary>
        private ConfirmationScenario DetermineConfirmationScenario(
            InstallationContext installationContext)
        {
            if (installationContext.ExternalComponentsNumber > 1)
            {
                return ConfirmationScenario.MultipleBrowserManualInstallRemaining;
            }
            else if (installationContext.ExternalComponentsNumber == 1)
            {
                return ConfirmationScenario.OneBrowserManualInstallRemaining;
            }
            return ConfirmationScenario.InstallationInProgress;
        }

        private bool OpenConfirmationDialogue(ConfirmationScenario confirmationScenario)
        {
            var confirmationDialogueViewModel = new ConfirmationDialogueViewModel(confirmationScenario, null);
            var confirmationDialogue = new ConfirmationDialogue
            {
                DataContext = confirmationDialogueViewModel
            };
            // ShowDialog returns null when no result was set; that counts as declining.
            return confirmationDialogue.ShowDialog() ?? false;
        }
    }
}
