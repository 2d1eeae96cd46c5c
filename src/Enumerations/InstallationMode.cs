namespace GuiInstaller.Enumerations;

/// <summary>
/// The InstallationMode enum specifies how the features will be installed.
/// </summary>
enum InstallationMode
{
    /// <summary>
    /// Each mode maps to a lower-case InstallationModeOptions value for tracking.
    /// </summary>
    Install,
    Modify,
    Upgrade
}
