/*
 * Registers an attached bool flag, IsTouchControlEnable, with a false default and no change
 * callback. Setting it only stores the value on the element, where it can be read through
 * GetIsTouchControlEnable.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spark.Utils.MVVM.Behaviour
{
    public class TouchControlEnableBehaviour
    {
        // Using a DependencyProperty as the backing store for IsTouchControlEnable.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsTouchControlEnableProperty = DependencyProperty.RegisterAttached(
                                                                                                                      "IsTouchControlEnable",
                                                                                                                      typeof(bool),
                                                                                                                      typeof(TouchControlEnableBehaviour),
                                                                                                                      new FrameworkPropertyMetadata(false));

        /// <summary>
        /// Returns false for any element on which the flag was never set, because that is the
        /// registered default.
        /// </summary>
        public static bool GetIsTouchControlEnable(DependencyObject obj)
        {
            return (bool)obj.GetValue(IsTouchControlEnableProperty);
        }

        /// <summary>
        /// Setting the flag runs no code here; it only changes the stored value.
        /// </summary>
        public static void SetIsTouchControlEnable(DependencyObject obj, bool value)
        {
            obj.SetValue(IsTouchControlEnableProperty, value);
        }
    }
}
