/*
 * An empty message type that MapLayerEditingItemManager broadcasts whenever a group changes.
 */
namespace Spark.UserControls.Presentation.VideoMaps
{
    public class ResetEditingStatusLayer
    {
    }
}
