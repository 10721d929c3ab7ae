/*
 * Message naming the camera map item whose popup should close.
 */
using Spark.UserControls.Presentation.VideoMaps.Models;

namespace Spark.UserControls.Messaging
{
    public class QuadPopupToClose
    {
        public QuadPopupToClose(MapDeviceVideoCamDesignerItemViewModel MapDeviceDesignerItemViewModel)
        {
            // The parameter hides the property's name, so this. makes the assignment reach the
            // property.
            this.MapDeviceDesignerItemViewModel = MapDeviceDesignerItemViewModel;
        }

        public MapDeviceVideoCamDesignerItemViewModel MapDeviceDesignerItemViewModel
        {
            get;
            set;
        }
    }
}
