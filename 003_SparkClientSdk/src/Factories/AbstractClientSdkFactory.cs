/*
 * Keeps a shared list of client SDK sessions and hands them out under a reader/writer lock. Create
 * returns the earliest client or builds one, and Create(Guid) reuses a client by uid or builds
 * one. CreateExportClient always builds a new export client, and All returns a snapshot of the
 * list. Building is delegated to abstract core methods that run while this class holds the write
 * lock and are expected to add the new client to clients, which is what later calls reuse.
 * Disposal asks the derived class to release everything and then disposes the lock; after that
 * every public method throws ObjectDisposedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Threading;

namespace Spark.Client.Sdk.Factories
{
    public abstract class AbstractClientSdkFactory : IClientSdkFactory, IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool) and checked at the start of each public method, before the
        /// fields it nulls are touched.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Every client built so far, in the order it was added. It is read and changed only under
        /// clientsLock and is set to null on disposal.
        /// </summary>
        protected List<IClientSdk> clients;
        /// <summary>
        /// Recursion support lets a thread that already holds this lock acquire it again instead of
        /// getting a LockRecursionException.
        /// </summary>
        protected ReaderWriterLockSlim clientsLock;

        /// <summary>
        /// Called with the write lock held when Create or Create(Guid) finds nothing to reuse; its
        /// result goes straight back to the caller.
        /// </summary>
        protected abstract IClientSdk CreateCore();
        protected abstract IClientSdk CreateProtocolCore();
        /// <summary>
        /// Called with the write lock held; each call is expected to build a new export client.
        /// </summary>
        protected abstract IClientSdk CreateExportCore();
        /// <summary>
        /// Called from Dispose(bool) without the lock held; any exception it throws is swallowed
        /// there.
        /// </summary>
        protected abstract void ReleaseCore();

        protected AbstractClientSdkFactory()
        {
            clients = new List<IClientSdk>();
            clientsLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            disposed = false;
        }

        public virtual IClientSdk Create()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(string.Format("{0}", typeof(AbstractClientSdkFactory).Name));
            }

            //Assume that first client is the most important ...
            // -open accedence to lock first
            // -and if there are no clients, yet, force first creation ...
            clientsLock.EnterUpgradeableReadLock();
            // The client returned below is clients.First(), whichever was added earliest. That can
            // be one added by CreateExportClient.
            try
            {
                // Only one thread at a time can hold the upgradeable lock. When two callers race
                // on an empty list, the second waits and then finds the client the first one added
                // instead of building another.
                if (clients.Count == 0)
                {
                    //... so lock it while opening and waiting result!
                    clientsLock.EnterWriteLock();
                    try
                    {
                        // The write lock waits for readers in All to leave and keeps them out
                        // while the client is built and added.
                        return (CreateCore());
                    }
                    finally
                    {
                        clientsLock.ExitWriteLock();
                    }
                }

                //Otherwise, return first available client and exit from lock ...
                return (clients.First());
            }
            finally
            {
                clientsLock.ExitUpgradeableReadLock();
            }
        }

        public virtual IClientSdk Create(Guid clientUid)
        {
            if (disposed)
            {
                throw new ObjectDisposedException(string.Format("{0}", typeof(AbstractClientSdkFactory).Name));
            }

            // An empty uid is refused before any lock is taken.
            if (clientUid == Guid.Empty)
            {
                throw new ArgumentException("Client uid cannot be Guid.Empty.", "clientUid");
            }

            //Actually no client created or client required not already exist ...
            // -open accedence to lock first before checking for existing client ...
            clientsLock.EnterUpgradeableReadLock();
            // The lookup runs under the upgradeable lock, so readers in All continue while it
            // scans; only the build below shuts them out.
            try
            {
                //Find client with such uid ...
                IClientSdk client = clients.FirstOrDefault(c => c.ClientUid == clientUid);

                //And return it if found ...
                if (client != null)
                {
                    return (client);
                }

                //Otherwise, there are no clients at all or there is no client with such uid ...
                // -so lock it while opening and waiting result!
                clientsLock.EnterWriteLock();
                try
                {
                    // CreateCore receives no uid, so the returned client carries whatever
                    // ClientUid it was created with. A later call with the same argument reuses it
                    // only if those uids are equal.
                    return (CreateCore());
                }
                finally
                {
                    clientsLock.ExitWriteLock();
                }
            }
            finally
            {
                clientsLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Never reuses a client: each call builds and returns a new export client, which the
        /// derived core adds to the shared list.
        /// </summary>
        public virtual IClientSdk CreateExportClient()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(string.Format("{0}", typeof(AbstractClientSdkFactory).Name));
            }

            // Goes straight to the write lock, since no lookup is done first.
            clientsLock.EnterWriteLock();
            try
            {
                return (CreateExportCore());
            }
            finally
            {
                clientsLock.ExitWriteLock();
            }
        }

        public virtual IEnumerable<IClientSdk> All()
        {
            if (disposed)
            {
                throw new ObjectDisposedException(string.Format("{0}", typeof(AbstractClientSdkFactory).Name));
            }

            clientsLock.EnterReadLock();
            // ToArray copies under the read lock. Callers can then enumerate the result after the
            // lock is released and never see later additions or the clearing done on release.
            try
            {
                //Return anything in a copy ...
                return (clients.ToArray());
            }
            finally
            {
                clientsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// The body runs only once. With disposing true it asks the derived class to release all
        /// clients and ignores any failure, so the lock is still disposed. The fields are then
        /// nulled, which is why every public method checks disposed first.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    //Closing first all clients previous core bridge layer closure ...
                    //  works nice because whatever Release exception is ignored ...
                    try
                    {
                        ReleaseCore();
                    }
                    catch (Exception)
                    {
                    }

                    clientsLock.Dispose();
                }

                //Release unmanaged resources ...
                clients = null;
                clientsLock = null;

                disposed = true;
            }
        }

        /// <summary>
        /// Always takes the managed path; this class defines no finalizer.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
    }
}
