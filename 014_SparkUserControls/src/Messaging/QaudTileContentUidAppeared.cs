using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message class is sent on changes on a tile content.
    /// </summary>
    public class QaudTileContentUidAppeared
    {
        public QaudTileContentUidAppeared(ushort tileIndex, IResource resource)
        {
            TileIndex = tileIndex;
            Resource = resource;
        }

        public ushort TileIndex { get; private set; }
        public IResource Resource { get; private set; }
    }
}
