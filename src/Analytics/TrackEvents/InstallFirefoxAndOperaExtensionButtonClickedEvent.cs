/*
 * Marks a click on the button that installs both the Firefox and Opera extensions. It carries no
 * properties: GetJsonObject returns null, and TrackingHelper hands that null to Track as the
 * property object.
 */
using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents
{
    internal sealed class InstallFirefoxAndOperaExtensionButtonClickedEvent : TrackingEventBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallFirefoxAndOperaExtensionButtonClickedEvent"/> class.
        /// </summary> 
        public InstallFirefoxAndOperaExtensionButtonClickedEvent()
        {
            EventName = "Install Firefox and Opera Extension Button Clicked";
        }

        public override JsonObject GetJsonObject()
        {
            return null;
        }
    }
}
