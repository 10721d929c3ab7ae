using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Protocol
{
  [ResourceType("usersgroup")]
  internal class UsersGroup : Resource, IUsersGroup
  {
    public UsersGroup(ResourcesFactory resourcesFactory)
      : base(resourcesFactory)
    {
    }

        #region Settings

        [ElementName("scheduler")]
        public UsersGroupScheduler Scheduler
        {
            get
            {
                return GetComplexElement(() => Scheduler);
            }
        }

        IUsersGroupScheduler IUsersGroup.Scheduler
        {
            get
            {
                return Scheduler;
            }
        }
        #endregion
    #region Members

        /// <summary>
        /// Gets enumeration of users that are members of this group.
        /// </summary>
    public IEnumerable<IUser> Users
    {
      get
      {
        return client.GetInnerUsersForUsersGroup(this.Uid);
      }
    }

        #endregion
        #region Statuses

        /// <summary>
        /// Indicates whether at least one member of this group is actively logged in onto XT Player.
        /// This might be an indicator for IPTV access statistics.
        /// </summary>
        [ElementName("connected")]
    public bool IsGroupUserLoggedIn
    {
      get
      {
        return GetBooleanStatusValue(() => IsGroupUserLoggedIn, default(bool));
      }
    }

    public event BooleanStatusEventHandler OnIsGroupUserLoggedInStatusChanged;

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsGroupUserLoggedIn))
            {
                OnIsGroupUserLoggedInStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }

        #endregion
    }
}
