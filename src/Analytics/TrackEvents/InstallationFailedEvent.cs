/*
 * Reports a failed installation with a free-text reason. GetJsonObject sends Reason under the key
 * "reason" exactly as given, which is null when no reason was set.
 */
using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents
{
    internal sealed class InstallationFailedEvent : TrackingEventBase
    {
        public string Reason { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallationFailedEvent"/> class.
        /// </summary> 
        public InstallationFailedEvent()
        {
            EventName = "Installation Failed";
        }

        public override JsonObject GetJsonObject()
        {
            return new JsonObject
            {
                {"reason", Reason },
            };
        }
    }
}
