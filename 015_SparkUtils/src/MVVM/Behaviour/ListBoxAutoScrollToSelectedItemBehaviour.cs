/*
 * Provides a Blend behaviour for a ListBox that scrolls a newly selected item into view. Once the
 * item containers have been generated, it also moves keyboard focus to the selected item's
 * container. OnAttached and OnDetaching add and remove the two handlers on the same
 * AssociatedObject, so both must run against the control the behaviour sits on.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;

namespace Spark.Utils.MVVM.Behaviour
{
    public class ListBoxAutoScrollToSelectedItemBehaviour : Behavior<ListBox>
    {
        #region Behavior Stuff

        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.SelectionChanged += this.AssociatedObject_SelectionChanged;
            this.AssociatedObject.ItemContainerGenerator.StatusChanged += this.ItemContainerGenerator_StatusChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.SelectionChanged -= this.AssociatedObject_SelectionChanged;
            this.AssociatedObject.ItemContainerGenerator.StatusChanged -= this.ItemContainerGenerator_StatusChanged;
        }

        #endregion
        private void AssociatedObject_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Only a selection that adds exactly one item scrolls. Clearing the selection (zero
            // added) or adding several items at once leaves the scroll position as it is.
            if (e.AddedItems.Count == 1)
            {
                object item = this.AssociatedObject.SelectedItem;
                if (item != null)
                {
                    this.AssociatedObject.ScrollIntoView(item);
                }
            }
        }

        private void ItemContainerGenerator_StatusChanged(object sender, System.EventArgs e)
        {
            // Focus is set only once generation has finished, because until then ContainerFromItem
            // returns null for an item whose container does not exist yet.
            if (this.AssociatedObject.ItemContainerGenerator.Status == GeneratorStatus.ContainersGenerated)
            {
                // Alle Elemente der Liste sind geladen

                object item = this.AssociatedObject.SelectedItem;
                if (item != null)
                {
                    // versuche das Element zu finden
                    ListBoxItem listBoxItem =
                        this.AssociatedObject.ItemContainerGenerator.ContainerFromItem(item) as ListBoxItem;

                    // Items that are not focusable, or that have no ListBoxItem container, are
                    // left without focus.
                    if (listBoxItem != null && listBoxItem.Focusable)
                    {
                        // wenn das Element gefunden wurde, hole den Focus drauf
                        listBoxItem.Focus();
                    }
                }
            }
        }
    }
}
