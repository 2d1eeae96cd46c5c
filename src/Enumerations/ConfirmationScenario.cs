namespace GuiInstaller.Enumerations;

/// <summary>
/// The ConfirmationScenario enum represents the various message scenarios we can present
/// to the user when they click the exit button.
/// </summary>
public enum ConfirmationScenario
{
    InstallationInProgress,
    /// <summary>
    /// One or several browsers left to install manually select different messages.
    /// </summary>
    OneBrowserManualInstallRemaining,
    MultipleBrowserManualInstallRemaining,
    UninstallationWarning
}
