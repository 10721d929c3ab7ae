/*
 * Reports whether any tablet device, touch or pen, is present. The dispatcher overloads can run
 * that check on a dispatcher's thread.
 */
using System;
using System.Windows.Input;
using System.Windows.Threading;

namespace Spark.Utils.Extensions
{
    public static class TouchDeviceExtensions
    {
        public static bool GetSystemTouchSupported()
        {
            return Tablet.TabletDevices.Count > 0;
        }

        public static bool GetSystemTouchSupported(Dispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                return GetSystemTouchSupported();
            }

            // If the caller is already on the dispatcher's thread, the check runs directly.
            // Otherwise Invoke blocks until the dispatcher has run it and written the captured
            // local.
            if (dispatcher.CheckAccess() == true)
            {
                return GetSystemTouchSupported();
            }

            bool isSystemTouchSupported = false;
            dispatcher.Invoke(new Action(() => { isSystemTouchSupported = GetSystemTouchSupported(); }), new object[] { });
            return isSystemTouchSupported;
        }

        public static bool GetSystemTouchSupported(ISmartDispatcher dispatcher)
        {
            if (dispatcher == null)
            {
                return GetSystemTouchSupported();
            }

            bool isSystemTouchSupported = false;
            // SafeAccess decides how the action runs. The captured local is read once SafeAccess
            // returns.
            dispatcher.SafeAccess(() => { isSystemTouchSupported = GetSystemTouchSupported(); });
            return isSystemTouchSupported;
        }
    }
}
