/*
 * Runs a command when a ListView is double-clicked. The command and an optional CommandParameter
 * are stored as attached values on the ListView itself. Setting the command hooks MouseDoubleClick
 * on the list, and clearing it unhooks; the handler fetches the command on each double click.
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
    public class ListViewDoubleClickBehaviour
    {
        /// <summary>
        /// Registers under the same name as the item behaviour but with a different owner type. The
        /// two are therefore separate properties and can be set side by side.
        /// </summary>
        public static readonly DependencyProperty ItemDoubleClickCommandProperty =
            DependencyProperty.RegisterAttached("ItemDoubleClick", typeof(ICommand), 
            typeof(ListViewDoubleClickBehaviour),
            new UIPropertyMetadata(OnItemDoubleClickCommandChanged));

        /// <summary>
        /// Has no change callback, so setting a value only stores it on the ListView.
        /// </summary>
        public static DependencyProperty CommandParameterProperty =
            DependencyProperty.RegisterAttached("CommandParameter", typeof(Object), typeof(ListViewDoubleClickBehaviour),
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
        /// Only a ListView target gets a handler; any other element is silently left alone.
        /// Replacing one command with another keeps the existing subscription.
        /// </summary>
        private static void OnItemDoubleClickCommandChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var element = target as ListView;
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
            // MouseDoubleClick on a control fires for a double click anywhere inside it, so this
            // runs for clicks on the list as a whole, not only on an item. CanExecute receives the
            // ListView itself, and Execute is given the stored CommandParameter.
            if (cmd != null && cmd.CanExecute(sender))
            {
                cmd.Execute(commandParameter);
            }
        }
    }
}
