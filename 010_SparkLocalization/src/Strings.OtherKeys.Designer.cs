namespace Spark.Localization {
    public partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Auxiliary output.
        /// </summary>
        public static string AuxOutput {
            get {
                return ResourceManager.GetString("AuxOutput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available.
        /// </summary>
        public static string Available {
            get {
                return ResourceManager.GetString("Available", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The media source resolver returned no media source for id &apos;{0}&apos; (encoder &apos;{1}&apos;, camera &apos;{2}&apos;)..
        /// </summary>
        public static string BaseMediaSourceResolverReturnedNull {
            get {
                return ResourceManager.GetString("BaseMediaSourceResolverReturnedNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Being managed.
        /// </summary>
        public static string BeingManaged {
            get {
                return ResourceManager.GetString("BeingManaged", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The buffering cache has been cleaned: playback of buffered recordings is no longer available..
        /// </summary>
        public static string BufferingCacheCleanPlaybackWarningMessage {
            get {
                return ResourceManager.GetString("BufferingCacheCleanPlaybackWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buffering slowed down because of critical system performance..
        /// </summary>
        public static string BufferingCriticalPerformanceMessage {
            get {
                return ResourceManager.GetString("BufferingCriticalPerformanceMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buffering of camera &apos;{0}&apos; stream &apos;{1}&apos;: critical download performance (source: {2}, max queue size: {3})..
        /// </summary>
        public static string BufferingDownloadCriticalPerformances {
            get {
                return ResourceManager.GetString("BufferingDownloadCriticalPerformances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buffering of camera &apos;{0}&apos; stream &apos;{1}&apos; paused for critical performance (source: {2})..
        /// </summary>
        public static string BufferingDownloadPausedForCriticalPerformances {
            get {
                return ResourceManager.GetString("BufferingDownloadPausedForCriticalPerformances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buffering of camera &apos;{0}&apos; stream &apos;{1}&apos; resumed..
        /// </summary>
        public static string BufferingDownloadResumedForCriticalPerformances {
            get {
                return ResourceManager.GetString("BufferingDownloadResumedForCriticalPerformances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not enough disk space left for buffering..
        /// </summary>
        public static string BufferingNotEnoughSpaceLeft {
            get {
                return ResourceManager.GetString("BufferingNotEnoughSpaceLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrated 2D.
        /// </summary>
        public static string Calibrated2D {
            get {
                return ResourceManager.GetString("Calibrated2D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Calibrated 3D.
        /// </summary>
        public static string Calibrated3D {
            get {
                return ResourceManager.GetString("Calibrated3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera &apos;{0}&apos; is unreachable..
        /// </summary>
        public static string CameraIsUnreachable {
            get {
                return ResourceManager.GetString("CameraIsUnreachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera: {0}.
        /// </summary>
        public static string CameraNameStringFormat {
            get {
                return ResourceManager.GetString("CameraNameStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot enter setup because no directory service module is online..
        /// </summary>
        public static string CannotEnterSetupBecauseNoDirectoryServiceModuleIsOnLine {
            get {
                return ResourceManager.GetString("CannotEnterSetupBecauseNoDirectoryServiceModuleIsOnLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Media source &apos;{0}&apos;: cannot get the previous or next frame while downloading..
        /// </summary>
        public static string CannotGetPreviousOrNextFrameWhileDownloading {
            get {
                return ResourceManager.GetString("CannotGetPreviousOrNextFrameWhileDownloading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Media source &apos;{0}&apos;: cannot play while downloading..
        /// </summary>
        public static string CannotPlayMediaSourceWhileDownloading {
            get {
                return ResourceManager.GetString("CannotPlayMediaSourceWhileDownloading", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Certificate filename cannot be empty.
        /// </summary>
        public static string CertificateFilenameCannotBeEmpty {
            get {
                return ResourceManager.GetString("CertificateFilenameCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate file must exist..
        /// </summary>
        public static string CertificateFilenameMustExist {
            get {
                return ResourceManager.GetString("CertificateFilenameMustExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The certificate is not valid..
        /// </summary>
        public static string CertificateNotValid {
            get {
                return ResourceManager.GetString("CertificateNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buffering needs a positive playback speed. Change the playback speed to a positive value and start buffering?.
        /// </summary>
        public static string ChangePlaybackScaleToPositiveToStartBuffering {
            get {
                return ResourceManager.GetString("ChangePlaybackScaleToPositiveToStartBuffering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alarmed.
        /// </summary>
        public static string CIAS_Alarmed {
            get {
                return ResourceManager.GetString("CIAS_Alarmed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cut alarm.
        /// </summary>
        public static string CIAS_CutAlarm {
            get {
                return ResourceManager.GetString("CIAS_CutAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cut pre-alarm.
        /// </summary>
        public static string CIAS_CutPreAlarm {
            get {
                return ResourceManager.GetString("CIAS_CutPreAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fault.
        /// </summary>
        public static string CIAS_Fault {
            get {
                return ResourceManager.GetString("CIAS_Fault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fence alarm.
        /// </summary>
        public static string CIAS_FenceAlarm {
            get {
                return ResourceManager.GetString("CIAS_FenceAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fence climbing.
        /// </summary>
        public static string CIAS_FenceClimbing {
            get {
                return ResourceManager.GetString("CIAS_FenceClimbing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fence pre-alarm.
        /// </summary>
        public static string CIAS_FencePreAlarm {
            get {
                return ResourceManager.GetString("CIAS_FencePreAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No answer.
        /// </summary>
        public static string CIAS_NoAnswer {
            get {
                return ResourceManager.GetString("CIAS_NoAnswer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pin point.
        /// </summary>
        public static string CIAS_PinPoint {
            get {
                return ResourceManager.GetString("CIAS_PinPoint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pre-alarmed.
        /// </summary>
        public static string CIAS_PreAlarmed {
            get {
                return ResourceManager.GetString("CIAS_PreAlarmed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tamper.
        /// </summary>
        public static string CIAS_Tamper {
            get {
                return ResourceManager.GetString("CIAS_Tamper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Command line parameter &apos;{0}&apos; was specified without parameter &apos;{1}&apos;..
        /// </summary>
        public static string CmdLineParameterSpecifiedWOAnotherParameter {
            get {
                return ResourceManager.GetString("CmdLineParameterSpecifiedWOAnotherParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        public static string Columns {
            get {
                return ResourceManager.GetString("Columns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to A comment is needed..
        /// </summary>
        public static string CommentNeeded {
            get {
                return ResourceManager.GetString("CommentNeeded", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} started..
        /// </summary>
        public static string ConfigClientStarted {
            get {
                return ResourceManager.GetString("ConfigClientStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not start {0}..
        /// </summary>
        public static string ConfigClientStartError {
            get {
                return ResourceManager.GetString("ConfigClientStartError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not start {0}: {1}.
        /// </summary>
        public static string ConfigClientStartErrorDetails {
            get {
                return ResourceManager.GetString("ConfigClientStartErrorDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not start {0} (Win32 error {1})..
        /// </summary>
        public static string ConfigClientStartWin32Error {
            get {
                return ResourceManager.GetString("ConfigClientStartWin32Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Connecting to {0}....
        /// </summary>
        public static string ConnectingMessage {
            get {
                return ResourceManager.GetString("ConnectingMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This software uses the following third-party components, each under the terms of its own licence:.
        /// </summary>
        public static string CopyrightContent {
            get {
                return ResourceManager.GetString("CopyrightContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AvalonDock.
        /// </summary>
        public static string CopyrightContentAvalondock {
            get {
                return ResourceManager.GetString("CopyrightContentAvalondock", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AvalonEdit.
        /// </summary>
        public static string CopyrightContentAvalonEdit {
            get {
                return ResourceManager.GetString("CopyrightContentAvalonEdit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Boost C++ Libraries.
        /// </summary>
        public static string CopyrightContentBoost {
            get {
                return ResourceManager.GetString("CopyrightContentBoost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Castle Windsor.
        /// </summary>
        public static string CopyrightContentCastleWindsor {
            get {
                return ResourceManager.GetString("CopyrightContentCastleWindsor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DotNetZip.
        /// </summary>
        public static string CopyrightContentDotNetZipLib {
            get {
                return ResourceManager.GetString("CopyrightContentDotNetZipLib", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Elysium.
        /// </summary>
        public static string CopyrightContentElysium {
            get {
                return ResourceManager.GetString("CopyrightContentElysium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to FFmpeg.
        /// </summary>
        public static string CopyrightContentFFMpeg {
            get {
                return ResourceManager.GetString("CopyrightContentFFMpeg", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OpenH264.
        /// </summary>
        public static string CopyrightContentLibOpenH264 {
            get {
                return ResourceManager.GetString("CopyrightContentLibOpenH264", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to LIVE555 Streaming Media.
        /// </summary>
        public static string CopyrightContentLive555 {
            get {
                return ResourceManager.GetString("CopyrightContentLive555", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to log4cplus.
        /// </summary>
        public static string CopyrightContentLog4cplus {
            get {
                return ResourceManager.GetString("CopyrightContentLog4cplus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to MahApps.Metro.
        /// </summary>
        public static string CopyrightContentMahAppsMetro {
            get {
                return ResourceManager.GetString("CopyrightContentMahAppsMetro", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Radical.
        /// </summary>
        public static string CopyrightContentRadical {
            get {
                return ResourceManager.GetString("CopyrightContentRadical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ZeroMQ.
        /// </summary>
        public static string CopyrightContentZeroMQ {
            get {
                return ResourceManager.GetString("CopyrightContentZeroMQ", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Material Design In XAML Toolkit.
        /// </summary>
        public static string CopyrightMaterialDesignInXamlToolkit {
            get {
                return ResourceManager.GetString("CopyrightMaterialDesignInXamlToolkit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Creating directory..
        /// </summary>
        public static string CreatingDirectory {
            get {
                return ResourceManager.GetString("CreatingDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Critical system error on &apos;{0}&apos;..
        /// </summary>
        public static string CriticalSystemError {
            get {
                return ResourceManager.GetString("CriticalSystemError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The license of the current stream has expired..
        /// </summary>
        public static string CurrentStreamExpired {
            get {
                return ResourceManager.GetString("CurrentStreamExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The license of the current video input has expired..
        /// </summary>
        public static string CurrentVideoInputExpired {
            get {
                return ResourceManager.GetString("CurrentVideoInputExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while registering the custom XML highlighting: {0}.
        /// </summary>
        public static string CustomXmlHighlightingRegistrationError {
            get {
                return ResourceManager.GetString("CustomXmlHighlightingRegistrationError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to yyyy-MM-dd HH:mm:ss.fff.
        /// </summary>
        public static string DateTimeAccurateDebugStringFormat {
            get {
                return ResourceManager.GetString("DateTimeAccurateDebugStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to days.
        /// </summary>
        public static string Days {
            get {
                return ResourceManager.GetString("Days", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Decoding: {0} fps.
        /// </summary>
        public static string DecodingFpsStringFormat {
            get {
                return ResourceManager.GetString("DecodingFpsStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Details: .
        /// </summary>
        public static string Details {
            get {
                return ResourceManager.GetString("Details", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device connected.
        /// </summary>
        public static string DeviceConnected {
            get {
                return ResourceManager.GetString("DeviceConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device disconnected.
        /// </summary>
        public static string DeviceDisconnected {
            get {
                return ResourceManager.GetString("DeviceDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The license of device &apos;{0}&apos; has expired..
        /// </summary>
        public static string DeviceExpired {
            get {
                return ResourceManager.GetString("DeviceExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device is unreachable.
        /// </summary>
        public static string DeviceIsUnreachable {
            get {
                return ResourceManager.GetString("DeviceIsUnreachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The node &apos;{0}&apos; ({1}) of this device is not connected..
        /// </summary>
        public static string DeviceNodeNotConnected {
            get {
                return ResourceManager.GetString("DeviceNodeNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device not connected.
        /// </summary>
        public static string DeviceNotConnected {
            get {
                return ResourceManager.GetString("DeviceNotConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Devices.
        /// </summary>
        public static string Devices {
            get {
                return ResourceManager.GetString("Devices", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} files (*{1})|*{1}.
        /// </summary>
        public static string DialogsDocumentFilter {
            get {
                return ResourceManager.GetString("DialogsDocumentFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Directory cleaner started for &apos;{0}&apos;..
        /// </summary>
        public static string DirectoryCleanerStarted {
            get {
                return ResourceManager.GetString("DirectoryCleanerStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not start the directory cleaner for &apos;{0}&apos;..
        /// </summary>
        public static string DirectoryCleanerStartError {
            get {
                return ResourceManager.GetString("DirectoryCleanerStartError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting the directory cleaner for &apos;{0}&apos;..
        /// </summary>
        public static string DirectoryCleanerStarting {
            get {
                return ResourceManager.GetString("DirectoryCleanerStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Directory created..
        /// </summary>
        public static string DirectoryCreated {
            get {
                return ResourceManager.GetString("DirectoryCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Disable.
        /// </summary>
        public static string Disable {
            get {
                return ResourceManager.GetString("Disable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Media source &apos;{0}&apos;: download is not in progress or is not paused..
        /// </summary>
        public static string DownloadIsNotInProgressOrIsNotPaused {
            get {
                return ResourceManager.GetString("DownloadIsNotInProgressOrIsNotPaused", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty tile.
        /// </summary>
        public static string EmptyTile {
            get {
                return ResourceManager.GetString("EmptyTile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The tile will be emptied. Continue?.
        /// </summary>
        public static string EmptyTileQuestion {
            get {
                return ResourceManager.GetString("EmptyTileQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Enable.
        /// </summary>
        public static string Enable {
            get {
                return ResourceManager.GetString("Enable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder &apos;{0}&apos; of device &apos;{1}&apos; is not supported..
        /// </summary>
        public static string EncoderNotSupported {
            get {
                return ResourceManager.GetString("EncoderNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Encoder &apos;{0}&apos; of camera &apos;{1}&apos; has an unsupported type ({2})..
        /// </summary>
        public static string EncoderTypeNotSupported {
            get {
                return ResourceManager.GetString("EncoderTypeNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while downloading file {0}.
        /// </summary>
        public static string ErrorDownloadFile {
            get {
                return ResourceManager.GetString("ErrorDownloadFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error for camera .
        /// </summary>
        public static string ErrorForCamera {
            get {
                return ResourceManager.GetString("ErrorForCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while aborting buffering of camera &apos;{0}&apos; stream &apos;{1}&apos; (recording {2})..
        /// </summary>
        public static string ErrorWhileAbortingBuffering {
            get {
                return ResourceManager.GetString("ErrorWhileAbortingBuffering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while creating the buffering download parameters of camera &apos;{0}&apos; stream &apos;{1}&apos;..
        /// </summary>
        public static string ErrorWhileCreatingBufferingDownloadParameters {
            get {
                return ResourceManager.GetString("ErrorWhileCreatingBufferingDownloadParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while deleting the recording..
        /// </summary>
        public static string ErrorWhileDeletingRecording {
            get {
                return ResourceManager.GetString("ErrorWhileDeletingRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while executing the alarms query: the command was not sent..
        /// </summary>
        public static string ErrorWhileExecutingAlarmsQueryCommandNotSent {
            get {
                return ResourceManager.GetString("ErrorWhileExecutingAlarmsQueryCommandNotSent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while executing the alarms query: no answer received..
        /// </summary>
        public static string ErrorWhileExecutingAlarmsQueryNoAnswerReceived {
            get {
                return ResourceManager.GetString("ErrorWhileExecutingAlarmsQueryNoAnswerReceived", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while parsing the command line..
        /// </summary>
        public static string ErrorWhileParsingCmdLine {
            get {
                return ResourceManager.GetString("ErrorWhileParsingCmdLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while searching for the buffered recording of camera &apos;{0}&apos; encoder &apos;{1}&apos; (recording {2})..
        /// </summary>
        public static string ErrorWhileSearchingForBufferedRecording {
            get {
                return ResourceManager.GetString("ErrorWhileSearchingForBufferedRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while starting buffering of camera &apos;{0}&apos; stream &apos;{1}&apos; (recording {2})..
        /// </summary>
        public static string ErrorWhileStartingBuffering {
            get {
                return ResourceManager.GetString("ErrorWhileStartingBuffering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to EVA Perimeter license.
        /// </summary>
        public static string EvaPerimeterLicense {
            get {
                return ResourceManager.GetString("EvaPerimeterLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Event manager module offline.
        /// </summary>
        public static string EventManagerModuleOffline {
            get {
                return ResourceManager.GetString("EventManagerModuleOffline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Every day.
        /// </summary>
        public static string Everyday {
            get {
                return ResourceManager.GetString("Everyday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to  Type: {0} Message: {1} Target: {2} Stack trace: {3} .
        /// </summary>
        public static string ExceptionDetails {
            get {
                return ResourceManager.GetString("ExceptionDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No export privileges.
        /// </summary>
        public static string ExportDeviceStatusNoExportPrivileges {
            get {
                return ResourceManager.GetString("ExportDeviceStatusNoExportPrivileges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No recorded streams.
        /// </summary>
        public static string ExportDeviceStatusNoRecordedStreams {
            get {
                return ResourceManager.GetString("ExportDeviceStatusNoRecordedStreams", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No recordings available.
        /// </summary>
        public static string ExportDeviceStatusNoRecordingsAvailable {
            get {
                return ResourceManager.GetString("ExportDeviceStatusNoRecordingsAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recording nodes disconnected.
        /// </summary>
        public static string ExportDeviceStatusRecordedNodesDisconnected {
            get {
                return ResourceManager.GetString("ExportDeviceStatusRecordedNodesDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recordings available.
        /// </summary>
        public static string ExportDeviceStatusRecordingsAvailable {
            get {
                return ResourceManager.GetString("ExportDeviceStatusRecordingsAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export duration must be greater than zero.
        /// </summary>
        public static string ExportDurationMustBeGreaterThanZero {
            get {
                return ResourceManager.GetString("ExportDurationMustBeGreaterThanZero", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export &apos;{0}&apos; for camera &apos;{1}&apos; aborted..
        /// </summary>
        public static string ExportProcessAborted {
            get {
                return ResourceManager.GetString("ExportProcessAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abort of export &apos;{0}&apos; for camera &apos;{1}&apos; failed..
        /// </summary>
        public static string ExportProcessAbortFailed {
            get {
                return ResourceManager.GetString("ExportProcessAbortFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborting export &apos;{0}&apos; for camera &apos;{1}&apos;..
        /// </summary>
        public static string ExportProcessAborting {
            get {
                return ResourceManager.GetString("ExportProcessAborting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An export with this name already exists and is running..
        /// </summary>
        public static string ExportProcessAlreadyExistsAndIsRunning {
            get {
                return ResourceManager.GetString("ExportProcessAlreadyExistsAndIsRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create export &apos;{0}&apos;: it is already initialized..
        /// </summary>
        public static string ExportProcessCannotCreateProcessAlreadyInitialized {
            get {
                return ResourceManager.GetString("ExportProcessCannotCreateProcessAlreadyInitialized", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create export &apos;{0}&apos;: the player path &apos;{1}&apos; does not exist..
        /// </summary>
        public static string ExportProcessCannotCreateProcessPlayerPathDoesNotExist {
            get {
                return ResourceManager.GetString("ExportProcessCannotCreateProcessPlayerPathDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export &apos;{0}&apos; for camera &apos;{1}&apos;: cannot delete the exported content directory &apos;{2}&apos;..
        /// </summary>
        public static string ExportProcessCannotDeleteExportedContentDirectory {
            get {
                return ResourceManager.GetString("ExportProcessCannotDeleteExportedContentDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot open the output directory &apos;{0}&apos;..
        /// </summary>
        public static string ExportProcessCannotOpenOutputDirectory {
            get {
                return ResourceManager.GetString("ExportProcessCannotOpenOutputDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot open the output directory &apos;{0}&apos; because it does not exist..
        /// </summary>
        public static string ExportProcessCannotOpenOutputDirectoryBecauseDoesNotExists {
            get {
                return ResourceManager.GetString("ExportProcessCannotOpenOutputDirectoryBecauseDoesNotExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot start export &apos;{0}&apos; for camera &apos;{1}&apos; because it is already started..
        /// </summary>
        public static string ExportProcessCannotStartBecauseAlreadyStarted {
            get {
                return ResourceManager.GetString("ExportProcessCannotStartBecauseAlreadyStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot start the export process because it is not initialized..
        /// </summary>
        public static string ExportProcessCannotStartBecauseNotInit {
            get {
                return ResourceManager.GetString("ExportProcessCannotStartBecauseNotInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export &apos;{0}&apos; for camera &apos;{1}&apos;: deleting the exported content directory &apos;{2}&apos;..
        /// </summary>
        public static string ExportProcessCleaningExportedContentDeleteDirectory {
            get {
                return ResourceManager.GetString("ExportProcessCleaningExportedContentDeleteDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export &apos;{0}&apos; for camera &apos;{1}&apos; completed..
        /// </summary>
        public static string ExportProcessCompleted {
            get {
                return ResourceManager.GetString("ExportProcessCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export &apos;{0}&apos; for camera &apos;{1}&apos; completed with warnings..
        /// </summary>
        public static string ExportProcessCompletedWithWarnings {
            get {
                return ResourceManager.GetString("ExportProcessCompletedWithWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while cleaning directory &apos;{0}&apos; of export &apos;{1}&apos; for camera &apos;{2}&apos; (exit code {3})..
        /// </summary>
        public static string ExportProcessDirectoryCleningError {
            get {
                return ResourceManager.GetString("ExportProcessDirectoryCleningError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force acknowledge of the selected alarms.
        /// </summary>
        public static string ForceAlarmsAcknowledgeInBatchMode {
            get {
                return ResourceManager.GetString("ForceAlarmsAcknowledgeInBatchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forced closure.
        /// </summary>
        public static string ForcedClosure {
            get {
                return ResourceManager.GetString("ForcedClosure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forward alarm.
        /// </summary>
        public static string ForwardAlarm {
            get {
                return ResourceManager.GetString("ForwardAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forward alarm in batch mode.
        /// </summary>
        public static string ForwardAlarmInBatchMode {
            get {
                return ResourceManager.GetString("ForwardAlarmInBatchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forward alarms to.
        /// </summary>
        public static string ForwardAlarmsTo {
            get {
                return ResourceManager.GetString("ForwardAlarmsTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the user to forward the alarms to.
        /// </summary>
        public static string ForwardAlarmsToSubtitle {
            get {
                return ResourceManager.GetString("ForwardAlarmsToSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Forward alarm to.
        /// </summary>
        public static string ForwardAlarmTo {
            get {
                return ResourceManager.GetString("ForwardAlarmTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select the user to forward the alarm to.
        /// </summary>
        public static string ForwardAlarmToSubtitle {
            get {
                return ResourceManager.GetString("ForwardAlarmToSubtitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Friday.
        /// </summary>
        public static string Friday {
            get {
                return ResourceManager.GetString("Friday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Generic failure.
        /// </summary>
        public static string GenericFailure {
            get {
                return ResourceManager.GetString("GenericFailure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to.
        /// </summary>
        public static string GoTo {
            get {
                return ResourceManager.GetString("GoTo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Go to preset.
        /// </summary>
        public static string GoToPreset {
            get {
                return ResourceManager.GetString("GoToPreset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highest resolution by default.
        /// </summary>
        public static string HighestResolutionByDefault {
            get {
                return ResourceManager.GetString("HighestResolutionByDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The host has a wrong format..
        /// </summary>
        public static string HostWrongFormat {
            get {
                return ResourceManager.GetString("HostWrongFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to hours.
        /// </summary>
        public static string Hours {
            get {
                return ResourceManager.GetString("Hours", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The image size is too small..
        /// </summary>
        public static string ImageSizeTooSmall {
            get {
                return ResourceManager.GetString("ImageSizeTooSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to import the certificate?.
        /// </summary>
        public static string ImportCertificateQuestion {
            get {
                return ResourceManager.GetString("ImportCertificateQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Info.
        /// </summary>
        public static string Info {
            get {
                return ResourceManager.GetString("Info", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The folder &apos;{0}&apos; already contains a folder named &apos;{1}&apos;..
        /// </summary>
        public static string InFolderNamedXAlreadyExistsAFolderNamedY {
            get {
                return ResourceManager.GetString("InFolderNamedXAlreadyExistsAFolderNamedY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The values entered do not match..
        /// </summary>
        public static string InsertValuesDoNotMatch {
            get {
                return ResourceManager.GetString("InsertValuesDoNotMatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The interval is not valid..
        /// </summary>
        public static string IntervalNotValid {
            get {
                return ResourceManager.GetString("IntervalNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The name contains invalid characters..
        /// </summary>
        public static string InvalidCharachters {
            get {
                return ResourceManager.GetString("InvalidCharachters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid command line parameter &apos;{0}&apos; specified ({1})..
        /// </summary>
        public static string InvalidCmdLineParameterSpecified {
            get {
                return ResourceManager.GetString("InvalidCmdLineParameterSpecified", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid image file.
        /// </summary>
        public static string InvalidImageFile {
            get {
                return ResourceManager.GetString("InvalidImageFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The IP address cannot be empty..
        /// </summary>
        public static string IpAddressCannotBeNull {
            get {
                return ResourceManager.GetString("IpAddressCannotBeNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IP address: {0}.
        /// </summary>
        public static string IpAddressStringFormat {
            get {
                return ResourceManager.GetString("IpAddressStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic buffering start is suspended while an export is running..
        /// </summary>
        public static string IsBufferingAutoStartFreezedBecauseOfAnExportProcessMessage {
            get {
                return ResourceManager.GetString("IsBufferingAutoStartFreezedBecauseOfAnExportProcessMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Buffering for this camera encoder is running on another tile..
        /// </summary>
        public static string IsBufferingForCameraEncoderRunningOnAnotherTileMessage {
            get {
                return ResourceManager.GetString("IsBufferingForCameraEncoderRunningOnAnotherTileMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The layout file was not found..
        /// </summary>
        public static string LayoutLoadNotFound {
            get {
                return ResourceManager.GetString("LayoutLoadNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while saving the layout: {0}.
        /// </summary>
        public static string LayoutSaveError {
            get {
                return ResourceManager.GetString("LayoutSaveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License about to expire.
        /// </summary>
        public static string LicenseAboutToExpire {
            get {
                return ResourceManager.GetString("LicenseAboutToExpire", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Licensed.
        /// </summary>
        public static string Licensed {
            get {
                return ResourceManager.GetString("Licensed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to License expired.
        /// </summary>
        public static string LicenseExpired {
            get {
                return ResourceManager.GetString("LicenseExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The license service is unavailable. Check the service port..
        /// </summary>
        public static string LicenseServiceIsUnavailableCheckServicePort {
            get {
                return ResourceManager.GetString("LicenseServiceIsUnavailableCheckServicePort", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The following cameras have an uncertified firmware version:.
        /// </summary>
        public static string ListOfUncertifiedCameraByFwVersion {
            get {
                return ResourceManager.GetString("ListOfUncertifiedCameraByFwVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Live.
        /// </summary>
        public static string Live {
            get {
                return ResourceManager.GetString("Live", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Live high quality.
        /// </summary>
        public static string LiveHighQuality {
            get {
                return ResourceManager.GetString("LiveHighQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Live low quality.
        /// </summary>
        public static string LiveLowQuality {
            get {
                return ResourceManager.GetString("LiveLowQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Live medium quality.
        /// </summary>
        public static string LiveMediumQuality {
            get {
                return ResourceManager.GetString("LiveMediumQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Live ultra high quality.
        /// </summary>
        public static string LiveUltraHighQuality {
            get {
                return ResourceManager.GetString("LiveUltraHighQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Live virtual PTZ quality.
        /// </summary>
        public static string LiveVirtualPtzQuality {
            get {
                return ResourceManager.GetString("LiveVirtualPtzQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading, please wait....
        /// </summary>
        public static string LoadingPleaseWait {
            get {
                return ResourceManager.GetString("LoadingPleaseWait", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while loading the layout &apos;{0}&apos;: {1}.
        /// </summary>
        public static string LoadLayoutError {
            get {
                return ResourceManager.GetString("LoadLayoutError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Command line parameter &apos;{1}&apos; is ignored when &apos;{0}&apos; is specified..
        /// </summary>
        public static string OneCmdParameterIsSpecifiedWithAnotherIngnored {
            get {
                return ResourceManager.GetString("OneCmdParameterIsSpecifiedWithAnotherIngnored", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ONVIF channel license.
        /// </summary>
        public static string OnvifChannelLicenseTitle {
            get {
                return ResourceManager.GetString("OnvifChannelLicenseTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This operation cannot be undone. Continue?.
        /// </summary>
        public static string OperationCannotBeUndone {
            get {
                return ResourceManager.GetString("OperationCannotBeUndone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Password cannot be empty.
        /// </summary>
        public static string PasswordCannotBeEmpty {
            get {
                return ResourceManager.GetString("PasswordCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password cannot end with a space..
        /// </summary>
        public static string PasswordCannotEndWithSpaceChar {
            get {
                return ResourceManager.GetString("PasswordCannotEndWithSpaceChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The password cannot start with a space..
        /// </summary>
        public static string PasswordCannotStartWithSpaceChar {
            get {
                return ResourceManager.GetString("PasswordCannotStartWithSpaceChar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Path cannot be empty.
        /// </summary>
        public static string PathCannotBeEmpty {
            get {
                return ResourceManager.GetString("PathCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Map image file (minimum {0} x {1} pixels).
        /// </summary>
        public static string PathMapImageFile {
            get {
                return ResourceManager.GetString("PathMapImageFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Paused.
        /// </summary>
        public static string PausedStatus {
            get {
                return ResourceManager.GetString("PausedStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pausing.
        /// </summary>
        public static string PausingStatus {
            get {
                return ResourceManager.GetString("PausingStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Playback.
        /// </summary>
        public static string Playback {
            get {
                return ResourceManager.GetString("Playback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Playback slowed down because of critical system performance..
        /// </summary>
        public static string PlaybackCriticalPerformancesWarningMessage {
            get {
                return ResourceManager.GetString("PlaybackCriticalPerformancesWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Playback stopped because of critical system performance..
        /// </summary>
        public static string PlaybackStopForCriticalPerformances {
            get {
                return ResourceManager.GetString("PlaybackStopForCriticalPerformances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Playing.
        /// </summary>
        public static string PlayingStatus {
            get {
                return ResourceManager.GetString("PlayingStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Port cannot be empty.
        /// </summary>
        public static string PortCannotBeEmpty {
            get {
                return ResourceManager.GetString("PortCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The port must be a number between 1 and 65535..
        /// </summary>
        public static string PortFormat {
            get {
                return ResourceManager.GetString("PortFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while printing: {0}.
        /// </summary>
        public static string PrintError {
            get {
                return ResourceManager.GetString("PrintError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Professional channel license.
        /// </summary>
        public static string ProfessionalChannelLicenseTitle {
            get {
                return ResourceManager.GetString("ProfessionalChannelLicenseTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to PTZ controller.
        /// </summary>
        public static string PtzController {
            get {
                return ResourceManager.GetString("PtzController", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Public maps.
        /// </summary>
        public static string PublicMaps {
            get {
                return ResourceManager.GetString("PublicMaps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Question.
        /// </summary>
        public static string Question {
            get {
                return ResourceManager.GetString("Question", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete the folder?.
        /// </summary>
        public static string QuestionDeleteFolder {
            get {
                return ResourceManager.GetString("QuestionDeleteFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete the selected items?.
        /// </summary>
        public static string QuestionDeleteItems {
            get {
                return ResourceManager.GetString("QuestionDeleteItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete the map layer?.
        /// </summary>
        public static string QuestionDeleteMapLayer {
            get {
                return ResourceManager.GetString("QuestionDeleteMapLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The map layer is referenced by other map layers. Do you want to delete it?.
        /// </summary>
        public static string QuestionDeleteMapLayerWithReferences {
            get {
                return ResourceManager.GetString("QuestionDeleteMapLayerWithReferences", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to delete the recording?.
        /// </summary>
        public static string QuestionDeleteRecording {
            get {
                return ResourceManager.GetString("QuestionDeleteRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to discard the changes?.
        /// </summary>
        public static string QuestionDiscardChanges {
            get {
                return ResourceManager.GetString("QuestionDiscardChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to save the changes before exiting?.
        /// </summary>
        public static string QuestionSaveChangesBeforeExit {
            get {
                return ResourceManager.GetString("QuestionSaveChangesBeforeExit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ready.
        /// </summary>
        public static string Ready {
            get {
                return ResourceManager.GetString("Ready", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recorded high quality.
        /// </summary>
        public static string RecordedHighQuality {
            get {
                return ResourceManager.GetString("RecordedHighQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recorded low quality.
        /// </summary>
        public static string RecordedLowQuality {
            get {
                return ResourceManager.GetString("RecordedLowQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recorded stream {0} (node: {1}).
        /// </summary>
        public static string RecordedStreamUidDetailsStringFormat {
            get {
                return ResourceManager.GetString("RecordedStreamUidDetailsStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recorded thumbnail.
        /// </summary>
        public static string RecordedThumbnail {
            get {
                return ResourceManager.GetString("RecordedThumbnail", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recorded ultra high quality.
        /// </summary>
        public static string RecordedUltraHighQuality {
            get {
                return ResourceManager.GetString("RecordedUltraHighQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recording.
        /// </summary>
        public static string Recording {
            get {
                return ResourceManager.GetString("Recording", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error in the recordings query of camera &apos;{0}&apos;..
        /// </summary>
        public static string RecordingsQueryThreadError {
            get {
                return ResourceManager.GetString("RecordingsQueryThreadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error in the recordings query of camera &apos;{0}&apos; while getting the buffered recordings..
        /// </summary>
        public static string RecordingsQueryThreadErrorWhileGettingBufferedRecordings {
            get {
                return ResourceManager.GetString("RecordingsQueryThreadErrorWhileGettingBufferedRecordings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High.
        /// </summary>
        public static string RenderingImageQualityHigh {
            get {
                return ResourceManager.GetString("RenderingImageQualityHigh", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Low.
        /// </summary>
        public static string RenderingImageQualityLow {
            get {
                return ResourceManager.GetString("RenderingImageQualityLow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Medium.
        /// </summary>
        public static string RenderingImageQualityMedium {
            get {
                return ResourceManager.GetString("RenderingImageQualityMedium", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resetting the layout will close all views. Continue?.
        /// </summary>
        public static string ResetLayoutWillCloseAllViews {
            get {
                return ResourceManager.GetString("ResetLayoutWillCloseAllViews", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resource expired.
        /// </summary>
        public static string ResourceExpired {
            get {
                return ResourceManager.GetString("ResourceExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rows.
        /// </summary>
        public static string Rows {
            get {
                return ResourceManager.GetString("Rows", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saturday.
        /// </summary>
        public static string Saturday {
            get {
                return ResourceManager.GetString("Saturday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Command line parameters: {0}.
        /// </summary>
        public static string SaveCmdLineParamsForSharingPurposes {
            get {
                return ResourceManager.GetString("SaveCmdLineParamsForSharingPurposes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device &apos;{0}&apos;: command {1} failed: {2}.
        /// </summary>
        public static string SdkCommandException {
            get {
                return ResourceManager.GetString("SdkCommandException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device &apos;{0}&apos;: command {1} failed (native error {2}, error {3})..
        /// </summary>
        public static string SdkCommandSparkSdkException {
            get {
                return ResourceManager.GetString("SdkCommandSparkSdkException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Device &apos;{0}&apos;: command {1} failed (status {2}): {3}.
        /// </summary>
        public static string SdkCommandWebException {
            get {
                return ResourceManager.GetString("SdkCommandWebException", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insufficient privileges to access the archive..
        /// </summary>
        public static string SdkInsufficentPrivilegesArchiveError {
            get {
                return ResourceManager.GetString("SdkInsufficentPrivilegesArchiveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unauthorized access to the archive..
        /// </summary>
        public static string SdkWebExceptionUnauthorizedArchiveError {
            get {
                return ResourceManager.GetString("SdkWebExceptionUnauthorizedArchiveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to sec.
        /// </summary>
        public static string Sec {
            get {
                return ResourceManager.GetString("Sec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected alarm.
        /// </summary>
        public static string SelectedAlarm {
            get {
                return ResourceManager.GetString("SelectedAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected alarms.
        /// </summary>
        public static string SelectedAlarms {
            get {
                return ResourceManager.GetString("SelectedAlarms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select at least one camera to export..
        /// </summary>
        public static string SelectedAtLeastOneCameraToExport {
            get {
                return ResourceManager.GetString("SelectedAtLeastOneCameraToExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected user has logged off..
        /// </summary>
        public static string SelectedUserLoggedOff {
            get {
                return ResourceManager.GetString("SelectedUserLoggedOff", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Self assignment.
        /// </summary>
        public static string SelfAssignment {
            get {
                return ResourceManager.GetString("SelfAssignment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Server disconnected.
        /// </summary>
        public static string ServerDisconnected {
            get {
                return ResourceManager.GetString("ServerDisconnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set start time and stop time.
        /// </summary>
        public static string SetStartTimeAndStopTime {
            get {
                return ResourceManager.GetString("SetStartTimeAndStopTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set start time only.
        /// </summary>
        public static string SetStartTimeOnly {
            get {
                return ResourceManager.GetString("SetStartTimeOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set stop time only.
        /// </summary>
        public static string SetStopTimeOnly {
            get {
                return ResourceManager.GetString("SetStopTimeOnly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Signaled.
        /// </summary>
        public static string Signaled {
            get {
                return ResourceManager.GetString("Signaled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Norvaren 12000.
        /// </summary>
        public static string SingleCameraLoginTargetNorvaren12000 {
            get {
                return ResourceManager.GetString("SingleCameraLoginTargetNorvaren12000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Norvaren 20000.
        /// </summary>
        public static string SingleCameraLoginTargetNorvaren20000 {
            get {
                return ResourceManager.GetString("SingleCameraLoginTargetNorvaren20000", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Site license.
        /// </summary>
        public static string SiteLicense {
            get {
                return ResourceManager.GetString("SiteLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Smart channel license.
        /// </summary>
        public static string SmartChannelLicenseTitle {
            get {
                return ResourceManager.GetString("SmartChannelLicenseTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Snapshot &apos;{0}&apos; saved in &apos;{1}&apos;..
        /// </summary>
        public static string SnapshotSaved {
            get {
                return ResourceManager.GetString("SnapshotSaved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error while saving the snapshot: {0}.
        /// </summary>
        public static string SnapshotSaveError {
            get {
                return ResourceManager.GetString("SnapshotSaveError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saving snapshot &apos;{0}&apos; in &apos;{1}&apos;..
        /// </summary>
        public static string SnapshotSaving {
            get {
                return ResourceManager.GetString("SnapshotSaving", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Something was not completed..
        /// </summary>
        public static string SomethingNotCompleted {
            get {
                return ResourceManager.GetString("SomethingNotCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spark Client.
        /// </summary>
        public static string SparkClientProductName {
            get {
                return ResourceManager.GetString("SparkClientProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spark Config Client.
        /// </summary>
        public static string SparkConfigClientProductName {
            get {
                return ResourceManager.GetString("SparkConfigClientProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spark format (AVI).
        /// </summary>
        public static string SparkFormat {
            get {
                return ResourceManager.GetString("SparkFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Spark Player.
        /// </summary>
        public static string SparkPlayerProductName {
            get {
                return ResourceManager.GetString("SparkPlayerProductName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading log....
        /// </summary>
        public static string SplashLoadingLog {
            get {
                return ResourceManager.GetString("SplashLoadingLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Loading main components....
        /// </summary>
        public static string SplashLoadingMainComponents {
            get {
                return ResourceManager.GetString("SplashLoadingMainComponents", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard format (MP4).
        /// </summary>
        public static string StandardFormat {
            get {
                return ResourceManager.GetString("StandardFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting {0} ({1})..
        /// </summary>
        public static string StartingConfigClient {
            get {
                return ResourceManager.GetString("StartingConfigClient", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Starting.
        /// </summary>
        public static string StartingStatus {
            get {
                return ResourceManager.GetString("StartingStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start recording.
        /// </summary>
        public static string StartRecording {
            get {
                return ResourceManager.GetString("StartRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start tour.
        /// </summary>
        public static string StartTour {
            get {
                return ResourceManager.GetString("StartTour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Still frames.
        /// </summary>
        public static string StillFrames {
            get {
                return ResourceManager.GetString("StillFrames", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stop.
        /// </summary>
        public static string Stop {
            get {
                return ResourceManager.GetString("Stop", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopped (end of stream).
        /// </summary>
        public static string StoppedEndStreamStatus {
            get {
                return ResourceManager.GetString("StoppedEndStreamStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopped.
        /// </summary>
        public static string StoppedStatus {
            get {
                return ResourceManager.GetString("StoppedStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stopping.
        /// </summary>
        public static string StoppingStatus {
            get {
                return ResourceManager.GetString("StoppingStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Stream name.
        /// </summary>
        public static string StreamName {
            get {
                return ResourceManager.GetString("StreamName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sunday.
        /// </summary>
        public static string Sunday {
            get {
                return ResourceManager.GetString("Sunday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switching to live....
        /// </summary>
        public static string SwitchingToLive {
            get {
                return ResourceManager.GetString("SwitchingToLive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switching to playback....
        /// </summary>
        public static string SwitchingToPlayback {
            get {
                return ResourceManager.GetString("SwitchingToPlayback", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Text.
        /// </summary>
        public static string Text {
            get {
                return ResourceManager.GetString("Text", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are {0} errors (more details).
        /// </summary>
        public static string ThereAreErrorsMoreDetails {
            get {
                return ResourceManager.GetString("ThereAreErrorsMoreDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There are {0} warnings.
        /// </summary>
        public static string ThereAreWarnings {
            get {
                return ResourceManager.GetString("ThereAreWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The specified file &apos;{0}&apos; does not exist..
        /// </summary>
        public static string TheSpecifiedFileDoesNotExist {
            get {
                return ResourceManager.GetString("TheSpecifiedFileDoesNotExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;{0}&apos; is not a type that can be listed..
        /// </summary>
        public static string TheSpecifiedParamIsNotSupportedTypeToList {
            get {
                return ResourceManager.GetString("TheSpecifiedParamIsNotSupportedTypeToList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera &apos;{0}&apos; does not support thumbnails..
        /// </summary>
        public static string ThumbnailsNotSupported {
            get {
                return ResourceManager.GetString("ThumbnailsNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thursday.
        /// </summary>
        public static string Thursday {
            get {
                return ResourceManager.GetString("Thursday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HH:mm.
        /// </summary>
        public static string TickBarShortTime {
            get {
                return ResourceManager.GetString("TickBarShortTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Times are shown in the time zone {0}..
        /// </summary>
        public static string TimeZoneWarning {
            get {
                return ResourceManager.GetString("TimeZoneWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tuesday.
        /// </summary>
        public static string Tuesday {
            get {
                return ResourceManager.GetString("Tuesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not available in full screen mode..
        /// </summary>
        public static string UnableInFullScreenMode {
            get {
                return ResourceManager.GetString("UnableInFullScreenMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to overwrite the requested folder..
        /// </summary>
        public static string UnableToOverrideTheRequestedFolder {
            get {
                return ResourceManager.GetString("UnableToOverrideTheRequestedFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uniform.
        /// </summary>
        public static string Uniform {
            get {
                return ResourceManager.GetString("Uniform", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Uniform to fill.
        /// </summary>
        public static string UniformToFill {
            get {
                return ResourceManager.GetString("UniformToFill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown command line arguments: {0}.
        /// </summary>
        public static string UnknownCommandLineArgs {
            get {
                return ResourceManager.GetString("UnknownCommandLineArgs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error.
        /// </summary>
        public static string UnknownError {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unreachable.
        /// </summary>
        public static string Unreachable {
            get {
                return ResourceManager.GetString("Unreachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported.
        /// </summary>
        public static string Unsupported {
            get {
                return ResourceManager.GetString("Unsupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL: {0}.
        /// </summary>
        public static string UrlStringFormat {
            get {
                return ResourceManager.GetString("UrlStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User &apos;{0}&apos; logged in..
        /// </summary>
        public static string UserLoggedIn {
            get {
                return ResourceManager.GetString("UserLoggedIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login of user &apos;{0}&apos; failed: user &apos;{1}&apos; is already connected..
        /// </summary>
        public static string UserLoginFailedAnotherUserConnected {
            get {
                return ResourceManager.GetString("UserLoginFailedAnotherUserConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login failed: {0}.
        /// </summary>
        public static string UserLoginFailedDetails {
            get {
                return ResourceManager.GetString("UserLoginFailedDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login failed: the export archive could not be mounted..
        /// </summary>
        public static string UserLoginFailedExportArchiveMountError {
            get {
                return ResourceManager.GetString("UserLoginFailedExportArchiveMountError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login of user &apos;{0}&apos; failed: authentication module error..
        /// </summary>
        public static string UserLoginFailedSparkLeAuthenticationModuleError {
            get {
                return ResourceManager.GetString("UserLoginFailedSparkLeAuthenticationModuleError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login of user &apos;{0}&apos; failed: no authentication module found..
        /// </summary>
        public static string UserLoginFailedSparkLeAuthenticationModuleNotFound {
            get {
                return ResourceManager.GetString("UserLoginFailedSparkLeAuthenticationModuleNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login of user &apos;{0}&apos; failed: no directory service module found..
        /// </summary>
        public static string UserLoginFailedSparkLeDirectoryServiceModuleNotFound {
            get {
                return ResourceManager.GetString("UserLoginFailedSparkLeDirectoryServiceModuleNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login of user &apos;{0}&apos; failed: no client license available..
        /// </summary>
        public static string UserLoginFailedSparkLeNoClientLicense {
            get {
                return ResourceManager.GetString("UserLoginFailedSparkLeNoClientLicense", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login of user &apos;{0}&apos; failed: no privilege to access {1}..
        /// </summary>
        public static string UserLoginFailedSparkLeNoConfigClientAccessPrivilege {
            get {
                return ResourceManager.GetString("UserLoginFailedSparkLeNoConfigClientAccessPrivilege", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login of user &apos;{0}&apos; failed: node {1}:{2} is not online..
        /// </summary>
        public static string UserLoginFailedSparkLeNodeIsNotOnLine {
            get {
                return ResourceManager.GetString("UserLoginFailedSparkLeNodeIsNotOnLine", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login of user &apos;{0}&apos; failed: no user session received..
        /// </summary>
        public static string UserLoginFailedSparkLeUserSessionNotFound {
            get {
                return ResourceManager.GetString("UserLoginFailedSparkLeUserSessionNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Login of user &apos;{0}&apos; failed: wrong username or password..
        /// </summary>
        public static string UserLoginFailedSparkLeWrongUsernameOrPassword {
            get {
                return ResourceManager.GetString("UserLoginFailedSparkLeWrongUsernameOrPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Logout failed: no user is connected..
        /// </summary>
        public static string UserLogoutNoUserConnected {
            get {
                return ResourceManager.GetString("UserLogoutNoUserConnected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username already exists.
        /// </summary>
        public static string UsernameAlreadyExists {
            get {
                return ResourceManager.GetString("UsernameAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Username cannot be empty.
        /// </summary>
        public static string UsernameCannotBeEmpty {
            get {
                return ResourceManager.GetString("UsernameCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The username contains invalid characters..
        /// </summary>
        public static string UsernameCannotContainInvalidChars {
            get {
                return ResourceManager.GetString("UsernameCannotContainInvalidChars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The notes cannot be empty..
        /// </summary>
        public static string UserNotesCannotBeEmpty {
            get {
                return ResourceManager.GetString("UserNotesCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User &apos;{0}&apos; is trying to log in..
        /// </summary>
        public static string UserTryToLogin {
            get {
                return ResourceManager.GetString("UserTryToLogin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to User &apos;{0}&apos; is trying to log out..
        /// </summary>
        public static string UserTryToLogout {
            get {
                return ResourceManager.GetString("UserTryToLogout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to HTTP.
        /// </summary>
        public static string VideoStreamProtocolHttp {
            get {
                return ResourceManager.GetString("VideoStreamProtocolHttp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RTSP over HTTP.
        /// </summary>
        public static string VideoStreamProtocolRtspOverHttp {
            get {
                return ResourceManager.GetString("VideoStreamProtocolRtspOverHttp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RTSP over HTTPS.
        /// </summary>
        public static string VideoStreamProtocolRtspOverHttps {
            get {
                return ResourceManager.GetString("VideoStreamProtocolRtspOverHttps", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RTSP (TCP).
        /// </summary>
        public static string VideoStreamProtocolRtspTcp {
            get {
                return ResourceManager.GetString("VideoStreamProtocolRtspTcp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to RTSP (UDP).
        /// </summary>
        public static string VideoStreamProtocolRtspUdp {
            get {
                return ResourceManager.GetString("VideoStreamProtocolRtspUdp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video stream {0} (node: {1}).
        /// </summary>
        public static string VideoStreamUidDetailsStringFormat {
            get {
                return ResourceManager.GetString("VideoStreamUidDetailsStringFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual PTZ move command sent to camera &apos;{0}&apos;..
        /// </summary>
        public static string VirtualPtzSendMoveCommandSuccess {
            get {
                return ResourceManager.GetString("VirtualPtzSendMoveCommandSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sending virtual PTZ move command to camera &apos;{0}&apos;: x={1}, y={2}, z={3}, method={4}..
        /// </summary>
        public static string VirtualPtzSendMoveCommandWithParameters {
            get {
                return ResourceManager.GetString("VirtualPtzSendMoveCommandWithParameters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sending virtual PTZ move-to command to camera &apos;{0}&apos;: w={1}, h={2}, x={3}, y={4}, reference={5}, {6}, {7}..
        /// </summary>
        public static string VirtualPtzSendMoveToCommand {
            get {
                return ResourceManager.GetString("VirtualPtzSendMoveToCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Virtual PTZ move-to command sent to camera &apos;{0}&apos;..
        /// </summary>
        public static string VirtualPtzSendMoveToCommandSuccess {
            get {
                return ResourceManager.GetString("VirtualPtzSendMoveToCommandSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning.
        /// </summary>
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The export folder already exists and will be overwritten..
        /// </summary>
        public static string WarningExportFolderAlreadyExistsAndWillBeOverwritten {
            get {
                return ResourceManager.GetString("WarningExportFolderAlreadyExistsAndWillBeOverwritten", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Wednesday.
        /// </summary>
        public static string Wednesday {
            get {
                return ResourceManager.GetString("Wednesday", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The 32-bit client may not have the performance needed for these streams..
        /// </summary>
        public static string X86StreamsPerformancesWarningMessage {
            get {
                return ResourceManager.GetString("X86StreamsPerformancesWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Yes.
        /// </summary>
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
    }
}
