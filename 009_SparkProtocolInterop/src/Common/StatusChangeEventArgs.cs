/*
 * Event data that pairs an owner Guid with a status string, both set by the constructor.
 */
using System;

namespace Spark.Protocol.Interop.Common
{
    public class StatusChangeEventArgs : EventArgs
    {
        public Guid Owner;
        public string Status;

        public StatusChangeEventArgs(Guid owner, string status)
        {
            Owner = owner;
            Status = status;
        }
    }
}
