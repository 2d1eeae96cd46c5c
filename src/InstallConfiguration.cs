using System;
using System.IO;

namespace GuiInstaller
{
    /// <summary>
    /// What the user chose: the features and the folder that is passed to the MSI as INSTALLDIR.
    /// </summary>
    internal class InstallConfiguration : ObservableObject
    {
        private string installLocation = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "PrineLin");

        public string InstallLocation
        {
            get { return this.installLocation; }
            set
            {
                this.installLocation = value;
                RaisePropertyChangedEvent();
            }
        }

        public FeatureSelection FeatureSelection { get; } = new FeatureSelection();
    }
}
