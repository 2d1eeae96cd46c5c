/*
 * Values reported in tracking events for the browser, how the installer was exited, and the
 * installation mode, each with Unknown as its zero default.
 */
namespace GuiInstaller.Analytics.Enumerations;

enum TrackingBrowserOptions 
{
    Unknown,
    Chrome,
    Firefox,
    Edge,
    Opera
}

enum ExitSource
{
    Unknown,
    exitButton,
    CloseButton,
    InstallError
}

enum InstallationModeOptions
{
    Unknown,
    install,
    modify,
    upgrade
}
