/*
 * Message asking for a map item to be selected or deselected; Selected carries which, and both
 * values are fixed after construction.
 */
using Spark.UserControls.Presentation.VideoMaps.Models;

namespace Spark.UserControls.Messaging
{
    public class MapObjectSelectedRequested
    {
        public MapObjectSelectedRequested(MapItemSelectableDesignerBaseViewModel mapObject, bool selected)
        {
            MapObject = mapObject;
            Selected = selected;
        }

        public MapItemSelectableDesignerBaseViewModel MapObject { get; private set; }
        public bool Selected { get; private set; }
    }
}
