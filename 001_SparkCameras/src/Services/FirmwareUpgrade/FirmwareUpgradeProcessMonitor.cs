/*
 * Tracks firmware upgrade processes and allows at most one per device MAC address in a shared list
 * that is guarded by a reader-writer lock. StartMonitoring is the only way entries get in: it
 * looks up an existing process for the same MAC address, refuses the call if that process is still
 * running, and otherwise swaps the old one for the new one. Removed and added events are raised
 * only after the lock is released. Dispose disposes and clears every tracked process, then
 * disposes the lock, and every later call throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using log4net;

namespace Spark.Cameras.Services.FirmwareUpgrade
{
    /// <summary>
    /// All operations are thread safe.
    /// </summary>
    public class FirmwareUpgradeProcessMonitor : IFirmwareUpgradeProcessMonitor, IDisposable, IFirmwareUpgradeProcessMonitorInserter
    {
        #region Private data members

        /// <summary>
        /// Holds no more than one entry per DeviceMacAddress; a stopped process stays listed until
        /// a new one for the same address replaces it or the monitor is disposed.
        /// </summary>
        private List<IFirmwareUpgradeProcess> firmwareUpgradeProcesses;
        /// <summary>
        /// Guards firmwareUpgradeProcesses; the SupportsRecursion policy lets a thread that already
        /// holds the lock enter it again.
        /// </summary>
        private ReaderWriterLockSlim firmwareUpgradeProcessesLock;

        /// <summary>
        /// Set only by Dispose and checked through EnsureNotDisposed at the start of each public
        /// member.
        /// </summary>
        private bool disposed = false;

        #endregion

        #region Construction / destruction

        public FirmwareUpgradeProcessMonitor()
        {
            firmwareUpgradeProcesses = new List<IFirmwareUpgradeProcess>();
            firmwareUpgradeProcessesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        }

        #endregion

        #region IFirmwareUpgradeProcessMonitor implementation

        public IEnumerable<IFirmwareUpgradeProcess> FirmwareUpgradeProcesses
        {
            get
            {
                // After Dispose the list field is null, so this check throws
                // ObjectDisposedException before the field is read.
                EnsureNotDisposed();

                firmwareUpgradeProcessesLock.EnterReadLock();
                try
                {
                    return firmwareUpgradeProcesses.ToList();
                }
                finally
                {
                    firmwareUpgradeProcessesLock.ExitReadLock();
                }
            }
        }

        #endregion
        #region IFirmwareUpgradeProcessMonitorInserter implementation

        /// <summary>
        /// Example: if a stopped process A is listed for MAC X, calling this with process B for MAC
        /// X removes A, adds B, then raises Removed(A) followed by Added(B); if A is still running,
        /// it throws and nothing changes.
        /// </summary>
        public void StartMonitoring(IFirmwareUpgradeProcess firmwareUpgradeProcess) { 
            EnsureNotDisposed();

            if (firmwareUpgradeProcess == null)
                throw new ArgumentNullException("firmwareUpgradeProcess");

            bool wasAdded = false;
            bool wasRemoved = false;

            IFirmwareUpgradeProcess fwup;

            // Only one thread at a time can hold the upgradeable read lock, so the lookup and the
            // later replacement cannot interleave with another StartMonitoring, while plain
            // readers can still get in during the lookup.
            firmwareUpgradeProcessesLock.EnterUpgradeableReadLock();
            try
            {
                fwup = firmwareUpgradeProcesses.FirstOrDefault(p => p.DeviceMacAddress.Equals(firmwareUpgradeProcess.DeviceMacAddress));

                if (fwup != null)
                {
                    // Throwing here leaves the list unchanged, and the finally block still
                    // releases the upgradeable lock.
                    if (!fwup.IsStopped)
                        throw new InvalidOperationException(string.Format("A firmware upgrade"
                            + " process with id = {0} is already present.", firmwareUpgradeProcess.DeviceMacAddress));
                }

                // The upgradeable read lock is upgraded to the write lock, so readers are shut out
                // only for the actual remove and add.
                firmwareUpgradeProcessesLock.EnterWriteLock();
                try
                {
                    if (fwup != null)
                        wasRemoved = firmwareUpgradeProcesses.Remove(fwup);

                    firmwareUpgradeProcesses.Add(firmwareUpgradeProcess);
                    wasAdded = true;
                }
                finally
                {
                    firmwareUpgradeProcessesLock.ExitWriteLock();
                }
            }
            finally
            {
                firmwareUpgradeProcessesLock.ExitUpgradeableReadLock();
            }

            // Events are raised after every lock has been released, so handlers never run inside
            // the write section.
            if (wasRemoved && fwup != null)
            {
                this.FireOnFirmwareUpgradeProcessRemoved(new FirmwareUpgradeProcessMonitorEventArgs(fwup));
            }

            if (wasAdded)
            {
                this.FireOnFirmwareUpgradeProcessAdded(new FirmwareUpgradeProcessMonitorEventArgs(firmwareUpgradeProcess));
            }
        }

        #endregion

        #region Events

        public event FirmwareUpgradeProcessMonitorEventHandler OnFirmwareUpgradeProcessAdded;
        public event FirmwareUpgradeProcessMonitorEventHandler OnFirmwareUpgradeProcessRemoved;

        private void FireOnFirmwareUpgradeProcessAdded(FirmwareUpgradeProcessMonitorEventArgs e)
        {
            if (OnFirmwareUpgradeProcessAdded != null)
                OnFirmwareUpgradeProcessAdded(this, e);
        }

        private void FireOnFirmwareUpgradeProcessRemoved(FirmwareUpgradeProcessMonitorEventArgs e)
        {
            if (OnFirmwareUpgradeProcessRemoved != null)
                OnFirmwareUpgradeProcessRemoved(this, e);
        }


        #endregion

        #region Private helper methods

        private void EnsureNotDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(typeof(FirmwareUpgradeProcessMonitor).FullName);
            }
        }

        #endregion

        #region IDispose implementation

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// Runs only once because of the disposed check. With disposing false, the lock and the
        /// processes are not touched; only the references are dropped.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    firmwareUpgradeProcessesLock.EnterWriteLock();

                    try
                    {
                        // Each tracked process, stopped or not, is disposed under the write lock
                        // before the list is emptied.
                        firmwareUpgradeProcesses.ForEach(p => { p.Dispose(); });
                        firmwareUpgradeProcesses.Clear();
                    }
                    finally
                    {
                        firmwareUpgradeProcessesLock.ExitWriteLock();
                    }

                    // The lock is disposed only after the write lock is exited, because a held
                    // lock cannot be disposed.
                    firmwareUpgradeProcessesLock.Dispose();
                }

                firmwareUpgradeProcessesLock = null;
                firmwareUpgradeProcesses = null;

                disposed = true;
            }
        }

        #endregion
    }
}
