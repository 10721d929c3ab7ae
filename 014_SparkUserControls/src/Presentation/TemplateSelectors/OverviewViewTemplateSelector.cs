/*
 * Chooses an overview template from the data context of the item, which is expected to be a
 * FrameworkElement.
 */
using System.Windows;
using System.Windows.Controls;
using Spark.UserControls.Presentation.VideoMaps;
using Spark.UserControls.Presentation.VideoMaps.Models;

namespace Spark.UserControls.Presentation.TemplateSelectors
{
	internal class OverviewViewTemplateSelector : DataTemplateSelector
	{
		public DataTemplate CameraOverviewViewTemplate { get; set; }
		public DataTemplate MapOverviewViewTemplate { get; set; }

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			// An item that is not a FrameworkElement becomes null here and goes to the base
			// selector, as does an element without a DataContext.
			var element = item as FrameworkElement;

			if (element?.DataContext != null)
			{
				if (element.DataContext is IMapLayerViewModel)
				{
					return MapOverviewViewTemplate;
				}

				// Any data context that is not a map layer view model gets the camera template.
				return CameraOverviewViewTemplate;
			}

			return base.SelectTemplate(item, container);
		}
	}
}
