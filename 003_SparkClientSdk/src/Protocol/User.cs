using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using System;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Protocol
{
	[ResourceType("user")]
	internal class User : Resource, IUser
	{
		public User(ResourcesFactory resourcesFactory)
			: base(resourcesFactory)
		{
		}

		#region Settings

		/// <summary>
		/// Stores user password. Read-only for users lacking MODIFY_USER_RIGHTS privilege.
		/// </summary>
		[ElementName("password")]
		public string Password
		{
			get
			{
				return GetElementValue(() => Password, string.Empty);
			}
			set
			{
				SetElementValue(() => Password, value);
			}
		}

		/// <summary>
		/// Provides UID of user group, that this user is member of.  Read-only for users lacking the MODIFY_USER_RIGHTS privilege.
		/// </summary>
		[ElementName("group")]
		public Guid GroupUid
		{
			get
			{
				return GetElementValue(() => GroupUid, string.Empty).ToSdkGuid();
			}
			set
			{
				SetElementValue(() => GroupUid, value.ToSdkString());
			}
		}

		/// <summary>
		/// User group, which this user is member of. Read-only for users lacking the MODIFY_USER_RIGHTS privilege.
		/// </summary>
		public IUsersGroup Group
		{
			get
			{
				return client.GetInnerResource<UsersGroup>(GroupUid);
			}
		}

		#endregion
		#region Statuses

		/// <summary>
		/// Indicates whether user has an active session.
		/// </summary>
		[ElementName("connected")]
		public bool IsUserLoggedIn
		{
			get
			{
				return GetBooleanStatusValue(() => IsUserLoggedIn, default(bool));
			}
		}

		/// <summary>
		/// Indicates whether user has an active session and has started playback from live-sources.
		/// Live sources are non-media streams such as webcameras, network video-capturing devices etc.
		/// </summary>
		[ElementName("live")]
		public bool IsPlayingLive
		{
			get
			{
				return GetBooleanStatusValue(() => IsPlayingLive, default(bool));
			}
		}

		/// <summary>
		/// Indicates whether user has an active session and has started playback from media-sources.
		/// Media sources supply actual media, such as audio-tracks, videos etc.
		/// </summary>
		[ElementName("play")]
		public bool IsPlayingBack
		{
			get
			{
				return GetBooleanStatusValue(() => IsPlayingBack, default(bool));
			}
		}

		public event BooleanStatusEventHandler OnIsUserLoggedInStatusChanged;
		public event BooleanStatusEventHandler OnIsPlayingLiveStatusChanged;
		public event BooleanStatusEventHandler OnIsPlayingBackStatusChanged;

		internal override void FireOnStatusChanged(StatusEventArgs e)
		{
			if (e.Status.IsNamed(() => IsUserLoggedIn))
			{
				OnIsUserLoggedInStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
			}
			else if (e.Status.IsNamed(() => IsPlayingLive))
			{
				OnIsPlayingLiveStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
			}
			else if (e.Status.IsNamed(() => IsPlayingBack))
			{
				OnIsPlayingBackStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
			}

			base.FireOnStatusChanged(e);
		}

		#endregion
		#region Privileges

		/// <summary>
		/// Indicates whether client has permissions to modify user password (both own and remote users).
		/// </summary>
		[ElementName("password")]
		public bool IsChangePasswordPrivilegeAcquired
		{
			get
			{
				return IsPrivilegeAcquired(() => IsChangePasswordPrivilegeAcquired);
			}
		}

		public event PrivilegeChangedEventHandler OnChangePasswordPrivilegeChanged;

		internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
		{
			if (e.Privilege.IsNamed(() => IsChangePasswordPrivilegeAcquired))
			{
				OnChangePasswordPrivilegeChanged?.Invoke(this, e);
			}

			base.FireOnPrivilegeChanged(e);
		}

		#endregion
	}
}
