/*
 * Defines the value sets shared across the client SDK API: operation outcomes and their details,
 * PTZ, preset and iris operation kinds, log type and severity, network configuration and
 * invitation options, reboot state, image formats and license identifiers. Some enums are bit
 * flags meant to be combined with the | operator. Others add alias members that reuse an existing
 * member's value, so the two names compare equal. Where a member carries a Description attribute,
 * that attribute holds a string form separate from the C# name.
 */
using System;
using System.ComponentModel;


namespace Spark.Client.Sdk
{
    /// <summary>
    /// OperationType
    /// </summary>
    public enum OperationType
    {
        None    = 0,
        Deletion,
        Creation,
        Update
    }

    /// <summary>
    /// OperationResult
    /// </summary>
    public enum OperationResult
    {
        /// <summary>
        /// Values are implicit from 0 through ResourceChangeSwap (6); the last two members have
        /// explicit, far-apart values that stay fixed no matter what is inserted above them.
        /// </summary>
        None    = 0,
        Success,
        Failure,
        Rejected,
        Rearranged,
        NotEnoughPrivileges,
        ResourceChangeSwap, 
        TimedOut = 6969,
        NotSent = 6970
    }

    public enum OpResultDetails
    {
        /// <summary>
        /// Implicit numbering runs from None (0) to GenericFailure (10).
        /// </summary>
        None = 0,
        Unsupported,
        NotFound,
        NotEnoughPrivileges,
        AlreadyAlarmed,
        AlreadyAssigned,
        AlreadyAcknowledged,
        CommentNeeded,
        NoManualTrigger,
        SomethingNotCompleted,
        GenericFailure,        
        /// <summary>
        /// This is an alias and equals AlreadyAssigned (5). A new member placed directly after it
        /// would implicitly get 6 and collide with AlreadyAcknowledged.
        /// </summary>
        AlarmOwnerAlreadyChanged = AlreadyAssigned,
        /// <summary>
        /// Explicitly fixed at 12, so a member added after it would get 13.
        /// </summary>
        OpSrvrAckAFNFD = 12
    }

    [FlagsAttribute]
    public enum PTZPresetTourOperation
    { 
        None = 0,
        Start = (1 << 0),
        Stop = (1 << 1),
        /// <summary>
        /// Combines both bits, so StartAndStop equals 3.
        /// </summary>
        StartAndStop = Start | Stop
    }

    public enum PtzOperationResult
    {
        Unknown,
        Success,
        Denied,
        Locked
    }

    public enum PresetOperationType
    {
        None,
        LoadPreset,
        SavePreset,
        LoadHome,
        SaveHome
    }

    public enum IrisOperationType
    {
        None,
        IrisOpen,
        IrisClose,
        IrisStop,
        IrisMore,
        IrisLess
    }

    public enum LogType
    {
        Unspecified = 0,
        System      = 1,
        Audit       = 2
    }

    public enum LogLevel
    {
        /// <summary>
        /// Levels are spaced 100 apart, so numeric order follows severity, with Trace at 0 and
        /// Fatal at 500.
        /// </summary>
        Trace = 0,
        Debug = 100,
        Info = 200,
        Warning = 300,
        Error = 400,
        Fatal = 500
    }

    public enum JoinabilityPolicy
    {
        Closed,
        Free
    }

    public enum MutualAuthentication
    {
        Off,
        Base,
        Full,
        Selected
    }

    public enum NetworkConfigurationType
    {
        None            = 0,
        Full            = 1,
        Add             = 2,
        Delete          = 3,
        Update          = 4,
        UpdateExisting  = 5
    }

    public enum NetworkAuthorityPurpose
    {
        None,
        Authentication,
        Licensing
    }

    /// <summary>
    /// These are uint flags, one bit per configuration section; for example, Identity |
    /// Authentication equals 3.
    /// </summary>
    [Flags]
    public enum NetworkConfigurationFlags : uint
    {
        None                = 0,
        Identity            = (1 << 0),
        Authentication      = (1 << 1),
        ConfiguredModules   = (1 << 2),
        AvailableModules    = (1 << 3),
        NetworkEntities     = (1 << 4),
        NetworkBlackList    = (1 << 5),
        NetworkAuthorities  = (1 << 6),
        
    }

    /// <summary>
    /// No member has the value 0, so default(NetworkInvitationFlags) has no name. Bits 0 to 13 are
    /// used, and the top one, DisableLocalEvents, is 8192.
    /// </summary>
    [Flags]
    public enum NetworkInvitationFlags : uint
    {
        Name                        = (1 << 0),
        Port                        = (1 << 1),
        StreamingPort               = (1 << 2),
        Authentication              = (1 << 3),
        Joinability                 = (1 << 4),
        Mutual                      = (1 << 5),
        Credentials                 = (1 << 6),
        Entities                    = (1 << 7),
        Blacklist                   = (1 << 8),
        Authorities                 = (1 << 9),
        DisableLocalAuthentication  = (1 << 10),
        DisableLocalDirectoryService= (1 << 11),
        DisableLocalLicensing       = (1 << 12),
        DisableLocalEvents          = (1 << 13)
    }

    public enum RebootStatus
    {
        Unknown,
        InProgress,
        Completed
    }

    public enum ImageFileFormats
    {
        Unknown,
        JPG,
        BMP,
        PNG,
        // members that callers in other parts use
        Jpg = JPG,
        Undefined = Unknown,
    }

    public enum LicenseProviders
    {
        [Description("Reprise")]
        Reprise
    }

    public enum LicenseTypes
    {
        None,
        /// <summary>
        /// The Description strings are separate from the member names. Members without the
        /// attribute, such as None and Local, have no such string.
        /// </summary>
        [Description("spark_channel_E")]
        SmartChannel,
        [Description("spark_channel_S")]
        ProfessionalChannel,
        [Description("spark_channel_N")]
        NorvarenChannel,
        [Description("onvif_channel")]
        OnvifChannel,
        [Description("spark_client")]
        Client,
        // members that callers in other parts use
        Local,
        /// <summary>
        /// These four are aliases of the channel members above (Enterprise is 3, Onvif 4,
        /// Professional 2, Standard 1). Local is not an alias; it follows Client and gets the new
        /// value 6.
        /// </summary>
        Enterprise = NorvarenChannel,
        Onvif = OnvifChannel,
        Professional = ProfessionalChannel,
        Standard = SmartChannel,
    }
}
