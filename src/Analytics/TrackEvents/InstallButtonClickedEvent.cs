/*
 * Captures the options chosen on the installer's main page when the install button is pressed, as
 * a tracking event for TrackingHelper. GetJsonObject builds the event body from these properties:
 * the installation mode goes out as its enum member name, and the eight choice flags go out as
 * JSON booleans under camelCase keys.
 */
using GuiInstaller.Analytics.Enumerations;
using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents
{
    internal sealed class InstallButtonClickedEvent : TrackingEventBase
    {
        public InstallationModeOptions InstallationMode { get; set; }
        public bool ChromeSelected { get; set; }
        public bool EdgeSelected { get; set; }
        public bool FirefoxSelected { get; set; }
        public bool OperaSelected { get; set; }
        public bool PrinelinForDesktopSelected { get; set; }
        public bool LegacyDesktopAppSelected { get; set; }
        public bool InstallShortcutToDesktop { get; set; }
        public bool InstallShortcutToStartMenu { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallButtonClickedEvent"/> class.
        /// </summary> 
        public InstallButtonClickedEvent()
        {
            // TrackingHelper sends the event under this name and also searches logged library
            // messages for it to tell that the event was taken up, so renaming it changes both.
            EventName = "Install Button Clicked";
        }

        public override JsonObject GetJsonObject()
        {
            return new JsonObject
            {
                {"installationMode", InstallationMode.ToString() },
                {"chromeSelected", ChromeSelected },
                {"edgeSelected", EdgeSelected },
                {"firefoxSelected", FirefoxSelected },
                {"operaSelected", OperaSelected },
                {"prinelinForDesktopSelected", PrinelinForDesktopSelected },
                {"legacyDesktopAppSelected", LegacyDesktopAppSelected },
                {"installShortcutToDesktop", InstallShortcutToDesktop },
                {"installShortcutToStartMenu", InstallShortcutToStartMenu },
            };
        }
    }
}
