using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents
{
    /// <summary>
    /// Sent with no properties.
    /// </summary>
    internal sealed class InstallFirefoxExtensionButtonClickedEvent : TrackingEventBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallFirefoxExtensionButtonClickedEvent"/> class.
        /// </summary> 
        public InstallFirefoxExtensionButtonClickedEvent()
        {
            EventName = "Install Firefox Extension Button Clicked";
        }

        public override JsonObject GetJsonObject()
        {
            return null;
        }
    }
}
