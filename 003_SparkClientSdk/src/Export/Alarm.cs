/*
 * Alarm subclasses AbstractAlarm, but every operation it overrides throws NotSupportedException:
 * updating from an alarm status, acknowledging, assigning and marking as being managed. Callers
 * must not expect any of these to work on this type.
 */
using System;
using Spark.Client.Sdk.Alarms;
using System.Threading.Tasks;

namespace Spark.Client.Sdk.Export
{
  /// <summary>
  /// Represents an alarm.
  /// </summary>
  public class Alarm:AbstractAlarm
  {
    #region implemented abstract members of AbstractAlarm

    public override IClientSdk Client
    {
      get;
    }
    public override IModule Module
    {
      get;
    }
    public override void UpdateFromAlarmStatus(IAlarmStatus alarmStatus)
    {
      throw new NotSupportedException();
    }
    /// <summary>
    /// The exception comes from the call itself, before any task exists.
    /// </summary>
    public override Task<AlarmRequestDetailedResult> Ack(AcknowledgeType ackType, string comment)
    {
      throw new NotSupportedException();
    }
    public override Task<AlarmRequestDetailedResult> AssignTo(Guid assigneeUid, string comment)
    {
      throw new NotSupportedException();
    }
    public override Task<AlarmRequestDetailedResult> BeingManaged()
    {
      throw new NotSupportedException();
    }

    #endregion
  }
}
