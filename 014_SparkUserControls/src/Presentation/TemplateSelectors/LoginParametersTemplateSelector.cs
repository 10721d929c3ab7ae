/*
 * Picks a WPF template for login parameters by the item's type. Spark protocol models and view
 * models get the Spark template, and Norvaren12000 ones get their own template.
 */
using System.Windows;
using System.Windows.Controls;
using Spark.DAL;

namespace Spark.UserControls.Presentation.TemplateSelectors
{
	internal class LoginParametersTemplateSelector : DataTemplateSelector
	{
		public DataTemplate SparkProtocolLoginParametersTemplate
		{
			get; set;
		}

		public DataTemplate Norvaren12000LoginParametersTemplate
		{
			get; set;
		}

		public override DataTemplate SelectTemplate(object item, DependencyObject container)
		{
			if (item != null)
			{
				if (item is SparkProtocolLoginParameters || item is SparkProtocolLoginParametersViewModel)
				{
					return SparkProtocolLoginParametersTemplate;
				}

				if (item is Norvaren12000LoginParameters || item is Norvaren12000LoginParametersViewModel)
				{
					return Norvaren12000LoginParametersTemplate;
				}

				// Any other non-null item falls back to the Spark protocol template.
				return SparkProtocolLoginParametersTemplate;
			}

			// A null item is passed to the base DataTemplateSelector.
			return base.SelectTemplate(item, container);
		}
	}
}
