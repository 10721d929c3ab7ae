/*
 * Chooses the pane style from the Docket or Document category of an AbstractDockableViewModel,
 * with every other item going to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using Spark.UserControls;

namespace Spark.Client.Presentation.Selectors
{
    class PanesStyleSelector : StyleSelector
    {
        public Style ToolStyle
        {
            get;
            set;
        }

        public Style DocStyle
        {
            get;
            set;
        }

        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is AbstractDockableViewModel)
            {
                // A category outside these two cases breaks out of the switch and also reaches the
                // base selector.
                switch((item as AbstractDockableViewModel).DockingItemCategory)
                {
                    case DockingItemCategory.Docket:
                        return ToolStyle;

                    case DockingItemCategory.Document:
                        return DocStyle;
                }
            }           

            return base.SelectStyle(item, container);
        }
    }
}
