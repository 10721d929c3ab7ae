using System;
using Spark.UserControls.Presentation.ComponentModel;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message class send by the ControllerSelectorListOverlayControl to inform
    /// that the ControllerSelectorListViewModel SelectedItem was changed
    /// Valid for VideoControl, PanoramicCameraControl, CameraMatrixControl 
    /// </summary>
    public class SelectedPtzControllerChanged
    {
        public SelectedPtzControllerChanged(Guid ptzControllerUid, AbstractDeviceViewModel abstractDeviceViewModel = null)
        {
            PtzControllerUid = ptzControllerUid;
            SelectedAbstractDeviceVM = abstractDeviceViewModel;

        }
        public Guid PtzControllerUid { get; private set; }
        public AbstractDeviceViewModel SelectedAbstractDeviceVM { get; private set; }
    }
}
