/*
 * Keeps a touch-control flag in the application-wide Properties dictionary, so any part of the WPF
 * app can read or change it.
 */
using System.Windows;

namespace Spark.Utils.Extensions
{
    public static class PropertiesExtensions
    {
        public static bool GetTouchState()
        {
            // A key that was never set reads as false. A stored value that is not a bool makes the
            // cast throw.
            return Application.Current.Properties.Contains("IsTouchControlEnable") && (bool)Application.Current.Properties["IsTouchControlEnable"];
        }

        public static void SetTouchState(bool isTouchControlEnable)
        {
            if (Application.Current.Properties.Contains("IsTouchControlEnable"))
            {
                Application.Current.Properties["IsTouchControlEnable"] = isTouchControlEnable;
            }
            else
            {
                Application.Current.Properties.Add("IsTouchControlEnable", isTouchControlEnable);
            }
        }
    }
}
