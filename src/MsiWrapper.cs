/*
 * Collects features and installer properties, turns them into one Windows Installer property
 * string, and starts an install through the WixSharp GenericSetup base, or a repair when the
 * product is already installed. The OnError and OnWarning overrides show message boxes unless a
 * cancel was requested. An error also records a failure event and raises InstallationMsiError.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using WindowsInstaller;
using WixSharp.UI;
using Enum = System.Enum;
using GuiInstaller.Analytics;
using GuiInstaller.Analytics.TrackEvents;

namespace GuiInstaller
{
    class MsiWrapper : GenericSetup
    {
        public event EventHandler InstallationMsiError;
        private readonly HashSet<Enumerations.Feature> features = new HashSet<Enumerations.Feature>();
        private readonly Dictionary<string, string> parameters = new Dictionary<string, string>();

        public MsiWrapper(string msiFile) : base(msiFile, true) { }

        public void AddFeature(Enumerations.Feature feature)
        {
            // The set is a HashSet, so adding the same feature twice keeps one entry.
            this.features.Add(feature);
        }

        public void AddParameter(string name, string value)
        {
            if (name == null)
                throw new ArgumentNullException(nameof(name));
            if (string.IsNullOrWhiteSpace(name))
                throw new ArgumentException("Parameter can't be empty or whitespace", nameof(name));
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            if (string.IsNullOrWhiteSpace(value))
                throw new ArgumentException("Parameter can't be empty or whitespace", nameof(value));

            // Each name can be added only once; Dictionary.Add throws ArgumentException on a
            // repeated name.
            this.parameters.Add(name, value);
        }

        public void Install()
        {
            // Reset so that a cancel from an earlier run does not hide this run's error and
            // warning dialogs.
            this.CancelRequested = false;

            var sb = new StringBuilder("ADDLOCAL=");
            foreach (var feature in this.features)
            {
                sb.Append(feature).Append(',');
            }
            // Drops the trailing comma, for example {Updater, DesktopShortcut} gives
            // ADDLOCAL=Updater,DesktopShortcut.
            sb.Length -= 1;

            // Every Feature value that was not requested is listed under REMOVE, so the command
            // also asks for each unrequested feature to be removed.
            var removedFeatures = ((Enumerations.Feature[])Enum.GetValues(typeof(Enumerations.Feature))).Except(this.features).ToArray();
            if (removedFeatures.Any())
            {
                sb.Append(" REMOVE=");
                foreach (var feature in removedFeatures)
                    sb.Append(feature).Append(',');
                sb.Length -= 1;
            }

            foreach (var kvp in this.parameters)
            {
                // Each value is wrapped in double quotes, for example INSTALLDIR="C:\My Apps", so
                // spaces do not split it.
                sb.AppendFormat(" {0}=\"{1}\"", kvp.Key, kvp.Value);
            }

            if (this.IsCurrentlyInstalled)
            {
                this.StartRepair(sb.ToString());
            }
            else
            {
                this.StartInstall(sb.ToString());
            }
        }

        public void CancelInstall()
        {
            this.CancelRequested = true;
        }

        public override void OnError(string data, bool fatal, MsiInstallMessage? relatedMessageType = default(MsiInstallMessage?))
        {
            // If the user clicked cancel, then this dialog should not appear
            if (!this.CancelRequested)
            {
                TrackingHelper.TrackAFinishingEvent(new InstallationFailedEvent { Reason = "Error during MSI run." });

                this.ReportMsiError();

                MessageBox.Show(data, "PrineLin Universal Windows Installer", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }

        public override void OnWarning(string data)
        {
            if (!this.CancelRequested)
            {
                MessageBox.Show(data, "PrineLin Universal Windows Installer", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }

        private void ReportMsiError()
        {
            InstallationMsiError?.Invoke(this, new EventArgs());
        }
    }
}
