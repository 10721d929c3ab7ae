/*
 * Keeps one network-parameter change process per device MAC address. A new process replaces an
 * earlier one for the same device only once that earlier one reports IsStopped. StartMonitoring
 * does the lookup under an upgradeable read lock and upgrades to a write lock for the swap. It
 * raises the Removed and then the Added event only after every lock has been released. Dispose
 * disposes every held process and clears the list, after which every public member throws
 * ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Spark.Cameras.Services.NetworkParametersChangeMonitor
{
    public class NetworkParametersChangeProcessMonitor : INetworkParametersChangeProcessMonitor, IDisposable, INetworkParametersChangeProcessMonitorInserter
    {
        /// <summary>
        /// Holds at most one entry per DeviceMacAddress, because StartMonitoring removes any
        /// matching stopped entry before adding. The lock below guards it, and Dispose sets it to
        /// null.
        /// </summary>
        private List<INetworkParametersChangeProcess> networkParametersChangeProcesses;
        private ReaderWriterLockSlim networkParametersChangeProcessesLock;
        private bool disposed;

        public NetworkParametersChangeProcessMonitor()
        {
            this.networkParametersChangeProcesses = new List<INetworkParametersChangeProcess>();
            // Recursion is allowed, so a thread that already holds this lock can enter it again
            // without a LockRecursionException.
            this.networkParametersChangeProcessesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        }

        public IEnumerable<INetworkParametersChangeProcess> NetworkParametersChangeProcesses
        {
            get
            {
                this.EnsureNotDisposed();

                this.networkParametersChangeProcessesLock.EnterReadLock();
                try
                {
                    return this.networkParametersChangeProcesses.ToList();
                }
                finally
                {
                    this.networkParametersChangeProcessesLock.ExitReadLock();
                }
            }
        }

        public void StartMonitoring(INetworkParametersChangeProcess networkParametersChangeProcess)
        {
            this.EnsureNotDisposed();

            if (networkParametersChangeProcess == null)
            {
                throw new ArgumentNullException("networkParametersChangeProcess");
            }

            var processAdded = false;
            var processRemoved = false;
            INetworkParametersChangeProcess removedProcess = null;

            // An upgradeable read lock lets other readers continue during the search while
            // reserving for this thread the right to move to the write lock for the replacement.
            this.networkParametersChangeProcessesLock.EnterUpgradeableReadLock();
            try
            {
                // Devices are matched by MAC address with Equals, so a process for the same camera
                // is found even if it is a different object.
                removedProcess = this.networkParametersChangeProcesses.FirstOrDefault(p => p.DeviceMacAddress.Equals(networkParametersChangeProcess.DeviceMacAddress));
                // Only a process that is still running blocks the new one. For example, a stopped
                // process for the same MAC is removed below and replaced rather than rejected.
                if (removedProcess != null && !removedProcess.IsStopped)
                {
                    throw new InvalidOperationException(
                        string.Format(
                            "A network parameters change process with id = {0} is already present.",
                            networkParametersChangeProcess.DeviceMacAddress));
                }

                // The write lock is taken only after the duplicate check passes, so a rejected
                // call never blocks readers.
                this.networkParametersChangeProcessesLock.EnterWriteLock();
                try
                {
                    if (removedProcess != null)
                    {
                        processRemoved = this.networkParametersChangeProcesses.Remove(removedProcess);
                    }

                    this.networkParametersChangeProcesses.Add(networkParametersChangeProcess);

                    processAdded = true;
                }
                finally
                {
                    this.networkParametersChangeProcessesLock.ExitWriteLock();
                }
            }
            finally
            {
                this.networkParametersChangeProcessesLock.ExitUpgradeableReadLock();
            }

            // Events are raised outside the locks, so handlers can read
            // NetworkParametersChangeProcesses or call StartMonitoring again without waiting on
            // this call. For a replacement, Removed always comes before Added.
            if (processRemoved && removedProcess != null)
            {
                this.FireOnNetworkParametersChangeProcessRemoved(new NetworkParametersChangeProcessMonitorEventArgs(removedProcess));
            }

            if (processAdded)
            {
                this.FireOnNetworkParametersChangeProcessAdded(new NetworkParametersChangeProcessMonitorEventArgs(networkParametersChangeProcess));
            }
        }

        public event NetworkParametersChangeProcessMonitorEventHandler OnNetworkParametersChangeProcessAdded;
        
        public event NetworkParametersChangeProcessMonitorEventHandler OnNetworkParametersChangeProcessRemoved;

        /// <summary>
        /// Raises the event synchronously on the caller's thread. With no subscribers it does
        /// nothing.
        /// </summary>
        private void FireOnNetworkParametersChangeProcessAdded(NetworkParametersChangeProcessMonitorEventArgs e)
        {
            var handler = this.OnNetworkParametersChangeProcessAdded;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void FireOnNetworkParametersChangeProcessRemoved(NetworkParametersChangeProcessMonitorEventArgs e)
        {
            var handler = this.OnNetworkParametersChangeProcessRemoved;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        private void EnsureNotDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(NetworkParametersChangeProcessMonitor).FullName);
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The disposed flag makes repeated calls do nothing. With disposing true, each held
        /// process is disposed under the write lock before the list is cleared and the lock itself
        /// is disposed.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.networkParametersChangeProcessesLock.EnterWriteLock();
                    try
                    {
                        this.networkParametersChangeProcesses.ForEach(p =>
                        {
                            p.Dispose();
                        });
                        this.networkParametersChangeProcesses.Clear();
                    }
                    finally
                    {
                        this.networkParametersChangeProcessesLock.ExitWriteLock();
                    }

                    this.networkParametersChangeProcessesLock.Dispose();
                }

                this.networkParametersChangeProcessesLock = null;
                this.networkParametersChangeProcesses = null;
                this.disposed = true;
            }
        }
    }
}
