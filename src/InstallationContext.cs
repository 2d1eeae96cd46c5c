using GuiInstaller.Analytics;
using GuiInstaller.Analytics.Enumerations;
using GuiInstaller.Analytics.TrackEvents;
using GuiInstaller.Enumerations;
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Reflection;
using System.Windows;

namespace GuiInstaller
{
    /// <summary>
    /// The DataContext of the main window and of every page: the user's configuration, the one
    /// install run, the browsers found on this machine and the state of the installed product.
    /// </summary>
    internal class InstallationContext
    {
        /// <summary>
        /// The upgrade code of the product package, shared by all of its versions; it must match
        /// the UpgradeCode of the embedded MSI.
        /// </summary>
        private const string UPGRADE_CODE = "{80510613-240C-44B9-B459-69C9FC77004F}";

        private const string REGISTRY_PATH_TO_APP_MODEL_UNLOCK = @"SOFTWARE\Microsoft\Windows\CurrentVersion\AppModelUnlock";

        private readonly WebBrowserRegistry webBrowserRegistry = new WebBrowserRegistry();

        public InstallationContext()
        {
            this.InstallationMode = this.DetermineInstallationMode();
            this.InstallProgress.InstallationMsiError += (sender, e) => this.InstallerExitSource = ExitSource.InstallError;
            this.StartInstallation = new DelegateCommand(this.OnStartInstallation);
            this.FinishInstallation = new DelegateCommand(this.OnFinishInstallation);
        }

        public InstallConfiguration InstallConfiguration { get; } = new InstallConfiguration();

        public InstallProgress InstallProgress { get; } = new InstallProgress();

        public InstallationMode InstallationMode { get; }

        public bool IsChromeAvailable => this.webBrowserRegistry.IsAvailable(WebBrowser.Chrome);

        public bool IsChromiumEdgeAvailable => this.webBrowserRegistry.IsAvailable(WebBrowser.ChromiumEdge);

        public bool IsFirefoxAvailable => this.webBrowserRegistry.IsAvailable(WebBrowser.Firefox);

        public bool IsOperaAvailable => this.webBrowserRegistry.IsAvailable(WebBrowser.Opera);

        public bool IsSideloadingEnabled
        {
            get
            {
                using (var key = Registry.LocalMachine.OpenSubKey(REGISTRY_PATH_TO_APP_MODEL_UNLOCK))
                {
                    return key?.GetValue("AllowAllTrustedApps") is int allowAllTrustedApps && allowAllTrustedApps == 1;
                }
            }
        }

        public DelegateCommand StartInstallation { get; }

        /// <summary>
        /// The all-set page's button: it closes the installer or opens the browsers in which the
        /// user finishes the install, depending on AllSetPageContentScenario.
        /// </summary>
        public DelegateCommand FinishInstallation { get; }

        /// <summary>
        /// The marked browsers whose extension the user finishes from the browser's add-ons store:
        /// Firefox and Opera, which have no MSI feature.
        /// </summary>
        public int ExternalComponentsNumber =>
            (this.InstallConfiguration.FeatureSelection.IsFirefoxMarked ? 1 : 0) +
            (this.InstallConfiguration.FeatureSelection.IsOperaMarked ? 1 : 0);

        public bool AreExternalComponentsOpened { get; private set; }

        public ExitSource InstallerExitSource { get; private set; } = ExitSource.CloseButton;

        public AllSetPageContentScenario AllSetPageContentScenario
        {
            get
            {
                var featureSelection = this.InstallConfiguration.FeatureSelection;
                if (featureSelection.IsFirefoxMarked && featureSelection.IsOperaMarked)
                {
                    return AllSetPageContentScenario.OpenFirefoxAndOpera;
                }

                if (featureSelection.IsFirefoxMarked)
                {
                    return AllSetPageContentScenario.OpenFirefox;
                }

                if (featureSelection.IsOperaMarked)
                {
                    return AllSetPageContentScenario.OpenOpera;
                }

                var defaultBrowser = this.webBrowserRegistry.GetDefaultBrowser();
                if ((defaultBrowser == WebBrowser.Chrome && featureSelection.IsChromeMarked) ||
                    (defaultBrowser == WebBrowser.ChromiumEdge && featureSelection.IsEdgeMarked))
                {
                    return AllSetPageContentScenario.OpenDefaultBrowser;
                }

                return AllSetPageContentScenario.SimpleClose;
            }
        }

        public string GetDefaultBrowserNameForTracking()
        {
            return this.webBrowserRegistry.GetDefaultBrowserProgIDName();
        }

