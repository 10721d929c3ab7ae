/*
 * Gathers the privilege name constants and the read-only view of one privilege, which is tied to a
 * module and an owner through Guids. The constants are plain lowercase strings, written with words
 * joined by underscores or simply run together. Being string types, they fit the name parameter of
 * GetPrivilege and IsPrivilegeAcquired on modules and resources.
 */
using System;


namespace Spark.Client.Sdk
{
    public static class Privileges
    {
        public const String Access = "access";
        public const String Activate = "activate";
        public const String AssignAlarm = "assign_alarm";
        public const String Config = "config";
        public const String ConfigClientAccess = "configclient_access";
        public const String EditGroup = "editgroup";
        public const String EditSession = "editsession";
        public const String EditUser = "edituser";
        public const String Export = "export";
        public const String ForceAlarmClosure = "force_alarm_closure";
        public const String Live = "live";
        public const String ManualRecording = "manual_recording";
        public const String ManualTrigger = "manual_trigger";
        public const String MatrixCrud = "matrix_crud";
        public const String Password = "password";
        public const String Playback = "playback";
        public const String MapsAccess = "maps_access";
    }

    /// <summary>
    /// Equality is declared through IEquatable&lt;IPrivilege&gt;. How two privileges are compared
    /// is left to the implementer.
    /// </summary>
    public interface IPrivilege : IEquatable<IPrivilege>
    {
        Guid          ModuleUid { get; }
        Guid          OwnerUid { get; }
        String        Name { get; }
        String        Path { get; }
        String        Description { get; }
        bool          IsAcquired { get; }
    }
}
