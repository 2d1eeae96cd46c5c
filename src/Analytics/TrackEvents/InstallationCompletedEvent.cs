using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents
{
    /// <summary>
    /// Sent with no properties.
    /// </summary>
    internal sealed class InstallationCompletedEvent : TrackingEventBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InstallationCompletedEvent"/> class.
        /// </summary> 
        public InstallationCompletedEvent()
        {
            EventName = "Installation Completed";
        }

        public override JsonObject GetJsonObject()
        {
            // Null means the event carries no properties.
            return null;
        }
    }
}
