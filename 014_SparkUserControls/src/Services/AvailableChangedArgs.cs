/*
 * Event data that reports an availability flag's value before and after it changed.
 */
using System;

namespace Spark.UserControls.Services
{
    public class AvailableChangedArgs : EventArgs
    {
        public AvailableChangedArgs(bool oldAvailable, bool newAvailable)
        {
            OldAvailable = oldAvailable;
            NewAvailable = newAvailable;
        }

        /// <summary>
        /// Set only by the constructor; the private setter keeps the value fixed for handlers.
        /// </summary>
        public bool OldAvailable { get; private set; }

        public bool NewAvailable { get; private set; }
    }
}
