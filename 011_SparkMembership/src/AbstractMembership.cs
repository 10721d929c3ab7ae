/*
 * Serves as the base for membership implementations. It creates one SDK client from the factory
 * and caches the current user session behind a reader-writer lock. Reads take the read lock and
 * writes take the write lock. IsCurrentUserSessionNull fills an empty cache from the SDK before
 * reporting whether a session exists. Subclasses supply Login and Logout.
 */
using System.Threading;
using Spark.Client.Sdk;

namespace Spark.Membership
{
    public abstract class AbstractMembership : IMembership
    {
        protected readonly IClientSdk clientSdk;
        protected IUserSession currentUserSession;
        protected ReaderWriterLockSlim currentUserSessionLock;

        protected AbstractMembership(IClientSdkFactory clientSdkFactory)
        {
            clientSdk = clientSdkFactory.Create();
            currentUserSession = null;
            // Supporting recursion lets a thread that already holds this lock take it again, for
            // example when an override calls another locked member.
            currentUserSessionLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
        }

        public abstract IUserSession Login(string host, ushort port, string userName, string password, string certificateFilename, LoginType loginType);

        public abstract void Logout();

        public virtual IUserSession GetCurrentUserSession()
        {
            currentUserSessionLock.EnterReadLock();
            try
            {
                return currentUserSession;
            }
            finally
            {
                currentUserSessionLock.ExitReadLock();
            }
        }

        protected virtual bool IsCurrentUserSessionNull()
        {
            currentUserSessionLock.EnterUpgradeableReadLock();
            try
            {
                if (currentUserSession == null)
                {
                    // Taking the write lock from the upgradeable lock is allowed, and only one
                    // thread may hold the upgradeable lock at a time, so two callers cannot fetch
                    // from the SDK at once.
                    SetCurrentUserSession(clientSdk.GetCurrentUserSession());
                }
                return currentUserSession == null;
            }
            finally
            {
                currentUserSessionLock.ExitUpgradeableReadLock();
            }
        }

        protected virtual void SetCurrentUserSession(IUserSession userSession)
        {
            currentUserSessionLock.EnterWriteLock();
            try
            {
                currentUserSession = userSession;
            }
            finally
            {
                currentUserSessionLock.ExitWriteLock();
            }
        }
    }
}
