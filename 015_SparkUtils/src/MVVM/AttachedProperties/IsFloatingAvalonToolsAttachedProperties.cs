/*
 * Declares IsFloating, a bool flag that can be attached to any element and read back; nothing in
 * this class reacts when it changes.
 */
using System.Windows;

namespace Spark.Utils.MVVM.AttachedProperties
{
    public class IsFloatingAvalonToolsAttachedProperties
    {
        /// <summary>
        /// Defaults to false and has no change callback, so it only records state set from
        /// elsewhere.
        /// </summary>
        public static readonly DependencyProperty IsFloatingProperty = DependencyProperty.RegisterAttached("IsFloating",
            typeof(bool), typeof(IsFloatingAvalonToolsAttachedProperties), new PropertyMetadata(false));
        public static bool GetIsFloating(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsFloatingProperty);
        }

        public static void SetIsFloating(DependencyObject obj, bool value)
        {
            obj.SetValue(IsFloatingProperty, value);
        }
    }
}
