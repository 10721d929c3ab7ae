/*
 * Moves keyboard focus to an element when a bound flag becomes true.
 */
using System.Windows;

namespace Spark.Utils.MVVM.Behaviour
{
    public class UIElementFocusBehavior 
    {
        public static readonly DependencyProperty HasFocusProperty =
            DependencyProperty.RegisterAttached("HasFocus", typeof(bool), typeof(UIElementFocusBehavior), new UIPropertyMetadata(HasFocusChanged));

        public static bool GetHasFocus(DependencyObject d)
        {
            return (bool)d.GetValue(HasFocusProperty);
        }

        public static void SetHasFocus(DependencyObject d, bool value)
        {
            d.SetValue(HasFocusProperty, value);
        }
        
        /// <summary>
        /// Only a change to true acts, and only on an element that is enabled and focusable; a
        /// change to false does nothing. Because the callback fires only on real changes, a binding
        /// must return to false before a later true can focus the element again.
        /// </summary>
        private static void HasFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var element = d as UIElement;
            var focus = (bool)e.NewValue;
            if (element != null && focus && element.IsEnabled && element.Focusable)
                element.Focus();
        }
    }
}
