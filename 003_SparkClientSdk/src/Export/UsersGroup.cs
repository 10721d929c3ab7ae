/*
 * Represents a user group resource with a scheduler stored as a complex element, a logged-in
 * status, and a Users list that the client looks up by this group's Uid on each read. A status
 * change whose name matches IsGroupUserLoggedIn raises the typed event, and every change is then
 * passed to the base class.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("usersgroup")]
    class UsersGroup : Resource, IUsersGroup
    {


        public UsersGroup(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }
        [ElementName("scheduler")]
        public UsersGroupScheduler Scheduler
        {
            get { return GetComplexElement(() => Scheduler); }
        }
        /// <summary>
        /// Returns the same concrete scheduler, typed as the interface, so IUsersGroup callers see
        /// the same object.
        /// </summary>
        IUsersGroupScheduler IUsersGroup.Scheduler
        {
            get { return Scheduler; }
        }

        public IEnumerable<IUser> Users { get { return client.GetInnerUsersForUsersGroup(this.Uid); } }

        [ElementName("connected")]
        public bool IsGroupUserLoggedIn
        {
            get { return GetBooleanStatusValue(() => IsGroupUserLoggedIn, false); }
            set { SetBooleanStatusValue(() => IsGroupUserLoggedIn, value); }
        }
        public event BooleanStatusEventHandler OnIsGroupUserLoggedInStatusChanged;
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsGroupUserLoggedIn))
            {
                OnIsGroupUserLoggedInStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            }
            // This runs for every status, including ones that matched above, so base listeners are
            // notified as well.
            base.FireOnStatusChanged(e);
        }
    }
}
