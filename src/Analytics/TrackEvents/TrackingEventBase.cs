/*
 * The base for tracking events: each subclass sets EventName and builds its JSON payload. Static
 * helpers map the installer's own enums to the values reported in events.
 */
using GuiInstaller.Analytics.Enumerations;
using GuiInstaller.Enumerations;
using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents;

abstract class TrackingEventBase
{
    /// <summary>
    /// The protected setter means only subclasses can assign the event name.
    /// </summary>
    public string EventName { get; protected set; }

    public abstract JsonObject GetJsonObject();

    /// <summary>
    /// ChromiumEdge is reported as Edge. Unknown, and any value outside the named members, such as
    /// a cast integer, becomes Unknown.
    /// </summary>
    public static TrackingBrowserOptions ConvertBrowserOptions(WebBrowser webBrowser)
    {
        return webBrowser switch
        {
            WebBrowser.Chrome => TrackingBrowserOptions.Chrome,
            WebBrowser.ChromiumEdge => TrackingBrowserOptions.Edge,
            WebBrowser.Firefox => TrackingBrowserOptions.Firefox,
            WebBrowser.Opera => TrackingBrowserOptions.Opera,
            WebBrowser.Unknown => TrackingBrowserOptions.Unknown,
            _ => TrackingBrowserOptions.Unknown
        };
    }

    /// <summary>
    /// The three modes map to their lowercase counterparts. Any other value, such as a cast
    /// integer, becomes Unknown.
    /// </summary>
    public static InstallationModeOptions ConvertInstallationMode(InstallationMode installationMode)
    {
        return installationMode switch
        {
            InstallationMode.Install => InstallationModeOptions.install,
            InstallationMode.Modify => InstallationModeOptions.modify,
            InstallationMode.Upgrade => InstallationModeOptions.upgrade,
            _ => InstallationModeOptions.Unknown
        };
    }
}