        private InstallationMode DetermineInstallationMode()
        {
            if (!MsiHelper.TryGetProductCode(new Guid(UPGRADE_CODE), out var productCode))
            {
                return InstallationMode.Install;
            }

            this.ReadInstalledFeatures(productCode);
            // MSI keeps three fields of a product version, so the installer's own version is
            // compared by its first three.
            var ownVersion = Assembly.GetExecutingAssembly().GetName().Version;
            return MsiHelper.GetProductVersion(productCode) < new Version(ownVersion.Major, ownVersion.Minor, ownVersion.Build)
                ? InstallationMode.Upgrade : InstallationMode.Modify;
        }

        /// <summary>
        /// Firefox and Opera have no MSI feature, so they are never reported as installed.
        /// </summary>
        private void ReadInstalledFeatures(Guid productCode)
        {
            var featureSelection = this.InstallConfiguration.FeatureSelection;
            featureSelection.IsChromeInstalled = MsiHelper.IsFeatureInstalled(productCode, Feature.ChromeExtension.ToString());
            featureSelection.IsEdgeInstalled = MsiHelper.IsFeatureInstalled(productCode, Feature.EdgeExtension.ToString());
            featureSelection.IsUwpInstalled = MsiHelper.IsFeatureInstalled(productCode, Feature.PrinelinUwpApp.ToString());
            featureSelection.IsStartMenuShortcutsInstalled = MsiHelper.IsFeatureInstalled(productCode, Feature.GenericShortcuts.ToString());
            featureSelection.IsDesktopShortcutInstalled = MsiHelper.IsFeatureInstalled(productCode, Feature.DesktopShortcut.ToString());
            featureSelection.IsElectronInstalled = MsiHelper.IsFeatureInstalled(productCode, Feature.PrinelinElectronApp.ToString());
        }

        private async void OnStartInstallation()
        {
            var featureSelection = this.InstallConfiguration.FeatureSelection;
            await TrackingHelper.TrackEventAsync(new InstallButtonClickedEvent
            {
                InstallationMode = TrackingEventBase.ConvertInstallationMode(this.InstallationMode),
                ChromeSelected = featureSelection.IsChromeMarked,
                EdgeSelected = featureSelection.IsEdgeMarked,
                FirefoxSelected = featureSelection.IsFirefoxMarked,
                OperaSelected = featureSelection.IsOperaMarked,
                PrinelinForDesktopSelected = featureSelection.IsElectronMarked,
                LegacyDesktopAppSelected = featureSelection.IsUwpMarked,
                InstallShortcutToDesktop = featureSelection.IsDesktopShortcutMarked,
                InstallShortcutToStartMenu = featureSelection.IsStartMenuShortcutsMarked
            });
            this.InstallProgress.Install(this.InstallConfiguration);
        }

        private async void OnFinishInstallation()
        {
            switch (this.AllSetPageContentScenario)
            {
                case AllSetPageContentScenario.SimpleClose:
                    this.InstallerExitSource = ExitSource.exitButton;
                    Application.Current.MainWindow.Close();
                    return;

                case AllSetPageContentScenario.OpenDefaultBrowser:
                    var defaultBrowser = this.webBrowserRegistry.GetDefaultBrowser();
                    await TrackingHelper.TrackEventAsync(new OpenInDefaultBrowserButtonClickedEvent
                    {
                        DefaultBrowser = TrackingEventBase.ConvertBrowserOptions(defaultBrowser)
                    });
                    this.StartBrowser(defaultBrowser);
                    return;

                case AllSetPageContentScenario.OpenFirefox:
                    await TrackingHelper.TrackEventAsync(new InstallFirefoxExtensionButtonClickedEvent());
                    this.StartBrowser(WebBrowser.Firefox);
                    break;

                case AllSetPageContentScenario.OpenOpera:
                    await TrackingHelper.TrackEventAsync(new InstallOperaExtensionButtonClickedEvent());
                    this.StartBrowser(WebBrowser.Opera);
                    break;

                case AllSetPageContentScenario.OpenFirefoxAndOpera:
                    await TrackingHelper.TrackEventAsync(new InstallFirefoxAndOperaExtensionButtonClickedEvent());
                    this.StartBrowser(WebBrowser.Firefox);
                    this.StartBrowser(WebBrowser.Opera);
                    break;
            }

            this.AreExternalComponentsOpened = true;
        }

        private void StartBrowser(WebBrowser webBrowser)
        {
            if (this.webBrowserRegistry.TryGetExePath(webBrowser, out var exePath))
            {
                Process.Start(exePath);
            }
        }
    }
}
