/*
 * Event data that carries the Spark client SDK connection status from before and after a
 * transition, so handlers can react to it.
 */
using System;
using Spark.Client.Sdk;

namespace Spark.UserControls.Services
{
    public class ConnectionStatusChangedArgs : EventArgs
    {
        public ConnectionStatusChangedArgs(ConnectionStatus oldStatus, ConnectionStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        /// <summary>
        /// The status before the change, to compare with NewStatus.
        /// </summary>
        public ConnectionStatus OldStatus { get; private set; }

        public ConnectionStatus NewStatus { get; private set; }
    }
}
