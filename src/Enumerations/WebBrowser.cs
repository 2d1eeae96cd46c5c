namespace GuiInstaller.Enumerations;

/// <summary>
/// The WebBrowser enum lists the browsers we provide support for.
/// </summary>
enum WebBrowser
{
    Chrome,
    ChromiumEdge,
    Firefox,
    Opera,
    /// <summary>
    /// Unknown is last here but first in TrackingBrowserOptions, so the integer values differ.
    /// </summary>
    Unknown
}
