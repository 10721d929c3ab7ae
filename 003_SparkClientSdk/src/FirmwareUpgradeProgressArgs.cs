/*
 * Event data carrying one progress number for firmware upgrade progress notifications.
 */
using System;

namespace Spark.Client.Sdk
{
    public class FirmwareUpgradeProgressArgs : EventArgs
    {
        public FirmwareUpgradeProgressArgs(int progress)
        {
            Progress = progress;
        }

        public int Progress { get; private set; }
    }
}
