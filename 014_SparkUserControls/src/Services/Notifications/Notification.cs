/*
 * Immutable notification holding a level, a message, a fresh Guid id, the local creation time and
 * an optional action.
 */
using Spark.Utils;
using System;

namespace Spark.UserControls.Services.Notifications
{
    #region Notification

    public class Notification
    {
        public Notification(NotificationlLevel level, string message)
        {
            this.Level = level;
            this.Message = message;
            this.Id = Guid.NewGuid();
            this.Occurence = DateTime.Now;
        }

        /// <summary>
        /// Same as the first constructor plus the action; with the first constructor
        /// NotificationHandlerAction stays null.
        /// </summary>
        public Notification(NotificationlLevel level, string message, Action notificationHandlerAction)
        {
            this.Level = level;
            this.Message = message;
            this.Id = Guid.NewGuid();
            this.Occurence = DateTime.Now;

            this.NotificationHandlerAction = notificationHandlerAction;
        }

        public NotificationlLevel Level { get; private set; }
        public DateTime Occurence { get; private set; }
        public Guid Id { get; private set; }
        public string Message { get; private set; }

        public Action NotificationHandlerAction { get; private set; }

        #region Overrides

        public override int GetHashCode()
        {
            return (HashCodeHelper.GetHashCode(Level, Message, Occurence, Id));
        }

        /// <summary>
        /// Notification declares no == operator, so this comparison is by reference: two
        /// notifications are equal only when they are the same object, even if every field matches.
        /// The hash over the four fields agrees with this, since one instance always yields the
        /// same hash.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return (false);
            }

            var t = (Notification)obj;
            return (this == t);
        }

        /// <summary>
        /// Prints the id, level, message and creation time, the time in the sortable "u" pattern.
        /// </summary>
        public override string ToString()
        {
            return
            (
                string.Format
                (
                    "({0}) [{1}] {2} @{3}", Id, Level, Message, Occurence.ToString("u")
                )
            );
        }

        #endregion
    }

    #endregion
}
