/*
 * Drives one installer run for the view layer. The constructor extracts the embedded installer
 * package to the temp folder and wraps it in an MsiWrapper, whose state flags back IsStarted,
 * IsInstalling, IsFinished and IsCanceled. Install must be called once the user's choices are
 * final. It turns on logging, adds the updater feature, maps each marked FeatureSelection property
 * to a Feature, and passes fixed installer properties plus the install folder before starting.
 * Progress, completion and error notifications from the wrapper are re-raised as a bindable
 * progress-bar direction and as the InstallationFinished and InstallationMsiError events.
 */
using GuiInstaller.EventArguments;
using GuiInstaller.Enumerations;
using GuiInstaller.ViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;

namespace GuiInstaller
{
    internal class InstallProgress : ObservableObject
    {
        /// <summary>
        /// Maps FeatureSelection property names to installer features; a property not listed here
        /// is ignored when features are chosen, even when it is true.
        /// </summary>
        private static Dictionary<string, Feature> propertyToFeature;

        private MsiWrapper msiWrapper;
        private FlowDirection progressBarDirection;

        public bool IsStarted => !this.msiWrapper.NotStarted;

        public bool IsInstalling => this.msiWrapper.IsRunning;

        /// <summary>
        /// Also true after a failed or canceled run, so callers check IsCanceled separately.
        /// </summary>
        public bool IsFinished => !this.msiWrapper.NotStarted && !this.msiWrapper.IsRunning;

        public bool IsCanceled => this.msiWrapper.CancelRequested;

        public FlowDirection ProgressBarDirection
        {
            get { return this.progressBarDirection; }
            set
            {
                this.progressBarDirection = value;
                // The change notification is raised on every set, even when the value is
                // unchanged.
                RaisePropertyChangedEvent(nameof(ProgressBarDirection));
            }
        }

        public event EventHandler InstallationFinished;

        public event EventHandler InstallationMsiError;

        static InstallProgress()
        {
            // ensure that FeatureSelection is loaded before first instance is created
            new FeatureSelection();
            InstallProgress.propertyToFeature = new Dictionary<string, Feature>
            { 
                { nameof(FeatureSelection.IsChromeMarked), Feature.ChromeExtension },
                { nameof(FeatureSelection.IsEdgeMarked), Feature.EdgeExtension },
                { nameof(FeatureSelection.IsUwpMarked), Feature.PrinelinUwpApp },
                { nameof(FeatureSelection.IsStartMenuShortcutsMarked), Feature.GenericShortcuts },
                { nameof(FeatureSelection.IsDesktopShortcutMarked), Feature.DesktopShortcut },
                { nameof(FeatureSelection.IsElectronMarked), Feature.PrinelinElectronApp },
            };
        }

        public InstallProgress()
        {
            var assembly = Assembly.GetExecutingAssembly();
            // FileMode.Create overwrites any earlier copy of the package at that temp path; the
            // same path is then handed to the wrapper.
            using (var src = assembly.GetManifestResourceStream("GuiInstaller.VelraTec.msi"))
            using (var dest = new FileStream(Path.Combine(Path.GetTempPath(), "VelraTec.msi"), FileMode.Create, FileAccess.Write))
                src.CopyTo(dest);

            this.msiWrapper = new MsiWrapper(Path.Combine(Path.GetTempPath(), "VelraTec.msi"));
            this.msiWrapper.ProgressChanged += this.MsiWrapper_Progress;
            this.msiWrapper.SetupComplete += this.MsiWrapper_SetupComplete;
            this.msiWrapper.InstallationMsiError += this.MsiWrapper_InstallationMsiError;
            
        }

        public void Install(InstallConfiguration installConfiguration)
        {
            // A timestamp accurate to the second gives each run its own log file, for example
            // VelraTec20240101-093000.log.
            var timestamp = DateTime.Now.ToString("yyyyMMdd-HHmmss");
            this.msiWrapper.EnableLog(
                Path.Combine(Path.GetTempPath(), "VelraTec" + timestamp + ".log"),
                WindowsInstaller.MsiInstallLogMode.Error | WindowsInstaller.MsiInstallLogMode.User |
                WindowsInstaller.MsiInstallLogMode.Info | WindowsInstaller.MsiInstallLogMode.ActionData |
                WindowsInstaller.MsiInstallLogMode.PropertyDump);
            // Updater is added whatever the user selected, so it never ends up in the wrapper's
            // REMOVE list.
            this.msiWrapper.AddFeature(Feature.Updater);
            this.ConfigureFeaturesAndParameters(installConfiguration);
            // Features and parameters must be registered before this call, because Install builds
            // the installer command line from them at that moment.
            this.msiWrapper.Install();
        }

        public void Cancel()
        {
            this.msiWrapper.CancelInstall();
        }

        private void ConfigureFeaturesAndParameters(InstallConfiguration installConfiguration)
        {
            foreach (var property in installConfiguration.FeatureSelection.GetType().GetProperties())
            {
                // if its true, and maps to a feature, add it
                if ((bool)property.GetValue(installConfiguration.FeatureSelection, null) &&
                    InstallProgress.propertyToFeature.ContainsKey(property.Name))
                {
                    this.msiWrapper.AddFeature(InstallProgress.propertyToFeature[property.Name]);
                }
            }

            //magic that lets us sideload "developer" UWP apps
            this.msiWrapper.AddParameter("TRYENABLESIDELOADINGFORINSTALL", "1");
            // The wrapper quotes the value when it builds the command line, so a folder path
            // containing spaces stays one value; an empty or whitespace location makes
            // AddParameter throw.
            this.msiWrapper.AddParameter("INSTALLDIR", installConfiguration.InstallLocation);

            this.msiWrapper.AddParameter("UNINSTALLSURVEY", "1");

            if (installConfiguration.FeatureSelection.IsUwpMarked || installConfiguration.FeatureSelection.IsElectronMarked)
            {
                //for UWP apps we need to do extra configuration so PrineLin will get installed
                this.msiWrapper.AddParameter("TRYENABLESIDELOADING", "1");
            }
        }

        private void MsiWrapper_InstallationMsiError(object sender, EventArgs e)
        {
            this.InstallationMsiError?.Invoke(this, new EventArgs());
        }

        private void MsiWrapper_SetupComplete()
        {
            // Carries the wrapper's MsiErrorCode, so listeners can tell success from failure once
            // the run has ended.
            this.InstallationFinished?.Invoke(this, new InstallationFinishedEventArgs(this.msiWrapper.MsiErrorCode));
        }

        private void MsiWrapper_Progress(object sender, EventArgs e)
        {
            // Forward progress fills the bar left to right; backward progress reported by the
            // installer flips the bar to fill right to left.
            this.ProgressBarDirection = this.msiWrapper.IsProgressForwardDirection
                ? FlowDirection.LeftToRight : FlowDirection.RightToLeft;
        }
    }
}
