/*
 * Turns the client's command-line switches into a Parameters object, checks them against the
 * chosen boot mode, and prints help or the list of camera kinds to a temporarily attached console.
 * The string properties for boot mode, RTSP port, camera kind, encoder and start time parse their
 * text in their setters and fill the typed values BootMode, RtspPort, CameraEncoder, StartTime,
 * Live and Playback. Text that does not parse is logged rather than thrown, and leaves a default
 * or an earlier value in place. ValidateParameters reads only these typed values and the plain
 * strings, so it must run after every switch has been assigned. It decides whether the combination
 * can start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using log4net;
using Spark.Cameras;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Win32;
using Spark.Client.Utils.CommandLineHelpers;


namespace Spark.Client.Utils.CommandLineHelpers
{
    internal static class CommandLineUtilities
    {
        /// <summary>
        /// Shared by the outer static methods; Parameters has its own logger for errors raised
        /// while switches are being assigned.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(typeof(CommandLineUtilities));

        /// <summary>
        /// Holds one set of switches. Each string switch keeps the raw text, and typed companions
        /// derived in the setters carry its meaning. RtspPort, CameraEncoder, Live, Playback and
        /// StartTime have private setters, so outside code can change them only by assigning the
        /// matching string switch.
        /// </summary>
        internal class Parameters
        {
            private static readonly ILog log = LogManager.GetLogger(typeof(CommandLineUtilities.Parameters));

            /// <summary>
            /// Backing field for CameraEncoder; null means no encoder was given or the text did not
            /// parse.
            /// </summary>
            private CmdLineMediaSourceEncoderType? cameraEncoder = null;
            private string startTimestring = string.Empty;
            private string cameraEncoderString = string.Empty;
            /// <summary>
            /// Backing field for the CameraKind switch, holding whatever text was assigned, whether
            /// or not it is a supported kind.
            /// </summary>
            private string cameraKingString = string.Empty;
            private string rtspPortString = string.Empty;
            private string bootModeString = string.Empty;

            /// <summary>
            /// Starts every switch at its not-given value: empty strings, false flags, null for
            /// RtspPort and StartTime, and BootMode Full. Assigning through the property setters
            /// also runs their parsing. CameraEncoderString = "" goes through
            /// StringToMediaSourceEncoderType, which returns null for empty text, so CameraEncoder
            /// is null and Live and Playback are both false. BootModeString = "" yields Full.
            /// ValidateParameters compares most strings with string.Empty, so these empty defaults,
            /// not null, are what mark a switch as absent.
            /// </summary>
            public Parameters()
            {
                this.ShowHelp = false;
                this.CameraIp = string.Empty;
                this.CameraEncoderString = string.Empty;
                this.CameraKind = string.Empty;
                this.StartTime = null;
                this.User = string.Empty;
                this.Password = string.Empty;
                this.FullScreen = false;
                this.RtspPort = null;
                this.RtspPortString = string.Empty;
                this.RtspPath = string.Empty;
                this.WorspaceFile = string.Empty;

                this.StartupQuadId = string.Empty;
                this.WorskpaceLoginUserName = string.Empty;
                this.WorskpaceLoginPassword = string.Empty;
                this.BootModeString = string.Empty;
                this.BootMode = ApplicationBootMode.Full;

                this.WorkingFolder = string.Empty;
            }

            /// <summary>
            /// Each attribute pair gives a switch its long name, its help text and its short alias.
            /// Dump labels its values with these same aliases.
            /// </summary>
            [CommandLineParserSwitchAttribute("help", "Shows the usage.")]
            [CommandLineParserAliasAttribute("h")]
            public bool ShowHelp { get; set; }

            /// <summary>
            /// Only ExportPlayer uses this switch: ValidateParameters warns about it in Full and
            /// SingleCamera modes, and in ExportPlayer requires a rooted path.
            /// </summary>
            [CommandLineParserSwitchAttribute("workingfolder", "Indicates the folder where the player writes logs, buffering and so. Is a folder where the player has read/write permissions. ")]
            [CommandLineParserAliasAttribute("wf")]
            public string WorkingFolder { get; set; }


            [CommandLineParserSwitchAttribute("bootmode", "Indicate the boot mode for the client. Accepted values are: 'Full' -> All features available, 'SingleCamera' -> Manage a single camera, 'ExportPlayer' -> Manage the exported video in playback only wihout live streams.")]
            [CommandLineParserAliasAttribute("m")]
            public string BootModeString
            {
                get { return bootModeString; }
                // Stores the raw text and maps it to BootMode ignoring case, so exportplayer gives
                // ExportPlayer. Empty or unknown text yields Full, and unknown text is also
                // logged, so a bad /m value falls back to Full. A null value keeps the earlier
                // BootMode.
                set
                {
                    bootModeString = value;
                    if (bootModeString != null)
                    {
                        try
                        {
                            this.BootMode = this.StringToApplicationBootMode(this.bootModeString);
                        }
                        catch (ArgumentException ex)
                        {
                            log.Error(string.Format(Strings.FailedToParseParameter, "bootmode"), ex);
                        }
                    }
                }
            }

            /// <summary>
            /// ValidateParameters warns about this and /wlp in Full and SingleCamera modes, and
            /// does not check either one in ExportPlayer.
            /// </summary>
            [CommandLineParserSwitchAttribute("workspaceloginusername", "Indicates the username used for login into the Client. This option is valid when /w option is used. The username/password for authorize login are matched with the ones contained inside the workspace specified by /w option. To specify the password associated to the specified user please use /wlp option.")]
            [CommandLineParserAliasAttribute("wlu")]
            public string WorskpaceLoginUserName { get; set; }

            [CommandLineParserSwitchAttribute("workspaceloginpassword", "Indicates the password used for login into the Client. This option is valid when /w option is used. The username/password for authorize login are matched with the ones contained inside the workspace specified by /w option. To specify the username associated to the specified password please use /wlu option.")]
            [CommandLineParserAliasAttribute("wlp")]
            public string WorskpaceLoginPassword { get; set; }

            /// <summary>
            /// In ExportPlayer mode a non-empty value is rejected unless /w is also given.
            /// </summary>
            [CommandLineParserSwitchAttribute("startupquadid", "Indicates the Id of the Quad inside the workspace specified to launch as start-up camera. This option is available only when /w option is specified.")]
            [CommandLineParserAliasAttribute("wsq")]
            public string StartupQuadId { get; set; }            

            /// <summary>
            /// In ExportPlayer mode a non-empty path must name an existing file when
            /// ValidateParameters runs.
            /// </summary>
            [CommandLineParserSwitchAttribute("workspace", "Indicates the path to the workspace file.")]
            [CommandLineParserAliasAttribute("w")]
            public string WorspaceFile { get; set; }

            [CommandLineParserSwitchAttribute("rtsppath", "Indicates the custom path to be used while the system create the RTSP URL to connect the stream. The full RTSP URL is composed by the following parameters: <ipaddress>:<rtspport>/<rtsppath>")]
            [CommandLineParserAliasAttribute("a")]
            public string RtspPath { get; set; }

            [CommandLineParserSwitchAttribute("rtspport", "Indicates RTSP port used to connect camera stream.")]
            [CommandLineParserAliasAttribute("r")]
            public string RtspPortString
            {
                get { return rtspPortString; }
                // Parses in two steps. uint.Parse comes first, so a number above 65535 can be
                // rejected with a message that names the limit. For 8554, RtspPort becomes 8554.
                // For 70000, the value parses as a uint, exceeds 65535, throws and is logged. For
                // -1 or abc, uint.Parse itself throws, and that is logged too. After any failure
                // RtspPort keeps its previous value, which is null unless it was set earlier. Null
                // or empty text clears RtspPort to null.
                set
                {
                    rtspPortString = value;
                    if (!string.IsNullOrEmpty(rtspPortString))
                    {
                        try
                        {
                            if (uint.Parse(rtspPortString) > UInt16.MaxValue)
                                throw new ArgumentException(string.Format("Rtsp port specified exceed maximum value of {0}", UInt16.MaxValue));
                            this.RtspPort = UInt16.Parse(rtspPortString);
                        }
                        catch (Exception ex)
                        {
                            log.Error(string.Format(Strings.FailedToParseParameter, "rtspport"), ex);
                        }
                    }
                    else
                        this.RtspPort = null;

                }
            }

            /// <summary>
            /// Like ShowHelp, this makes ValidateParameters return true at once, without checking
            /// any other switch.
            /// </summary>
            [CommandLineParserSwitchAttribute("listcamerakinds", "Show the list of camera kind supported by 'camerakind' parameter.")]
            [CommandLineParserAliasAttribute("l")]
            public bool ShowCameraKinds { get; set; }

            [CommandLineParserSwitchAttribute("camerakind", "Indicates the kind of camera to open. The supported values are return by /l command.")]
            [CommandLineParserAliasAttribute("k")]
            public string CameraKind
            {
                get { return cameraKingString; }
                // Stores the text whatever it is. A name that is not found, ignoring case, among
                // SupportedCameras.GetAllCameraModelIdNames() is only reported here, on a console
                // allocated for the message and in the log. The rejection itself happens in
                // ValidateParameters for SingleCamera mode, which repeats the same lookup.
                set
                {
                    cameraKingString = value;
                    if (!string.IsNullOrEmpty(value))
                    {
                        try
                        {
                            if (!SupportedCameras.GetAllCameraModelIdNames().Contains(cameraKingString, StringComparer.InvariantCultureIgnoreCase))
                            {
                                string message = string.Format(Strings.TheSpecifiedParamIsNotSupportedTypeToList, cameraKingString);
                                CommandLineUtilities.ExecuteActionOnConsole(() =>
                                    {
                                        Console.WriteLine(message);

                                    });
                                log.Error(message);
                            }

                        }
                        catch (ArgumentException ex)
                        {
                            log.Error(string.Format(Strings.FailedToParseParameter, "camerakind"), ex);
                        }
                    }
                }
            }

            /// <summary>
            /// In SingleCamera mode, an empty or all-whitespace value means starting with no
            /// camera; any other value must pass the MatchIpAddress test.
            /// </summary>
            [CommandLineParserSwitchAttribute("ipaddress", "Indicates the IP address of the camera to show at startup. In case of camera that has multiple IP addresses please indicate here the main IP address.")]
            [CommandLineParserAliasAttribute("i")]
            public string CameraIp { get; set; }

            [CommandLineParserSwitchAttribute("encoder", "Indicates the camera encoder to show. The supported values are: LiveHighQuality, LiveLowQuality, LiveMediumQuality, LiveFloatingWindow, RecordedLowQuality, RecordedHighQuality, RecordedThumbnail. This parameter is not case-sensitive.")]
            [CommandLineParserAliasAttribute("e")]
            public string CameraEncoderString
            {
                get { return cameraEncoderString; }
                // Parses the text as an enum name ignoring case and stores it in CameraEncoder,
                // whose setter then derives Live and Playback. Empty or unrecognised text gives
                // null, and unrecognised text is logged, so both flags become false.
                // recordedhighquality gives RecordedHighQuality with Playback true. Null also
                // clears the encoder.
                set
                {
                    cameraEncoderString = value;
                    if (cameraEncoderString != null)
                    {
                        try
                        {
                            this.CameraEncoder = this.StringToMediaSourceEncoderType(this.cameraEncoderString);
                        }
                        catch (ArgumentException ex)
                        {
                            log.Error(string.Format(Strings.FailedToParseParameter, "encoder"), ex);
                        }
                    }
                    else
                        this.CameraEncoder = null;
                }
            }

            [CommandLineParserSwitchAttribute("starttime", "Indicates the start time to play the recorded stream in ISO8086 format. This parameter must be used with an encoder that corresponds to a playback stream only.")]
            [CommandLineParserAliasAttribute("t")]
            public string StartTimeString
            {
                get { return startTimestring; }
                // Converts ISO 8601 text with Iso8601DateTimeConverter. If the conversion throws,
                // the error is logged and StartTime keeps its earlier value; null clears it.
                // ValidateParameters requires StartTime for playback encoders and only warns about
                // it for live ones.
                set
                {
                    startTimestring = value;
                    if (startTimestring != null)
                    {
                        try
                        {
                            this.StartTime = Iso8601DateTimeConverter.FromISO8601InvariantString(startTimestring);
                        }
                        catch (Exception ex)
                        {
                            log.Error(string.Format(Strings.FailedToParseParameter, "starttime"), ex);
                        }
                    }
                    else
                        this.StartTime = null;
                }
            }

            /// <summary>
            /// In SingleCamera mode a username may be given alone, but a password needs a username.
            /// </summary>
            [CommandLineParserSwitchAttribute("username", "Indicates the username used to access camera stream for authentication. Do not specify this parameter if authentication is not required to access camera stream.")]
            [CommandLineParserAliasAttribute("u")]
            public string User { get; set; }

            [CommandLineParserSwitchAttribute("password", "Indicates the password used to access camera stream for authentication.")]
            [CommandLineParserAliasAttribute("p")]
            public string Password { get; set; }

            [CommandLineParserSwitchAttribute("fullscreen", "Indicates to open the stream of the camera in full screen.")]
            [CommandLineParserAliasAttribute("f")]
            public bool FullScreen { get; set; }

            /// <summary>
            /// Has a public setter, so it can be assigned directly without going through
            /// BootModeString. ValidateParameters chooses its checks from this value.
            /// </summary>
            public ApplicationBootMode BootMode { get; set; }

            /// <summary>
            /// Null means no port was given or the last port text failed to parse.
            /// </summary>
            public UInt16? RtspPort { get; private set; }
            public CmdLineMediaSourceEncoderType? CameraEncoder
            {
                get { return cameraEncoder; }
                // Derives the stream kind from the encoder. The three Recorded values mean
                // playback; every other value, including LiveAuto and any value not listed, means
                // live; null means neither. Both flags are assigned every time and have no other
                // setter, so Live and Playback are never both true.
                private set
                {
                    cameraEncoder = value;
                    if (cameraEncoder.HasValue)
                    {
                        switch (cameraEncoder.Value)
                        {
                            case CmdLineMediaSourceEncoderType.RecordedThumbnail:
                            case CmdLineMediaSourceEncoderType.RecordedLowQuality:
                            case CmdLineMediaSourceEncoderType.RecordedHighQuality:
                                this.Playback = true;
                                this.Live = false;
                                break;

                            case CmdLineMediaSourceEncoderType.LiveLowQuality:
                            case CmdLineMediaSourceEncoderType.LiveMediumQuality:
                            case CmdLineMediaSourceEncoderType.LiveFloatingWindow:
                            case CmdLineMediaSourceEncoderType.LiveHighQuality:
                            case CmdLineMediaSourceEncoderType.LiveAuto:
                            default:
                                this.Live = true;
                                this.Playback = false;
                                break;
                        }
                    }
                    else
                    {
                        this.Live = false;
                        this.Playback = false;
                    }
                }
            }
            public bool Playback { get; private set; }
            public bool Live { get; private set; }
            public DateTime? StartTime { get; private set; }

            /// <summary>
            /// Gives a readable summary for logs. Both password fields are printed as the fixed
            /// text XXX instead of their values, the WorkspaceCameraName label shows StartupQuadId,
            /// and RtspPort and RtspPath are left out.
            /// </summary>
            public override string ToString()
            {
                return string.Format("ShowHelp:{0}, CameraIp:{1}, Playback:{2}, Live:{3}, StartTime:{4}, Username:{5}, CryptedPassword:{6}, CameraEncoder:{7}, CameraKind:{8}, FullScreen:{9}, WorkspacePath:{10}, WorkspaceCameraName:{11}, WorskpaceLoginUserName:{12}, WorskpaceLoginPassword:{13}, BootMode:{14}, WorkingFolder:{15}",
                    this.ShowHelp,
                    this.CameraIp,
                    this.Playback,
                    this.Live,
                    this.StartTime.ToISO8601InvariantString(),
                    this.User,
                    "XXX",
                    this.CameraEncoder.HasValue ? this.CameraEncoder.Value.ToString() : "null",
                    this.CameraKind,
                    this.FullScreen,
                    this.WorspaceFile,
                    this.StartupQuadId,
                    this.WorskpaceLoginUserName,
                    "XXX",
                    this.BootMode,
                    this.WorkingFolder
                    );
            }


            /// <summary>
            /// Gives the same values labelled by the short switch aliases, so a logged line can be
            /// matched to the switches that were typed. It adds r and a but drops Playback and
            /// Live, and passwords again appear as XXX. ValidateParameters attaches this text to
            /// its InvalidCmdLineParameterSpecified errors.
            /// </summary>
            public string Dump()
            {
                return String.Format("h:{0}, i:{1}, r:{2}, a:{3}, t:{4}, u:{5}, p[crypted]:{6}, e:{7}, k:{8}, f:{9}, w:{10}, wsq:{11}, wlu:{12}, wlp:{13}, m:{14}, wf:{15}",
                    this.ShowHelp,
                    this.CameraIp,
                    this.RtspPort,
                    this.RtspPath,
                    this.StartTime.ToISO8601InvariantString(),
                    this.User,
                    "XXX",
                    this.CameraEncoder.HasValue ? this.CameraEncoder.Value.ToString() : "null",
                    this.CameraKind,
                    this.FullScreen,
                    this.WorspaceFile,
                    this.StartupQuadId,
                    this.WorskpaceLoginUserName,
                    "XXX",
                    this.BootMode,
                    this.WorkingFolder
                    );
            }

            /// <summary>
            /// Empty text means no encoder and returns null without logging. Any other text is
            /// parsed ignoring case, and a failed parse is logged and returns null, so bad text
            /// never raises an exception from here.
            /// </summary>
            private CmdLineMediaSourceEncoderType? StringToMediaSourceEncoderType(string input)
            {
                CmdLineMediaSourceEncoderType? result = null;
                if (input == string.Empty)
                    return result;

                CmdLineMediaSourceEncoderType encoderType;
                if (Enum.TryParse<CmdLineMediaSourceEncoderType>(input, true, out encoderType))
                    result = encoderType;
                else
                    log.Error(string.Format(Strings.FailedToParseParameter, "encoder"));
                return result;
            }

            /// <summary>
            /// Works like the encoder parser but falls back to Full instead of null. Empty text
            /// returns Full quietly, and unknown text is logged and returns Full. For example,
            /// dashboard returns Dashboard and foo returns Full.
            /// </summary>
            private ApplicationBootMode  StringToApplicationBootMode(string input)
            {
                ApplicationBootMode result = ApplicationBootMode.Full;
                if (input == string.Empty)
                    return result;

                ApplicationBootMode bootMode;
                if (Enum.TryParse<ApplicationBootMode>(input, true, out bootMode))
                    result = bootMode;
                else
                    log.Error(string.Format(Strings.FailedToParseParameter, "bootmode"));
                return result;
            }
        }

        /// <summary>
        /// Returns false only for combinations that cannot start. A switch that merely does not
        /// apply to the mode produces a warning and is left in place. Help and camera-kind listing
        /// return true before any mode check, so they win over every other switch. Boot modes
        /// without a case here, such as Dashboard, pass with no checks.
        /// </summary>
        internal static bool ValidateParameters(Parameters parameters)
        {
            if (parameters.ShowHelp)
            {
                return true;
            }
            if (parameters.ShowCameraKinds)
            {
                return true;
            }

            switch (parameters.BootMode)
            {
                // Full mode takes no camera or workspace switches. Each one that differs from its
                // empty or null default gets a warning naming the switch, with the mode shown as
                // m:/Full. This case never fails.
                case ApplicationBootMode.Full:
                    if (parameters.CameraIp != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored, 
                            string.Format("m:/{0}", parameters.BootMode), 
                            "/i");
                    if (parameters.CameraEncoder != null)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                           string.Format("m:/{0}", parameters.BootMode),
                            "/e");
                    if (parameters.User != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                           string.Format("m:/{0}", parameters.BootMode),
                            "/u");
                    if (parameters.Password != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/p");
                    if (parameters.StartTime != null)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/t");
                    if (parameters.CameraKind != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/k");
                    if (parameters.RtspPort != null)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/r");
                    if (parameters.RtspPath != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/a");
                    if (parameters.WorspaceFile != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/w");
                    if (parameters.WorskpaceLoginUserName != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/wlu");
                    if (parameters.WorskpaceLoginPassword != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/wlp");
                    if (parameters.WorkingFolder != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/wf");
                      
                    break;

                // Warns about the workspace and working-folder switches, then checks the camera
                // switches in order; the first check that fails returns false.
                case ApplicationBootMode.SingleCamera:
                    if (parameters.WorspaceFile != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/w");
                    if (parameters.WorskpaceLoginUserName != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/wlu");
                    if (parameters.WorskpaceLoginPassword != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/wlp");
                    if (parameters.WorkingFolder != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/wf");

                    

                    // Trim makes an IP made only of spaces count as absent, so no later camera
                    // check runs.
                    if (String.IsNullOrEmpty(parameters.CameraIp.Trim()))
                    {
                        //For single camera mode is allowed to stat without any parameter set
                        return true;
                    }
                    // A camera IP needs an encoder, so a missing or unparsable /e stops here.
                    if (parameters.CameraEncoder == null)
                    {
                        CommandLineUtilities.log.ErrorFormat(Strings.InvalidCmdLineParameterSpecified,
                            "encoder",
                            parameters.Dump());
                        return false;
                    }

                    // The IP text must pass the MatchIpAddress test; the encoder has already been
                    // checked by this point.
                    if (parameters.CameraIp.MatchIpAddress().Success == false)
                    {
                        CommandLineUtilities.log.ErrorFormat(Strings.InvalidCmdLineParameterSpecified,
                            "ipaddress",
                            parameters.Dump());
                        return false;
                    }

                    // A password without a username is rejected, while a username alone is
                    // accepted.
                    if (parameters.Password != string.Empty && parameters.User == string.Empty)
                    {
                        CommandLineUtilities.log.ErrorFormat(Strings.CmdLineParameterSpecifiedWOAnotherParameter,
                            "password",
                            "username");
                        return false;
                    }

                    // Once an IP is given, a camera kind is required and must be in the supported
                    // list, compared ignoring case. This is the same lookup the CameraKind setter
                    // reports on.
                    if (string.IsNullOrEmpty(parameters.CameraKind) || !SupportedCameras.GetAllCameraModelIdNames().Contains(parameters.CameraKind, StringComparer.InvariantCultureIgnoreCase))
                    {
                        log.ErrorFormat(Strings.InvalidCmdLineParameterSpecified,
                           "camerakind",
                           parameters.Dump());
                        return false;
                    }
                    // RecordedThumbnail is refused as a startup stream, even though the
                    // CameraEncoder setter counts it as playback.
                    if (parameters.CameraEncoder != null)
                    {
                        if (parameters.CameraEncoder.Value == CmdLineMediaSourceEncoderType.RecordedThumbnail)
                        {
                            log.ErrorFormat(Strings.InvalidCmdLineParameterSpecified,
                           "encoder",
                           parameters.Dump());
                            return false;
                        }
                    }
                    // Playback encoders need a start time. For example, /e:RecordedLowQuality
                    // without /t fails, and the log names the encoder as
                    // /encoder:RecordedLowQuality.
                    if (parameters.Playback)
                    {
                        if (parameters.StartTime == null)
                        {
                            log.ErrorFormat(Strings.CmdLineParameterSpecifiedWOAnotherParameter,
                            string.Format("/encoder:{0}", parameters.CameraEncoder.ToString()),
                            "starttime");

                            return false;
                        }
                    }
                    // For live encoders a start time only draws a warning and does not cause
                    // rejection.
                    if (parameters.Live)
                    {
                        if (parameters.StartTime != null)
                        {
                            log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                                string.Format("/encoder:{0}", parameters.CameraEncoder.ToString()),
                                "starttime");
                        }
                    }
  
                    break;

                // Camera switches draw warnings here. The workspace, startup quad and
                // working-folder switches are checked, and they are the only ones that can fail
                // this mode.
                case ApplicationBootMode.ExportPlayer:
                    if (parameters.CameraIp != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                            string.Format("m:/{0}", parameters.BootMode),
                            "/i");
                    if (parameters.CameraEncoder != null)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                           string.Format("m:/{0}", parameters.BootMode),
                            "/e");
                    if (parameters.User != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                           string.Format("m:/{0}", parameters.BootMode),
                            "/u");
                    if (parameters.Password != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/p");
                    if (parameters.StartTime != null)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/t");
                    if (parameters.CameraKind != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/k");
                    if (parameters.RtspPort != null)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/r");
                    if (parameters.RtspPath != string.Empty)
                        log.WarnFormat(Strings.OneCmdParameterIsSpecifiedWithAnotherIngnored,
                          string.Format("m:/{0}", parameters.BootMode),
                            "/a");

                    // A given workspace path must exist when this runs. A failure logs two errors:
                    // the general one with the Dump text, and one naming the missing file.
                    if (parameters.WorspaceFile != string.Empty)
                    {
                        if (!File.Exists(parameters.WorspaceFile))
                        {
                            log.ErrorFormat(Strings.InvalidCmdLineParameterSpecified,
                            "workspace",
                            parameters.Dump());

                            log.ErrorFormat(Strings.TheSpecifiedFileDoesNotExist, parameters.WorspaceFile);
                            return false;
                        }
                    }

                    // A startup quad id is rejected when /w is empty; the error names the two
                    // switches as workspacecameraname and workspace.
                    if (parameters.StartupQuadId != string.Empty)
                    {
                        if (parameters.WorspaceFile == string.Empty)
                        {
                            log.ErrorFormat(Strings.CmdLineParameterSpecifiedWOAnotherParameter,
                            "workspacecameraname",
                            "workspace");
                            return false;
                        }
                    }

                    // A given working folder must be a rooted path: C:\Spark\work passes and work
                    // fails. Whether the folder exists is not checked here.
                    if (parameters.WorkingFolder != string.Empty && string.IsNullOrEmpty(parameters.WorkingFolder) == false)
                    {
                        if (Path.IsPathRooted(parameters.WorkingFolder) == false)
                        {
                            log.ErrorFormat(Strings.InvalidCmdLineParameterSpecified,
                            "workingfolder",
                            parameters.Dump());
                            return false;
                        }
                    }

                    break;
            }

            // Reached by Full mode, by SingleCamera and ExportPlayer once all their checks pass,
            // and by any mode that has no case.
            return true;
        }
        
        /// <summary>
        /// Prints the embedded resource Spark.Client.Utils.Usage.txt line by line, after a blank
        /// line, to a console allocated for the call, and copies each line to the log at Info
        /// level. If the resource name is not found, GetManifestResourceStream returns null and the
        /// StreamReader constructor throws. That error, and any read error, is logged inside the
        /// action instead of escaping, so execution still reaches FreeConsole.
        /// </summary>
        internal static void ShowUsage()
        {
            ExecuteActionOnConsole(() =>
            {
                try
                {
                    StreamReader streamReader = new StreamReader(Assembly.GetExecutingAssembly().GetManifestResourceStream("Spark.Client.Utils.Usage.txt"));
                    WriteOutput("\n");
                    while (!streamReader.EndOfStream)
                    {
                        WriteOutput(streamReader.ReadLine());
                    }
                }
                catch (Exception ex)
                {
                    log.Error(Strings.FailedToReadUsageFile, ex);
                }
            });
        }

        /// <summary>
        /// Prints every supported camera model id name, one per line after a leading newline, in a
        /// single write. These are the names that CameraKind and ValidateParameters accept.
        /// Failures are logged inside the action.
        /// </summary>
        internal static void ShowCameraKinds()
        {
            ExecuteActionOnConsole(() =>
            {
                try
                {
                    IEnumerable<string> content = SupportedCameras.GetAllCameraModelIdNames();
                    WriteOutput("\n" + string.Join("\n", content));
                }
                catch (Exception ex)
                {
                    log.Error(Strings.FailedToGetCameraKindsList, ex);
                }
            });
        }

        /// <summary>
        /// Wraps an action between console allocation and FreeConsole, so output written through
        /// Console inside the action reaches a console. The console is freed only after the action
        /// returns normally, so callers catch their own exceptions inside the action.
        /// </summary>
        internal static void ExecuteActionOnConsole(Action action)
        {
            SparkProcess.AllocateConsole();

            action.Invoke();

            kernel32.FreeConsole();
        }

        /// <summary>
        /// Sends each line both to the console and to the log at Info level, so help output and the
        /// camera list are also recorded in the log.
        /// </summary>
        private static void WriteOutput(string message)
        {
            Console.WriteLine(message);
            log.Info(message);
        }

    }
}
