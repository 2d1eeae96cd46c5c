namespace GuiInstaller.Enumerations;

/// <summary>
/// The feature enum represents the features we can install through the installer.
/// </summary>
enum Feature
{
    /// <summary>
    /// Browser extensions are listed only for Chrome and Edge.
    /// </summary>
    ChromeExtension,
    EdgeExtension,
    PrinelinUwpApp,
    GenericShortcuts,
    DesktopShortcut,
    Updater,
    PrinelinElectronApp
}
