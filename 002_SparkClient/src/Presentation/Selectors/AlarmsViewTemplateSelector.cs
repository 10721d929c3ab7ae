/*
 * Picks the live or history alarm template by the item's view model type; any other item, or null,
 * gets the base selector's result.
 */
using System.Windows;
using System.Windows.Controls;

using Spark.Client.Presentation.Alarms;

namespace Spark.Client.Presentation.Selectors
{
    internal class AlarmsViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate AlarmsLiveViewTemplate { get; set; }
        public DataTemplate AlarmsHistoryViewTemplate { get; set; }

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item != null)
            {
                // If the matching template property was never set, null is returned here instead
                // of falling back to the base selector.
                if (item is AlarmsLiveViewModel)
                    return AlarmsLiveViewTemplate;
                if (item is AlarmsHistoryViewModel)
                    return AlarmsHistoryViewTemplate;

            }
            return base.SelectTemplate(item, container);
        }
    }
}
