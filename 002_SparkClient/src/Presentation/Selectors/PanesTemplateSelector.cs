/*
 * Maps each known pane view model type to the DataTemplate set in the matching property, checking
 * types one after another and returning the first match. A null item or an unknown type fails
 * every check and gets the base selector's result. Template properties left unset make the
 * selector return null for their type.
 */
using Spark.Client.Presentation.Alarms;
using Spark.Client.Presentation.VideoMaps;
using Spark.UserControls.Presentation;
using System.Windows;
using System.Windows.Controls;


namespace Spark.Client.Presentation.Selectors
{
    class PanesTemplateSelector : DataTemplateSelector
    {
        public DataTemplate DeviceListViewTemplate { get; set; }
        public DataTemplate PtzControllerToolViewTemplate { get; set; }

        public DataTemplate MapListViewTemplate { get; set; }
        public DataTemplate QuadListViewTemplate { get; set; }

        public DataTemplate CameraViewTemplate { get; set; }
        public DataTemplate SingleVideoInputDeviceLiveViewTemplate { get; set; }
        public DataTemplate QuadViewTemplate { get; set; }

        public DataTemplate AlarmsQuadViewTemplate { get; set; }

        public DataTemplate ExportSummaryViewTemplate { get; set; }

        /// <summary>
        /// The property name is spelled this way, and it must be set under that exact name.
        /// </summary>
        public DataTemplate NoitificationCenterViewTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Order matters only when one of these types derives from another, since an is check
            // also matches subclasses and the earlier test wins.
            if (item is DeviceListViewModel)
                return DeviceListViewTemplate;
        
            if (item is PtzControllerToolViewModel)
                return PtzControllerToolViewTemplate;

            if (item is MapListViewModel)
                return MapListViewTemplate;           
           
            if (item is QuadListViewModel)
                return QuadListViewTemplate;

            if (item is ExportSummaryViewModel)
                return ExportSummaryViewTemplate;           

            if (item is CameraLiveViewModel)
                return CameraViewTemplate;

            if (item is SingleVideoInputDeviceLiveViewModel)
                return SingleVideoInputDeviceLiveViewTemplate;            
           
            if (item is QuadViewModel)
                return QuadViewTemplate;

            if (item is AlarmsQuadViewModel)
                return AlarmsQuadViewTemplate;

            if (item is NotificationCenterViewModel)
                return NoitificationCenterViewTemplate;

            return base.SelectTemplate(item, container);
        }
    }
}
