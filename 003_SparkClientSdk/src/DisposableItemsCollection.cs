using System;
using System.Linq;
using System.Threading;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Helper class that provides handling for a set of <see cref="IDisposable"/>
    /// </summary>
    internal class DisposableItemsCollection : IDisposable
    {
        private List<IDisposable> items;
        private ReaderWriterLockSlim itemsLock;
        private bool disposed;

        /// <summary>
        /// Constructor
        /// </summary>        
        public DisposableItemsCollection()
        {
            items = new List<IDisposable>();
            itemsLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            disposed = false;
        }

        /// <summary>
        /// Add an unique <see cref="IDisposable"/> to the collection. No modification will be performed if item is already present.
        /// </summary>
        /// <param name="item">The <see cref="IDisposable"/> to add.</param>
        /// <returns>False if item is null or already present, True otherwise</returns>
        public bool Add(IDisposable item)
        {
            if (item == null)
            {
                return false;
            }

            itemsLock.EnterUpgradeableReadLock();
            try
            {
                // Check if item is already in the collection.
                if (items.Contains(item))
                {
                    return false;
                }

                itemsLock.EnterWriteLock();
                try
                {                    
                    items.Add(item);
                    return true;
                }
                finally
                {
                    itemsLock.ExitWriteLock();
                }
            }
            finally
            {
                itemsLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Remove an <see cref="IDisposable"/> from the collection and dispose it.
        /// </summary>
        /// <param name="item">The <see cref="IDisposable"/> to remove</param>
        /// <returns>False if item is null or if item is not present in the collection, True otherwise</returns>
        public bool Remove(IDisposable item)
        {
            if (item == null)
            {
                return false;
            }

            itemsLock.EnterUpgradeableReadLock();
            try
            {
                //Check if the item is in the set
                if (!items.Contains(item))
                {
                    return false;
                }

                itemsLock.EnterWriteLock();
                try
                {
                    if (!items.Remove(item))
                    {
                        return false;
                    }

                    item.Dispose();
                    return true;
                }
                finally
                {
                    itemsLock.ExitWriteLock();
                }
            }
            finally
            {
                itemsLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Release the current collection, disposing all <see cref="IDisposable"/> inside it.
        /// </summary>
        private void ReleaseCore()
        {
            itemsLock.EnterWriteLock();
            try
            {
                // Dispose all disposables.
                items.ForEach(p => p.Dispose());
                items.Clear();
            }
            finally
            {
                itemsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        /// <param name="disposing">True to dispose managed objects</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Stop all disposables.
                    ReleaseCore();

                    itemsLock.Dispose();
                }

                items = null;
                itemsLock = null;
                disposed = true;
            }
        }

        /// <summary>
        /// Releases all resources used by this <see cref="DisposableItemsCollection"/>
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
