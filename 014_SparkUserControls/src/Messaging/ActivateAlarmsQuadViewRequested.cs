/*
 * Message requesting activation of the alarms quad view, carrying the visualization mode it should
 * use; the mode stays settable after construction.
 */
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Types;

namespace Spark.UserControls.Messaging
{
    public class ActivateAlarmsQuadViewRequested
    {
        public ActivateAlarmsQuadViewRequested(AlarmsQuadViewVisualizationMode visualizationMode)
        {
            VisualizationMode = visualizationMode;
        }

        public AlarmsQuadViewVisualizationMode VisualizationMode { get; set; }
    }
}
