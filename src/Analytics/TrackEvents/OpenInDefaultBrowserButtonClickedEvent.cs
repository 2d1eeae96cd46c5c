/*
 * Reports a click on the button that opens the default browser. GetJsonObject sends DefaultBrowser
 * under the key "browser" as its member name, or as a number if the value matches no member.
 */
using GuiInstaller.Analytics.Enumerations;
using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents
{
    internal sealed class OpenInDefaultBrowserButtonClickedEvent : TrackingEventBase
    {
        public TrackingBrowserOptions DefaultBrowser { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OpenInDefaultBrowserButtonClickedEvent"/> class.
        /// </summary> 
        public OpenInDefaultBrowserButtonClickedEvent()
        {
            EventName = "Open In Default Browser Button Clicked";
        }

        public override JsonObject GetJsonObject()
        {
            return new JsonObject
            {
                {"browser", DefaultBrowser.ToString() }
            };
        }
    }
}
