/*
 * Tracks, for one resource, the alarm ids that were signalled as active and not yet acknowledged,
 * plus the time of the latest newly signalled alarm. SignalActiveAlarm adds an id and
 * SignalAcknowledgedAlarm removes one. Both take one ReaderWriterLockSlim, which the public read
 * properties also take, so reads and writes from several threads are serialised. Equality and
 * hashing compare the resource id, the latest signal time, the id list in order and its count.
 */
using System;
using System.Linq;
using Spark.Utils;

namespace Spark.Client.Sdk.Alarms
{
    /// <summary>
    /// An object of this type holds the resource Id + the alarms that
    /// are currently on going for it
    /// </summary>
    public class ResourceWithOnGoingAlarms
    {
        /// <summary>
        /// Guards both onGoingAlarmsIds and latestAlarmSignalTime, and every read or write of them
        /// in this class goes through it.
        /// </summary>
        private System.Threading.ReaderWriterLockSlim lockerOnGoingAlarms;
        /// <summary>
        /// Holds each active alarm id at most once, in the order first signalled, because
        /// SignalActiveAlarm skips ids that are already present.
        /// </summary>
        private System.Collections.Generic.IList<System.Guid> onGoingAlarmsIds;
        private System.DateTime latestAlarmSignalTime; 

        /// <summary>
        /// Creates an object of this type.
        /// </summary>
        public ResourceWithOnGoingAlarms(System.Guid resourceId)
        {
            this.ResourceId = resourceId;
            this.lockerOnGoingAlarms = new System.Threading.ReaderWriterLockSlim();
            this.onGoingAlarmsIds = new System.Collections.Generic.List<System.Guid>();
            // MinValue means no alarm has been signalled yet, and LatestAlarmSignalTime returns it
            // until the first new id arrives.
            this.latestAlarmSignalTime = DateTime.MinValue;    
        }

        internal void SignalActiveAlarm(Guid alarmGuid, DateTime alarmSignaledTime)
        {
            // An upgradeable read lock lets the duplicate check run and then upgrade to a write
            // lock without another writer changing the list in between. Only one thread holds this
            // lock mode at a time.
            lockerOnGoingAlarms.EnterUpgradeableReadLock();
            try
            {
                // A repeat signal for an id that is already ongoing changes neither the list nor
                // the time. For example, signalling id A at 10:00 and again at 10:05 keeps 10:00.
                if (this.onGoingAlarmsIds.Contains(alarmGuid))
                    return;

                lockerOnGoingAlarms.EnterWriteLock();
                try
                {
                    this.onGoingAlarmsIds.Add(alarmGuid);
                    // The time is set only when a new id is added, and it takes the given value as
                    // is, with no comparison to the stored time.
                    this.latestAlarmSignalTime = alarmSignaledTime;
                }
                catch (System.Exception)
                {
                }
                finally
                {
                    // The write lock is released here, before the upgradeable lock is released in
                    // the outer finally, the nesting order ReaderWriterLockSlim requires.
                    lockerOnGoingAlarms.ExitWriteLock();
                }
            }
            catch (System.Exception)
            {                
            }
            finally
            {
                lockerOnGoingAlarms.ExitUpgradeableReadLock();
            }
        }

        internal void SignalAcknowledgedAlarm(Guid alarmGuid)
        {
            lockerOnGoingAlarms.EnterWriteLock();
            try
            {
                // Remove changes nothing when the id is not ongoing. Acknowledging leaves
                // latestAlarmSignalTime as it was, even when the count drops to zero.
                this.onGoingAlarmsIds.Remove(alarmGuid);                
            }
            catch (System.Exception)
            {
            }
            finally
            {
                lockerOnGoingAlarms.ExitWriteLock();
            }
        }

        /// <summary>
        /// Gets the resource Id
        /// </summary>
        public System.Guid ResourceId { get; private set; }

        /// <summary>
        /// Gets the time of the most latest signaled alarm
        /// </summary>
        public DateTime LatestAlarmSignalTime
        {
            get
            {
                lockerOnGoingAlarms.EnterReadLock();
                try
                {
                    return this.latestAlarmSignalTime;
                }
                catch (System.Exception)
                {
                    return DateTime.MinValue;
                }
                finally
                {
                    lockerOnGoingAlarms.ExitReadLock();
                }
            }
        }


        /// <summary>
        /// Gets the number of currently on going alarms
        /// </summary>
        public int TotalOnGoingAlarmsCount 
        {
            get
            {
                lockerOnGoingAlarms.EnterReadLock();
                try
                {
                    return this.onGoingAlarmsIds.Count;
                }
                catch (System.Exception)
                {
                    return 0;
                }
                finally
                {
                    lockerOnGoingAlarms.ExitReadLock();
                }
            }
        }

        private System.Guid[] SnapshotOnGoingAlarmsIds()
        {
            lockerOnGoingAlarms.EnterReadLock();
            try
            {
                return this.onGoingAlarmsIds.ToArray();
            }
            finally
            {
                lockerOnGoingAlarms.ExitReadLock();
            }
        }

        #region Equals & Hash code implementation

        /// <summary>
        /// Reference and null checks come first, so two nulls compare equal and a single null
        /// compares unequal without any field being read.
        /// </summary>
        public static bool operator ==(ResourceWithOnGoingAlarms a, ResourceWithOnGoingAlarms b)
        {
            // If both are null, or both are same instance, return true.
            if (System.Object.ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return (a.ResourceId == b.ResourceId)
                && (a.LatestAlarmSignalTime == b.LatestAlarmSignalTime)
                && (a.SnapshotOnGoingAlarmsIds().SequenceEqual(b.SnapshotOnGoingAlarmsIds()))
                && (a.TotalOnGoingAlarmsCount == b.TotalOnGoingAlarmsCount);
        }

        public static bool operator !=(ResourceWithOnGoingAlarms a, ResourceWithOnGoingAlarms b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (Object.ReferenceEquals(null, obj)) { return false; }
            if (Object.ReferenceEquals(this, obj)) { return true; }
            // The exact type check means an instance of a derived type never equals a base
            // instance, even when their values match.
            if (obj.GetType() != GetType()) { return false; }

            ResourceWithOnGoingAlarms other = (ResourceWithOnGoingAlarms)obj;
            return (this == other);
        }

        public override int GetHashCode()
        {
            // Combines the same values that == compares, so equal records give equal hash codes.
            // The result changes as alarms are signalled or acknowledged.
            return HashCodeHelper.GetHashCode(LatestAlarmSignalTime, this.onGoingAlarmsIds, ResourceId, TotalOnGoingAlarmsCount);
        }

        #endregion
    }
}
