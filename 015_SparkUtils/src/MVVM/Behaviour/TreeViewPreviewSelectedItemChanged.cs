/*
 * Lets a command react to a click on a tree item before the TreeView handles it. Attaching an
 * ICommand through PreviewSelectedItemChanged hooks the TreeView's PreviewMouseDown. When the left
 * button is pressed, the handler hit-tests the click point and takes the enclosing TreeViewItem
 * from FindAncestor. It passes that item and the original mouse event args to the command in
 * TreeViewPreviewSelectedItemEventArgs. Clicks that hit no TreeViewItem never reach the command.
 */
namespace Spark.Utils.MVVM.Behaviour
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Media;

    using Spark.Utils.Extensions;

    public static class TreeViewPreviewSelectedItemChanged
    {
        public static readonly DependencyProperty PreviewSelectedItemChangedProperty =
            DependencyProperty.RegisterAttached(
            "PreviewSelectedItemChanged",
            typeof(ICommand),
            typeof(TreeViewPreviewSelectedItemChanged),
            new UIPropertyMetadata(PreviewSelectedItemChanged));

        public static void SetPreviewSelectedItemChanged(DependencyObject obj, ICommand value)
        {
            obj.SetValue(PreviewSelectedItemChangedProperty, value);
        }

        private static void PreviewSelectedItemChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = target as TreeView;

            if (frameworkElement == null)
                throw new InvalidOperationException("This behavior can be attached to a TreeView.");

            if (e.NewValue != null && e.OldValue == null)
            {
                frameworkElement.PreviewMouseDown += element_PreviewMouseDown;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                frameworkElement.PreviewMouseDown -= element_PreviewMouseDown;
            }
        }

        private static void element_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var frameworkElement = (TreeView)sender;
            var command = (ICommand)frameworkElement.GetValue(PreviewSelectedItemChangedProperty);
            // PreviewMouseDown fires for every mouse button, so the LeftButton check keeps presses
            // of other buttons alone from reaching the command.
            if (command != null && e.LeftButton == MouseButtonState.Pressed)
            {
                var hitResult = VisualTreeHelper.HitTest(frameworkElement, e.GetPosition(frameworkElement));
                // HitTest returns null when no visual lies under the point, and the ancestor
                // lookup is skipped in that case.
                var element = hitResult == null ? null : hitResult.VisualHit.FindAncestor<TreeViewItem>();
                var arg = new TreeViewPreviewSelectedItemEventArgs(e, element);

                if (element != null && command.CanExecute(arg))
                {
                    command.Execute(arg);
                }
            }
        }

        /// <summary>
        /// SelectedItem holds the TreeViewItem container found by the hit test, not the bound data
        /// item. EventArgs is the original mouse event, so the command can inspect it or mark it
        /// handled.
        /// </summary>
        public class TreeViewPreviewSelectedItemEventArgs
        {
            public TreeViewPreviewSelectedItemEventArgs(MouseEventArgs eventArgs, object selectedItem)
            {
                this.EventArgs = eventArgs;
                this.SelectedItem = selectedItem;
            }

            public MouseEventArgs EventArgs { get; private set; } 

            public object SelectedItem { get; private set; } 
        }
    }
}
