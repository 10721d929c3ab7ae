/*
 * Placement strategy for AvalonDock: when an anchorable is about to be shown, a view model of the
 * Docket category is added straight into the anchorable pane named for its docking region, and the
 * method returns true so the library skips its own placement. In every other case, including
 * floating destinations, documents, other categories and a missing named pane, it returns false
 * and leaves placement to AvalonDock. The After hooks do nothing.
 */
using System.Linq;
using Xceed.Wpf.AvalonDock.Layout;
using Spark.UserControls;

namespace Spark.Client.Presentation.Docking
{
    internal class LayoutInitializer : ILayoutUpdateStrategy
    {
        #region Implementation of ILayoutUpdateStrategy

        public bool BeforeInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableToShow, ILayoutContainer destinationContainer)
        {
            // A destination inside a floating window is left to the default placement rather than
            // moved into a docked pane.
            if(destinationContainer != null && destinationContainer.FindParent<LayoutFloatingWindow>() != null)
                return false;

            var settingModel = anchorableToShow.Content as AbstractDockableViewModel;
            if (settingModel != null && settingModel.DockingItemCategory == DockingItemCategory.Docket)
            {
                switch (settingModel.DockingRegion)
                {
                    case DockingRegions.Tools_Left:

                        // Takes the first LayoutAnchorablePane anywhere in the tree whose Name is
                        // "ANCH_LF"; if no pane has that name, nothing is added and false is
                        // returned.
                        var children = layout.Descendents().OfType<LayoutAnchorablePane>().FirstOrDefault(d=>d.Name =="ANCH_LF");

                        if (children != null)
                        {
                            children.Children.Add(anchorableToShow);
                            return true;
                        }

                        return false;

                    case DockingRegions.Tools_Right:

                        var childrenRight = layout.Descendents().OfType<LayoutAnchorablePane>().FirstOrDefault(d => d.Name == "ANCH_RG");

                        if (childrenRight != null)
                        {
                            childrenRight.Children.Add(anchorableToShow);
                            return true;
                        }

                        return false;


                    case DockingRegions.Tools_Down:

                        var childrenDown = layout.Descendents().OfType<LayoutAnchorablePane>().FirstOrDefault(d => d.Name == "ANCH_DW");

                        if (childrenDown != null)
                        {
                            childrenDown.Children.Add(anchorableToShow);
                            return true;
                        }

                        return false;

                }
            }

            // Reached for non-Docket content, for content that is not an
            // AbstractDockableViewModel, and for docking regions other than the three above.
            return false;    
        }

        public void AfterInsertAnchorable(LayoutRoot layout, LayoutAnchorable anchorableShown)
        {
        }


        public bool BeforeInsertDocument(LayoutRoot layout, LayoutDocument anchorableToShow, ILayoutContainer destinationContainer)
        {
            return false;
        }

        public void AfterInsertDocument(LayoutRoot layout, LayoutDocument anchorableShown)
        {
        }           
        #endregion      
    }
}
