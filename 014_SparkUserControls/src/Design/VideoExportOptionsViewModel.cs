/*
 * Design-time host for the presentation VideoExportOptionsViewModel; its constructor exposes no
 * values, so none are set.
 */
using Spark.UserControls.Presentation;
using Topics.Radical.Design;
using Topics.Radical.Linq;

namespace Spark.UserControls.Design
{
    public class VideoExportOptionsViewModel : DesignTimeHost<Spark.UserControls.Presentation.VideoExportOptionsViewModel>
    {
        public VideoExportOptionsViewModel()
        {
        }
    }
}
