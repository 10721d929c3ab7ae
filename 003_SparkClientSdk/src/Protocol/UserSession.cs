using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using System;

namespace Spark.Client.Sdk.Protocol
{
	[ResourceType("usersession")]
	internal class UserSession : Resource, IUserSession
	{
		public UserSession(ResourcesFactory resourcesFactory)
			: base(resourcesFactory)
		{
		}

		/// <summary>
		/// Provides UID of user group, which is user that is logged in.
		/// </summary>
		[ElementName("group")]
		public Guid GroupUid
		{
			get
			{
				return GetElementValue(() => GroupUid, string.Empty).ToSdkGuid();
			}
		}

		/// <summary>
		/// Provides users group, which is user that is logged in.
		/// </summary>
		public IUsersGroup Group
		{
			get
			{
				return client.GetInnerResource<UsersGroup>(GroupUid);
			}
		}

		/// <summary>
		/// Provides user that is logged in.
		/// </summary>
		public IUser User
		{
			get
			{
				return client.GetUser(Name);
			}
		}

		/// <summary>
		/// Provides UID created at the moment of successful user login.
		/// Clients of some of the applications over Spark Engine need to provide this UID
		/// to access functions and resources, provided by these applications.
		/// </summary>
		[ElementName("session")]
		public Guid SessionUid
		{
			get
			{
				return GetElementValue(() => SessionUid, string.Empty).ToSdkGuid();
			}
		}

		/// <summary>
		/// Provides random UID, created along with currently logged in session
		/// </summary>
    [ElementName("token")]
    public Guid TokenUid
    {
      get
      {
        return GetElementValue(() => TokenUid, string.Empty).ToSdkGuid();
      }
    }

    [ElementName("scheduler")]
    public UsersGroupScheduler Scheduler
    {
      get
      {
        return GetComplexElement(() => Scheduler);
      }
    }

    IUsersGroupScheduler IUserSession.Scheduler
    {
      get
      {
        return Scheduler;
      }
    }

  }
}
