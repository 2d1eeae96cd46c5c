using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents
{
    /// <summary>
    /// Sent with no properties.
    /// </summary>
    internal sealed class InstallOperaExtensionButtonClickedEvent : TrackingEventBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallOperaExtensionButtonClickedEvent"/> class.
        /// </summary> 
        public InstallOperaExtensionButtonClickedEvent()
        {
            EventName = "Install Opera Extension Button Clicked";
        }

        public override JsonObject GetJsonObject()
        {
            return null;
        }
    }
}
