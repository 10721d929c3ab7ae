/*
 * Keeps a thread-safe registry of reboot processes, one per device MAC address, and raises events
 * when an entry is added or replaced. StartMonitoring looks for an entry with the same MAC under
 * an upgradeable read lock and upgrades to a write lock to swap it in. It raises Removed and Added
 * only after every lock is released. Dispose disposes every registered process and tears down the
 * lock, after which RebootProcesses and StartMonitoring throw ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Spark.Cameras.Services.Reboot
{
    public class RebootProcessMonitor : IRebootProcessMonitor, IRebootProcessMonitorInserter
    {
        /// <summary>
        /// Holds at most one entry per MAC address, because StartMonitoring, the only place entries
        /// are added, replaces a stopped entry for the same address instead of adding a second one.
        /// </summary>
        private List<IRebootProcess> rebootProcesses;
        /// <summary>
        /// Recursion is allowed, so a thread that already holds this lock can take it again.
        /// </summary>
        private ReaderWriterLockSlim rebootProcessesLock;
        private bool disposed;

        public RebootProcessMonitor()
        {
            this.rebootProcesses = new List<IRebootProcess>();
            this.rebootProcessesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        }

        /// <summary>
        /// Returns a list of monitored reboot processes.
        /// </summary>
        public IEnumerable<IRebootProcess> RebootProcesses
        {
            get
            {
                this.EnsureNotDisposed();
                this.rebootProcessesLock.EnterReadLock();

                try
                {
                    return this.rebootProcesses.ToList();
                }
                finally
                {
                    this.rebootProcessesLock.ExitReadLock();
                }
            }
        }

        /// <summary>
        /// Starts monitoring a reboot process.
        /// </summary>
        /// <param name="rebootProcess"></param>
        public void StartMonitoring(IRebootProcess rebootProcess)
        {
            this.EnsureNotDisposed();

            if (rebootProcess == null)
            {
                throw new ArgumentNullException("rebootProcess");
            }

            // Set inside the locks and acted on after them, so event handlers always run with no
            // lock held.
            bool isAdded = false, isRemoved = false;
            IRebootProcess oldRebootProcess = null;
            // Only one thread at a time can hold an upgradeable read lock, so two concurrent calls
            // for the same MAC cannot both pass the check below and both add an entry.
            this.rebootProcessesLock.EnterUpgradeableReadLock();
            
            try
            {
                oldRebootProcess = this.rebootProcesses.FirstOrDefault(p => p.DeviceMacAddress.Equals(rebootProcess.DeviceMacAddress));

                // A stopped process for the same MAC is replaced, while a live one is an error.
                // For example, if the existing entry's IsStopped is false, the call throws and the
                // list is left unchanged.
                if (oldRebootProcess != null && !oldRebootProcess.IsStopped)
                {
                    throw new InvalidOperationException(string.Format("A reboot process with id = {0} is already present.", rebootProcess.DeviceMacAddress));
                }

                this.rebootProcessesLock.EnterWriteLock();
                try
                {
                    if (oldRebootProcess != null)
                    {
                        isRemoved = this.rebootProcesses.Remove(oldRebootProcess);
                    }
                    this.rebootProcesses.Add(rebootProcess);
                    isAdded = true;
                }
                finally
                {
                    this.rebootProcessesLock.ExitWriteLock();
                }
            }
            finally
            {
                this.rebootProcessesLock.ExitUpgradeableReadLock();
            }

            // Removed is raised before Added, so listeners see the old process leave before its
            // replacement arrives.
            if (isRemoved && oldRebootProcess != null)
            {
                this.FireOnRebootProcessRemoved(new RebootProcessMonitorEventArgs(oldRebootProcess));
            }
            if (isAdded)
            {
                this.FireOnRebootProcessAdded(new RebootProcessMonitorEventArgs(rebootProcess));
            }
        }

        public event RebootProcessMonitorEventHandler OnRebootProcessAdded;
        public event RebootProcessMonitorEventHandler OnRebootProcessRemoved;

        private void FireOnRebootProcessAdded(RebootProcessMonitorEventArgs e)
        {
            if (this.OnRebootProcessAdded != null)
            {
                this.OnRebootProcessAdded(this, e);
            }
        }
        private void FireOnRebootProcessRemoved(RebootProcessMonitorEventArgs e)
        {
            if (this.OnRebootProcessRemoved != null)
            {
                this.OnRebootProcessRemoved(this, e);
            }
        }

        private void EnsureNotDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(typeof(RebootProcessMonitor).FullName);
            }
        }

        // IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Each process is disposed while the write lock is held, so no other caller
                    // can read or add entries during teardown.
                    this.rebootProcessesLock.EnterWriteLock();
                    try
                    {
                        this.rebootProcesses.ForEach(p => { p.Dispose(); });
                        this.rebootProcesses.Clear();
                    }
                    finally
                    {
                        this.rebootProcessesLock.ExitWriteLock();
                    }
                    this.rebootProcessesLock.Dispose();
                }
                // From here the disposed flag makes any further Dispose call do nothing, and the
                // public members check that flag before they touch the nulled fields.
                this.rebootProcessesLock = null;
                this.rebootProcesses = null;
                this.disposed = true;
            }
        }
    }
}
