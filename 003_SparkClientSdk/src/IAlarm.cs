using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Spark.Client.Sdk
{
	/// <summary>
	/// Describes an alarm.
	/// </summary>
	public interface IAlarm
	{
		/// <summary>
		/// Gets the associated <see cref="IClientSdk"/>.
		/// </summary>
		IClientSdk Client { get; }

		/// <summary>
		/// Gets the associated <see cref="IModule"/>.
		/// </summary>
		IModule Module { get; }

		/// <summary>
		/// Gets the unique identifier of this alarm.
		/// </summary>
		long Id { get; }

		/// <summary>
		/// Gets the guid of this alarm.
		/// </summary>
		Guid Uid { get; }

		/// <summary>
		/// Gets the name of this alarm.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the associated <see cref="IEvent"/>.
		/// </summary>
		IEvent Event { get; }

		/// <summary>
		/// Gets the category of this alarm.
		/// </summary>
		string Category { get; }

		/// <summary>
		/// Gets the status of this alarm.
		/// </summary>
		AlarmStatusType Status { get; }

		/// <summary>
		/// Gets a value indicating whether this alarm is active or not.
		/// </summary>
		bool IsActive { get; }

		/// <summary>
		/// Gets a value indicating whether this alarm has its acoustic feedback activated or not.
		/// </summary>
		bool AcousticFeedback { get; }

		/// <summary>
		/// Gets the signaled time of this alarm.
		/// </summary>
		DateTime SignaledTime { get; }

		/// <summary>
		/// Gets the assigned time of this alarm.
		/// </summary>
		DateTime AssignedTime { get; }

		/// <summary>
		/// Gets the closed time of this alarm.
		/// </summary>
		DateTime ClosedTime { get; }

		/// <summary>
		/// Gets the priority of this alarm.
		/// </summary>
		ushort Priority { get; }

		/// <summary>
		/// Gets the assigner of this alarm.
		/// </summary>
		IAlarmUser Assigner { get; }

		/// <summary>
		/// Gets the assignee of this alarm.
		/// </summary>
		IAlarmUser Assignee { get; }

		/// <summary>
		/// Gets the collection of <see cref="IAlarmAction"/> of this alarm.
		/// </summary>
		IEnumerable<IAlarmAction> Actions { get; }

		/// <summary>
		/// Gets the collection of <see cref="IAlarmTarget"/> of this alarm.
		/// </summary>
		IEnumerable<IAlarmTarget> Targets { get; }

		/// <summary>
		/// Gets the collection of <see cref="IAlarmResource"/> of this alarm.
		/// </summary>
		IEnumerable<IAlarmResource> Resources { get; }

		/// <summary>
		/// Gets the collection of <see cref="IAlarmStep"/> of this alarm.
		/// </summary>
		IEnumerable<IAlarmStep> StepsDescription { get; }

		/// <summary>
		/// Updates this alarm instance from the <see cref="IAlarmStatus"/> instance.
		/// </summary>
		/// <param name="alarmStatus"></param>
		void UpdateFromAlarmStatus(IAlarmStatus alarmStatus);

		/// <summary>
		/// Acknowledges this alarm with the specified type.
		/// </summary>
		/// <param name="ackType"></param>
		/// <param name="comment"></param>
		/// <returns></returns>
		Task<AlarmRequestDetailedResult> Ack(AcknowledgeType ackType, string comment);

		/// <summary>
		/// Assigns this alarm to a user.
		/// </summary>
		/// <param name="assigneeUid"></param>
		/// <param name="comment"></param>
		/// <returns></returns>
		Task<AlarmRequestDetailedResult> AssignTo(Guid assigneeUid, string comment);

		/// <summary>
		/// Sets this alarm as in progress.
		/// </summary>
		/// <returns></returns>
		Task<AlarmRequestDetailedResult> BeingManaged();
	}

	/// <summary>
	/// Describes a simplified alarm.
	/// </summary>
	public interface IAlarmStatus
	{
		/// <summary>
		/// Gets the associated <see cref="IClientSdk"/>.
		/// </summary>
		IClientSdk Client { get; }

		/// <summary>
		/// Gets the associated <see cref="IModule"/>.
		/// </summary>
		IModule Module { get; }

		/// <summary>
		/// Gets the unique identifier of this alarm.
		/// </summary>
		long Id { get; }

		/// <summary>
		/// Gets the guid of this alarm.
		/// </summary>
		Guid Uid { get; }

		/// <summary>
		/// Gets the category of this alarm.
		/// </summary>
		string Category { get; }

		/// <summary>
		/// Gets the status of this alarm.
		/// </summary>
		AlarmStatusType Status { get; }

		/// <summary>
		/// Gets a value indicating whether this alarm is active or not.
		/// </summary>
		bool IsActive { get; }

		/// <summary>
		/// Gets the signaled time of this alarm.
		/// </summary>
		DateTime SignaledTime { get; }

		/// <summary>
		/// Gets the assigned time of this alarm.
		/// </summary>
		DateTime AssignedTime { get; }

		/// <summary>
		/// Gets the closed time of this alarm.
		/// </summary>
		DateTime ClosedTime { get; }

		/// <summary>
		/// Gets a value indicating whether this alarm has its acoustic feedback activated or not.
		/// </summary>
		bool AcousticFeedback { get; }

		/// <summary>
		/// Gets the assigner of this alarm.
		/// </summary>
		IAlarmUser Assigner { get; }

		/// <summary>
		/// Gets the assignee of this alarm.
		/// </summary>
		IAlarmUser Assignee { get; }

		/// <summary>
		/// Gets the collection of <see cref="IAlarmResource"/> of this alarm.
		/// </summary>
		IEnumerable<IAlarmResource> Resources { get; }
	}

	/// <summary>
	/// Describes a step in an alarm.
	/// </summary>
	public interface IAlarmStep
	{
		/// <summary>
		/// Gets the zero-based index of this step within an alarm.
		/// </summary>
		ushort Index { get; }

		/// <summary>
		/// Gets a simple description of this step.
		/// </summary>
		string Description { get; }

		/// <summary>
		/// Gets a nullable value indicating whether this step is executed or not, if the step is <see cref="IAlarmAction"/>.
		/// </summary>
		bool? IsExecuted { get; set; }

		/// <summary>
		/// Gets a value indicating whether this step failed then the alarm could be rejected or not.
		/// </summary>
		bool RejectFailure { get; }
	}

	/// <summary>
	/// Describes an action in an alarm.
	/// </summary>
	public interface IAlarmAction
	{
		/// <summary>
		/// Gets the name of this action in an alarm.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the <see cref="IAction"/> connected with the action in the alarm.
		/// </summary>
		IAction Action { get; }
	}

	/// <summary>
	/// Describes a log entry related to an alarm.
	/// </summary>
	public interface IAlarmLog
	{
		/// <summary>
		/// Gets the unique identifier of the alarm.
		/// </summary>
		long Id { get; }

		/// <summary>
		/// gets the uid of the alarm.
		/// </summary>
		Guid Uid { get; }

		/// <summary>
		/// Gets the status of the action.
		/// </summary>
		AlarmStatusType Status { get; }

		/// <summary>
		/// Gets the assignee of the alarm.
		/// </summary>
		IAlarmUser Assignee { get; }

		/// <summary>
		/// Gets the timestamp of the action.
		/// </summary>
		DateTime Timestamp { get; }

		/// <summary>
		/// Gets the person related to the action.
		/// </summary>
		IAlarmUser Operator { get; }

		/// <summary>
		/// Gets the comment for the action.
		/// </summary>
		string Comment { get; }
	}

	/// <summary>
	/// Describes a resource related to the alarm.
	/// </summary>
	public interface IAlarmResource
	{
		/// <summary>
		/// Gets the uid of the source of the alarm.
		/// </summary>
		Guid Uid { get; }

		/// <summary>
		/// Gets the name of the source of the alarm.
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets the <see cref="IResource"/> of this target.
		/// </summary>
		IResource Resource { get; }

		/// <summary>
		/// Updates this resource instance with a new <see cref="IResource"/> instance, if uids match.
		/// </summary>
		void updateWithResource(IResource resource);
	}

	/// <summary>
	/// Describes a user related to an alarm.
	/// </summary>
	public interface IAlarmUser
	{
		/// <summary>
		/// Gets the uid of the user.
		/// </summary>
		Guid Uid { get; }

		/// <summary>
		/// Gets the username of the user.
		/// </summary>
		string UserName { get; }

		/// <summary>
		/// Gets the <see cref="IUser"/> of this target.
		/// </summary>
		IUser User { get; }
	}

	/// <summary>
	/// Defines an alarm target.
	/// </summary>
	public interface IAlarmTarget
	{
		/// <summary>
		/// Gets the user guid or the group id depending on which is set.
		/// </summary>
		Guid UserOrGroupUid { get; }

		/// <summary>
		/// Gets the <see cref="IUser"/> of this target.
		/// </summary>
		IUser User { get; }

		/// <summary>
		/// Gets the <see cref="IUsersGroup"/> of this target.
		/// </summary>
		IUsersGroup Group { get; }

		/// <summary>
		/// Gets the session name of the connection detail.
		/// </summary>
		string SessionName { get; }

		/// <summary>
		/// Gets the session description of the connection detail.
		/// </summary>
		string SessionDescription { get; }

		/// <summary>
		/// Gets the username of the connection detail.
		/// </summary>
		string SessionUserName { get; }

		/// <summary>
		/// Gets the hostname of the connection detail.
		/// </summary>
		string HostName { get; }

		/// <summary>
		/// Gets the host address of the connection detail.
		/// </summary>
		string HostAddress { get; }
	}
}
