/*
 * Reports that the installer window closed. It records how the window was closed, sent as the
 * ExitSource member name, and two flags for the external components: whether they were marked and
 * whether they were opened. GetJsonObject builds a three-key object from these values.
 */
using GuiInstaller.Analytics.Enumerations;
using Segment.Serialization;

namespace GuiInstaller.Analytics.TrackEvents
{
    internal sealed class InstallerClosedEvent : TrackingEventBase
    {
        public ExitSource Source { get; set; }
        public bool ExternalComponentsMarked { get; set; }
        public bool ExternalComponentsOpened { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InstallerClosedEvent"/> class.
        /// </summary> 
        public InstallerClosedEvent()
        {
            EventName = "Installer Closed";
        }

        public override JsonObject GetJsonObject()
        {
            return new JsonObject
            {
                {"source", Source.ToString() },
                {"externalComponentsMarked", ExternalComponentsMarked },
                {"externalComponentsOpened", ExternalComponentsOpened }
            };
        }
    }
}
