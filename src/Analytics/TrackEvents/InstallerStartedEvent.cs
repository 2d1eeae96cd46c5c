/*
 * Reports the browser environment found when the installer starts: which of four browsers are
 * available and which one is the default. GetJsonObject sends the four availability flags together
 * with the default browser string.
 */
using GuiInstaller.Analytics.Enumerations;
using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents
{
    internal sealed class InstallerStartedEvent : TrackingEventBase
    {
        /// <summary>
        /// Kept as a string rather than the enum, and preset to the name of
        /// TrackingBrowserOptions.Unknown, so "defaultBrowser" has a value even when no caller sets
        /// it.
        /// </summary>
        public string DefaultBrowser { get; set; } = TrackingBrowserOptions.Unknown.ToString();
        public bool ChromeAvailable { get; set; }
        public bool EdgeAvailable { get; set; }
        public bool FirefoxAvailable { get; set; }
        public bool OperaAvailable { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallerStartedEvent"/> class.
        /// </summary> 
        public InstallerStartedEvent()
        {
            EventName = "Installer Started";
        }

        public override JsonObject GetJsonObject()
        {
            return new JsonObject {
                { "chromeAvailable", ChromeAvailable },
                { "edgeAvailable", EdgeAvailable },
                { "firefoxAvailable", FirefoxAvailable },
                { "operaAvailable", OperaAvailable },
                { "defaultBrowser", DefaultBrowser }
            };
        }
    }
}
