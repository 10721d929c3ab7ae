/*
 * Keeps a lock-protected list of WPF dispatcher operations that a subclass registers, so they can
 * be counted or aborted in bulk and forgotten once they finish. A subclass passes each operation
 * it queues to AddDispatcherOperation, which stores it and hooks its Completed and Aborted events.
 * Those handlers remove the operation and raise the matching counter. AbortPendingOperations
 * aborts every stored operation still in Pending status and counts failed aborts. The two Reset
 * methods detach the handlers, optionally abort, then empty the list and zero the counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace Spark.Utils
{
	public abstract class AbstractManagedDispatcher
	{
		/// <summary>
		/// Holds every operation registered through AddDispatcherOperation that has not yet raised
		/// Completed or Aborted and has not been cleared by a reset. Entries may be in a status
		/// other than Pending, which is why the abort methods filter on Status.
		/// </summary>
		protected readonly List<DispatcherOperation> pendingOperations;
		protected readonly ReaderWriterLockSlim pendingOperationsObjectLock;

		public AbstractManagedDispatcher()
		{
			this.pendingOperations = new List<DispatcherOperation>();
			// Recursion lets code running under a held lock take it again on the same thread. For
			// example, if an abort raises Aborted synchronously, DispatcherOperationAborted calls
			// RemoveDispatcherOperation, which enters the write lock a second time.
			this.pendingOperationsObjectLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
			this.CompletedOperationsCount = 0;
			this.AbortedOperationsCount = 0;
			this.AbortOperationsFailedCount = 0;
		}

		/// <summary>
		/// Indicates how much dispatcher operation are in pending status.
		/// </summary>
		public int PendingOperationsCount { get { return this.GetPendingOperationsCount(); } }

		/// <summary>
		/// Indicates how much dispatcher operation has been completed.
		/// </summary>
		public uint CompletedOperationsCount { get; private set; }

		/// <summary>
		/// Indicates how much dispatcher operation has been aborted.
		/// </summary>
		public uint AbortedOperationsCount { get; private set; }

		/// <summary>
		/// Indicates how much dispatcher operation has been failed during abortion.
		/// </summary>
		public uint AbortOperationsFailedCount { get; private set; }

		/// <summary>
		/// Gets how much dispatcher operation are in pending status.
		/// </summary>
		/// <returns>Count of dispatcher operation which are in pending status</returns>
		public int GetPendingOperationsCount()
		{
			this.pendingOperationsObjectLock.EnterReadLock();
			try
			{
				return this.pendingOperations.Count;
			}
			finally
			{
				this.pendingOperationsObjectLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Gets how much dispatcher operation are in pending status with the given priority.
		/// </summary>
		/// <param name="priority">The <see cref="DispatcherPriority"/> priority to query by.</param>
		/// <returns>Count of dispatcher operation which are in pending status with the given priority</returns>
		public int GetPendingOperationsCount(DispatcherPriority priority)
		{
			this.pendingOperationsObjectLock.EnterReadLock();
			try
			{
				// Counts every stored entry with that priority, whatever its Status; the matching
				// abort overload also requires Pending.
				return this.pendingOperations.Count(po => po.Priority == priority);
			}
			finally
			{
				this.pendingOperationsObjectLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Aborts any dispatcher operation pending state.
		/// </summary>
		/// <remarks>
		/// Pending dispatcher operation are aborted but they are not deteched from his completed event.
		/// Failed abort operation could be retrieved using the AbortOperationsFailedCount property.
		/// </remarks>
		public void AbortPendingOperations()
		{
			this.pendingOperationsObjectLock.EnterWriteLock();
			try
			{
				// Runs under the write lock, so no operation is added or removed while the
				// filtered set is taken. Exceptions from the abort loop are discarded, and the
				// finally still releases the lock.
				AbortDispatcherOperation(pendingOperations.Where(po => po.Status == DispatcherOperationStatus.Pending));
			}
			catch (Exception)
			{
			}
			finally
			{
				this.pendingOperationsObjectLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Aborts any dispatcher operation pending state with the given priority.
		/// </summary>
		/// <param name="priority">The <see cref="DispatcherPriority"/> priority to query by.</param>
		/// <remarks>
		/// Pending dispatcher operation are aborted but they are not deteched from his completed event.
		/// Failed abort operation could be retrieved using the AbortOperationsFailedCount property.
		/// </remarks>
		public void AbortPendingOperations(DispatcherPriority priority)
		{
			this.pendingOperationsObjectLock.EnterWriteLock();
			try
			{
				AbortDispatcherOperation(pendingOperations.Where(po => (po.Priority == priority) && (po.Status == DispatcherOperationStatus.Pending)));
			}
			catch (Exception)
			{
			}
			finally
			{
				this.pendingOperationsObjectLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Resets internal counters and structures without abort any pending operation.
		/// </summary>
		public void ResetWithoutAbortPendingOperation()
		{
			// Handlers are detached while the list still holds the operations. After Clear they
			// could no longer be reached, and a later completion would still call back into this
			// instance and raise a counter that has just been zeroed.
			this.DetachEventHandlersFromDispatcherOperations();
			this.pendingOperationsObjectLock.EnterWriteLock();
			try
			{
				this.pendingOperations.Clear();
			}
			catch (Exception)
			{
			}
			finally
			{
				this.pendingOperationsObjectLock.ExitWriteLock();
			}
			this.ResetDispatcherOperationCounters();
		}

		/// <summary>
		/// Aborts any pending operation and resets internal counters and structures.
		/// </summary>
		public void ResetAndAbortPendingOperation()
		{
			// Detaching before aborting means the aborts below never reach
			// DispatcherOperationAborted, so AbortedOperationsCount does not rise for them.
			// AbortOperationsFailedCount may rise here but is zeroed by the reset at the end.
			this.DetachEventHandlersFromDispatcherOperations();
			this.AbortPendingOperations();
			this.pendingOperationsObjectLock.EnterWriteLock();
			try
			{
				this.pendingOperations.Clear();
			}
			catch (Exception)
			{
			}
			finally
			{
				this.pendingOperationsObjectLock.ExitWriteLock();
			}
			this.ResetDispatcherOperationCounters();
		}

		/// <summary>
		/// Add a new <see cref="DispatcherOperation"/> to the managed collection of <see cref="DispatcherOperation"/>.
		/// </summary>
		/// <param name="operation">A <see cref="DispatcherOperation"/> to bee managed ( CANNOT BE NULL )</param>
		/// <returns>The managed <see cref="DispatcherOperation"/></returns>
		protected DispatcherOperation AddDispatcherOperation(DispatcherOperation operation)
		{
			// A null operation is neither stored nor hooked and is returned as null.
			if (operation != null)
			{
				this.pendingOperationsObjectLock.EnterWriteLock();
				try
				{
					// Registering the same operation twice stores two entries and two handler pairs.
					// On completion each handler call removes one entry, so both go, but
					// CompletedOperationsCount rises by two.
					operation.Completed += this.DispatcherOperationCompleted;
					operation.Aborted += this.DispatcherOperationAborted;
					// An operation that already finished before its handlers were hooked is not stored.
					if (operation.Status == DispatcherOperationStatus.Pending || operation.Status == DispatcherOperationStatus.Executing)
					{
						this.pendingOperations.Add(operation);
					}
				}
				catch (Exception)
				{
				}
				finally
				{
					this.pendingOperationsObjectLock.ExitWriteLock();
				}
			}
			return operation;
		}

		/// <summary>
		/// Remove a <see cref="DispatcherOperation"/> from the managed <see cref="DispatcherOperation"/> collection.
		/// </summary>
		/// <param name="operation">The <see cref="DispatcherOperation"/> to be removed</param>
		protected void RemoveDispatcherOperation(DispatcherOperation operation)
		{
			if (operation == null)
			{
				return;
			}
			this.pendingOperationsObjectLock.EnterWriteLock();
			try
			{
				this.pendingOperations.Remove(operation);
			}
			catch (Exception)
			{
			}
			finally
			{
				this.pendingOperationsObjectLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Try to abort every <see cref="DispatcherOperation"/> with a failed result operation counter augmentation if an abort operation has a negative result.
		/// </summary>
		/// <param name="toAbort">Collection of <see cref="DispatcherOperation"/> to be aborted</param>
		protected void AbortDispatcherOperation(IEnumerable<DispatcherOperation> toAbort)
		{
			// ToList materialises the lazy Where query before any abort runs, so removals made by
			// Aborted handlers during the loop cannot disturb enumeration of pendingOperations.
			// Each Abort that returns false adds one to AbortOperationsFailedCount.
			toAbort.ToList().ForEach(kvp =>
										{
											if (!kvp.Abort())
											{
												this.AbortOperationsFailedCount++;
											}
										});
		}

		/// <summary>
		/// Catch the <see cref="DispatcherOperation"/> completed event for remove it from pending <see cref="DispatcherOperation"/> management.
		/// </summary>
		/// <param name="sender">Sender of the event</param>
		/// <param name="e">The event arguments of the event</param>
		private void DispatcherOperationCompleted(object sender, EventArgs e)
		{
			// sender is cast with as, so a sender that is not an operation becomes null and the
			// removal ignores it, but the counter still rises.
			this.RemoveDispatcherOperation(sender as DispatcherOperation);
			this.CompletedOperationsCount++;
		}

		/// <summary>
		/// Catch the <see cref="DispatcherOperation"/> aborted event for remove it from pending <see cref="DispatcherOperation"/> management.
		/// </summary>
		/// <param name="sender">Sender of the event</param>
		/// <param name="e">The event arguments of the event</param>
		private void DispatcherOperationAborted(object sender, EventArgs e)
		{
			this.RemoveDispatcherOperation(sender as DispatcherOperation);
			this.AbortedOperationsCount++;
		}

		/// <summary>
		/// Deaatach <see cref="DispatcherOperation"/> 's events from every pending <see cref="DispatcherOperation"/>.
		/// </summary>
		protected void DetachEventHandlersFromDispatcherOperations()
		{
			this.pendingOperationsObjectLock.EnterWriteLock();
			try
			{
				// Only operations still in the list are unhooked. One removed earlier by a
				// subclass call to RemoveDispatcherOperation keeps its handlers.
				this.pendingOperations.ForEach(po =>
												{
													po.Completed -= this.DispatcherOperationCompleted;
													po.Aborted -= this.DispatcherOperationAborted;
												});
			}
			catch (Exception)
			{
			}
			finally
			{
				this.pendingOperationsObjectLock.ExitWriteLock();
			}
		}

		/// <summary>
		/// Reset pending <see cref="DispatcherOperation"/> counters to zero.
		/// </summary>
		protected void ResetDispatcherOperationCounters()
		{
			this.CompletedOperationsCount = 0;
			this.AbortedOperationsCount = 0;
			this.AbortOperationsFailedCount = 0;
		}
	}
}
