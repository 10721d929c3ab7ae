using Spark.Cameras.Messaging;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls
{
    /// <summary>
    /// The video tile and 001's export processes: an export that needs the camera's high-quality encoders asks the
    /// tiles to let them go.
    /// </summary>
    public abstract partial class AbstractSingleVideoInputDeviceViewModel
    {
        partial void SubscribeExportProcessMessages()
        {
            this.broker.Subscribe<ExportProcessDisconnectFromCameraHighQualityEncoders>(this, InvocationModel.Safe, (s, m) => ExportProcessDisconnectFromCameraHighQualityEncodersHandler(m));
        }

        protected virtual void ExportProcessDisconnectFromCameraHighQualityEncodersHandler(ExportProcessDisconnectFromCameraHighQualityEncoders message)
        {
        }
    }
}
