// Stand-in for WixSharp.UI's GenericSetup and the Windows Installer service (msi.dll) behind it,
// which this machine lacks. It runs no MSI: a run writes its action and argument line to the log,
// reports progress, honours a cancel, and remembers a successful install beside the package.
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace WindowsInstaller
{
    [Flags]
    public enum MsiInstallLogMode
    {
        Error = 1 << 1,
        User = 1 << 3,
        Info = 1 << 4,
        ActionData = 1 << 9,
        PropertyDump = 1 << 10
    }

    public enum MsiInstallMessage
    {
        Error = 0x01000000
    }
}

namespace WixSharp.UI
{
    using WindowsInstaller;

    public class GenericSetup
    {
        private const int ERROR_SUCCESS = 0;
        private const int ERROR_INSTALL_USEREXIT = 1602;
        private const int ERROR_INSTALL_PACKAGE_OPEN_FAILED = 1619;
        private const int PROGRESS_STEPS = 5;

        private readonly string msiFile;
        private readonly bool enableLoging;
        private string logFile;

        public GenericSetup(string msiFile, bool enableLoging)
        {
            this.msiFile = msiFile;
            this.enableLoging = enableLoging;
        }

        public event EventHandler ProgressChanged;

        public event Action SetupComplete;

        public bool NotStarted { get; private set; } = true;

        public bool IsRunning { get; private set; }

        public bool CancelRequested { get; set; }

        public bool IsProgressForwardDirection { get; private set; } = true;

        public int MsiErrorCode { get; private set; }

        /// <summary>
        /// True once a run has installed this package successfully.
        /// </summary>
        public bool IsCurrentlyInstalled => File.Exists(this.InstalledMarker);

        private string InstalledMarker => this.msiFile + ".installed";

        public void EnableLog(string logFile, MsiInstallLogMode logMode)
        {
            this.logFile = logFile;
        }

        public void StartInstall(string arguments) => this.Start("Install", arguments);

        public void StartRepair(string arguments) => this.Start("Repair", arguments);

        public virtual void OnError(string data, bool fatal, MsiInstallMessage? relatedMessageType = null)
        {
        }

        public virtual void OnWarning(string data)
        {
        }

        private void Start(string action, string arguments)
        {
            this.NotStarted = false;
            this.IsRunning = true;
            this.IsProgressForwardDirection = true;
            Task.Run(() => this.Run(action, arguments));
        }

        private void Run(string action, string arguments)
        {
            if (this.enableLoging && this.logFile != null)
            {
                File.WriteAllText(this.logFile, $"{action} {this.msiFile}: {arguments}{Environment.NewLine}");
            }

            if (!File.Exists(this.msiFile))
            {
                this.MsiErrorCode = ERROR_INSTALL_PACKAGE_OPEN_FAILED;
                this.OnError($"This installation package could not be opened: {this.msiFile}", true, MsiInstallMessage.Error);
            }
            else
            {
                for (var step = 0; step < PROGRESS_STEPS && !this.CancelRequested; step++)
                {
                    Thread.Sleep(50);
                    this.ProgressChanged?.Invoke(this, EventArgs.Empty);
                }

                if (this.CancelRequested)
                {
                    // A cancelled run rolls back, so progress runs backwards once before the end.
                    this.IsProgressForwardDirection = false;
                    this.ProgressChanged?.Invoke(this, EventArgs.Empty);
                    this.MsiErrorCode = ERROR_INSTALL_USEREXIT;
                }
                else
                {
                    File.WriteAllText(this.InstalledMarker, arguments);
                    this.MsiErrorCode = ERROR_SUCCESS;
                }
            }

            this.IsRunning = false;
            this.SetupComplete?.Invoke();
        }
    }
}
