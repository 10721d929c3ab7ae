using System;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message class to associate id of mapview and id of maplayer.
    /// </summary>
    public class MapLayerLink : EventArgs
    {
        public MapLayerLink(Guid mapViewGuid, Guid mapLayerGuid)
        {
            MapLayerGuid = mapLayerGuid;
            MapViewGuid = mapViewGuid;
        }

        public Guid MapLayerGuid { get; private set; }

        public Guid MapViewGuid { get; private set; }
    }
}
