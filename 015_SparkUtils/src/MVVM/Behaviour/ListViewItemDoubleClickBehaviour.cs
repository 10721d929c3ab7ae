/*
 * Runs a command when a ListViewItem is double-clicked. Setting the attached command on an item
 * hooks its MouseDoubleClick, and clearing it unhooks. The command and an optional
 * CommandParameter are both stored on the item itself, and the handler looks the command up at
 * click time.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;

namespace Spark.Utils.MVVM.Behaviour
{
    /// <summary>
    /// Wrap up for Double Click item in ListView.
    /// If user double clicks the item, execute the specific behaviour.
    /// </summary>
    public class ListViewItemDoubleClickBehaviour
    {
        public static readonly DependencyProperty ItemDoubleClickCommandProperty =
            DependencyProperty.RegisterAttached("ItemDoubleClick", typeof(ICommand), 
            typeof(ListViewItemDoubleClickBehaviour),
            new UIPropertyMetadata(OnItemDoubleClickCommandChanged));

        /// <summary>
        /// Has no change callback, so setting a value has no side effect beyond storing it on the
        /// element.
        /// </summary>
        public static DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(Object), typeof(ListViewItemDoubleClickBehaviour),
            new UIPropertyMetadata((PropertyChangedCallback)null));
        
        private static ICommand GetItemDoubleClick(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(ItemDoubleClickCommandProperty);
        }

        public static void SetItemDoubleClick(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ItemDoubleClickCommandProperty, value);
        }

        public static void SetCommandParameter(DependencyObject target, object value)
        {
            target.SetValue(CommandParameterProperty, value);
        }

        public static object GetCommandParameter(DependencyObject target)
        {
            return target.GetValue(CommandParameterProperty);
        }

        /// <summary>
        /// Targets other than ListViewItem are silently ignored rather than rejected. For an item,
        /// handlers follow the rule of subscribing on a change from null to a command and
        /// unsubscribing on a change back to null.
        /// </summary>
        private static void OnItemDoubleClickCommandChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var element = target as ListViewItem;
            if (element != null)
            {
                if ((e.NewValue != null) && (e.OldValue == null))
                {
                    element.MouseDoubleClick += OnListViewDblClick;
                }
                else if ((e.NewValue == null) && (e.OldValue != null))
                {
                    element.MouseDoubleClick -= OnListViewDblClick;
                }
            }
        }

        private static void OnListViewDblClick(object sender, MouseButtonEventArgs e)
        {
            UIElement element = (UIElement)sender;
            ICommand cmd = (ICommand)element.GetValue(ItemDoubleClickCommandProperty);
            object commandParameter = element.GetValue(CommandParameterProperty);
            // CanExecute is asked with the clicked item as its parameter, while Execute is given
            // the stored CommandParameter. A null command simply does nothing.
            if (cmd != null && cmd.CanExecute(sender))
            {
                cmd.Execute(commandParameter);
            }
        }
    }
}
