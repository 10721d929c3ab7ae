/*
 * Design-time host for the presentation CameraLiveViewModel that exposes MediaSourceStatus as the
 * fixed value Playing; no other members get values here.
 */
using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.UserControls.Presentation;
using Topics.Radical.Design;
using Topics.Radical.Linq;

namespace Spark.UserControls.Design
{
    public class CameraLiveViewModel : DesignTimeHost<Spark.UserControls.Presentation.CameraLiveViewModel>
    {
        public CameraLiveViewModel()
        {
            Expose(vm => vm.MediaSourceStatus).WithStaticValue(MediaSourceStatus.Playing);
        }
    }
}
