namespace Spark.Localization {
    public partial class Strings {
        
        /// <summary>
        ///   Looks up a localized string similar to Cleaning exported content.
        /// </summary>
        public static string ExportProcessErrorCleaningExportedContent {
            get {
                return ResourceManager.GetString("ExportProcessErrorCleaningExportedContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera &apos;{0}&apos;.
        /// </summary>
        public static string ExportProcessErrorFromCamera {
            get {
                return ResourceManager.GetString("ExportProcessErrorFromCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No recordings found in this time interval..
        /// </summary>
        public static string ExportProcessErrorNoRecordingsFoundIntoTheTimeInterval {
            get {
                return ResourceManager.GetString("ExportProcessErrorNoRecordingsFoundIntoTheTimeInterval", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to While creating export tasks.
        /// </summary>
        public static string ExportProcessErrorWhileCreatingExportTasks {
            get {
                return ResourceManager.GetString("ExportProcessErrorWhileCreatingExportTasks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to export camera player files..
        /// </summary>
        public static string ExportProcessErrorWhileCreatingExportTasksExportPlayerFilesIssue {
            get {
                return ResourceManager.GetString("ExportProcessErrorWhileCreatingExportTasksExportPlayerFilesIssue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to While creating export tasks for quality.
        /// </summary>
        public static string ExportProcessErrorWhileCreatingExportTasksForQuality {
            get {
                return ResourceManager.GetString("ExportProcessErrorWhileCreatingExportTasksForQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to : Attempted to create export tasks for Quality=&apos;{0}&apos; fps=&apos;{1}&apos; Recording selection=&apos;{2}&apos;.
        /// </summary>
        public static string ExportProcessErrorWhileCreatingExportTasksForQualityAttempt {
            get {
                return ResourceManager.GetString("ExportProcessErrorWhileCreatingExportTasksForQualityAttempt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to While estimating recording size.
        /// </summary>
        public static string ExportProcessErrorWhileEstimatingRecordingSize {
            get {
                return ResourceManager.GetString("ExportProcessErrorWhileEstimatingRecordingSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to while finalizing export.
        /// </summary>
        public static string ExportProcessErrorWhileFinalizingExport {
            get {
                return ResourceManager.GetString("ExportProcessErrorWhileFinalizingExport", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The export completed but we failed to move exported files from temporary folder to user selected one. Please open the log file and report this issue to your system administrator..
        /// </summary>
        public static string ExportProcessErrorWhileFinalizingExportMessageForUsers {
            get {
                return ResourceManager.GetString("ExportProcessErrorWhileFinalizingExportMessageForUsers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 
        ///Exported content has been deleted from destination folder..
        /// </summary>
        public static string ExportProcessExportedContentDirectoryDeleted {
            get {
                return ResourceManager.GetString("ExportProcessExportedContentDirectoryDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export process failed.
        /// </summary>
        public static string ExportProcessFailed {
            get {
                return ResourceManager.GetString("ExportProcessFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export process failed after all attempts.
        /// </summary>
        public static string ExportProcessFailedAfterAllAttempts {
            get {
                return ResourceManager.GetString("ExportProcessFailedAfterAllAttempts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export process failed after retry.
        /// </summary>
        public static string ExportProcessFailedAfterRetryAttempt {
            get {
                return ResourceManager.GetString("ExportProcessFailedAfterRetryAttempt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Audio codec not supported by the container format.
        /// </summary>
        public static string ExportProcessFailedAudioCodecNotSupportedByFormat {
            get {
                return ResourceManager.GetString("ExportProcessFailedAudioCodecNotSupportedByFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application has been stopped.
        /// </summary>
        public static string ExportProcessFailedBecauseAppWhereStopped {
            get {
                return ResourceManager.GetString("ExportProcessFailedBecauseAppWhereStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination folder device is not available.
        /// </summary>
        public static string ExportProcessFailedBecauseDestinationDeviceIsNotAvailable {
            get {
                return ResourceManager.GetString("ExportProcessFailedBecauseDestinationDeviceIsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not enough space available on the destination.
        /// </summary>
        public static string ExportProcessFailedBecauseNotEnoughSpaceLeft {
            get {
                return ResourceManager.GetString("ExportProcessFailedBecauseNotEnoughSpaceLeft", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Out of memory.
        /// </summary>
        public static string ExportProcessFailedBecauseOutOfMemory {
            get {
                return ResourceManager.GetString("ExportProcessFailedBecauseOutOfMemory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recorded stream export rights lost.
        /// </summary>
        public static string ExportProcessFailedBecauseRecordedStreamExportPrivilegeWasLost {
            get {
                return ResourceManager.GetString("ExportProcessFailedBecauseRecordedStreamExportPrivilegeWasLost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recorded stream is expired.
        /// </summary>
        public static string ExportProcessFailedBecauseRecordedStreamIsExpired {
            get {
                return ResourceManager.GetString("ExportProcessFailedBecauseRecordedStreamIsExpired", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination path is too long.
        /// </summary>
        public static string ExportProcessFailedDestinationPathTooLong {
            get {
                return ResourceManager.GetString("ExportProcessFailedDestinationPathTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Not enough bandwidth.
        /// </summary>
        public static string ExportProcessFailedNotEnoughBandwidth {
            get {
                return ResourceManager.GetString("ExportProcessFailedNotEnoughBandwidth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No rights to write; try to run app as administrator or choose a different export folder.
        /// </summary>
        public static string ExportProcessFailedNoWritePermission {
            get {
                return ResourceManager.GetString("ExportProcessFailedNoWritePermission", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recording is corrupted.
        /// </summary>
        public static string ExportProcessFailedRecordingCorrupted {
            get {
                return ResourceManager.GetString("ExportProcessFailedRecordingCorrupted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Recording is not present anymore.
        /// </summary>
        public static string ExportProcessFailedRecordingNotPresentAnymore {
            get {
                return ResourceManager.GetString("ExportProcessFailedRecordingNotPresentAnymore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to start one of export tasks.
        /// </summary>
        public static string ExportProcessFailedToStartATask {
            get {
                return ResourceManager.GetString("ExportProcessFailedToStartATask", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Video codec not supported by the container format.
        /// </summary>
        public static string ExportProcessFailedVideoCodecNotSupportedByFormat {
            get {
                return ResourceManager.GetString("ExportProcessFailedVideoCodecNotSupportedByFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export process in progress.
        /// </summary>
        public static string ExportProcessInProgress {
            get {
                return ResourceManager.GetString("ExportProcessInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (with warning).
        /// </summary>
        public static string ExportProcessInProgressWithWarnings {
            get {
                return ResourceManager.GetString("ExportProcessInProgressWithWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export process is experiencing critical performances.
        /// </summary>
        public static string ExportProcessIsInCriticalPerformances {
            get {
                return ResourceManager.GetString("ExportProcessIsInCriticalPerformances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Warning; not enough free space on device..
        /// </summary>
        public static string ExportProcessLessFreeSpaceAvailable {
            get {
                return ResourceManager.GetString("ExportProcessLessFreeSpaceAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Abort.
        /// </summary>
        public static string ExportProcessLessFreeSpaceAvailableAbortProcess {
            get {
                return ResourceManager.GetString("ExportProcessLessFreeSpaceAvailableAbortProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Continue.
        /// </summary>
        public static string ExportProcessLessFreeSpaceAvailableContinueAnyway {
            get {
                return ResourceManager.GetString("ExportProcessLessFreeSpaceAvailableContinueAnyway", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do you want to continue?.
        /// </summary>
        public static string ExportProcessLessFreeSpaceAvailableContinueAnywayQuestion {
            get {
                return ResourceManager.GetString("ExportProcessLessFreeSpaceAvailableContinueAnywayQuestion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to could not create the export process instance.
        /// </summary>
        public static string ExportProcessManagerCannotCreateExportProcess {
            get {
                return ResourceManager.GetString("ExportProcessManagerCannotCreateExportProcess", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot enqueue &quot;{0}&quot; export process because another export process with the same Id is running or processed, or an export with same name is in progress or is successfully completed into the target directory..
        /// </summary>
        public static string ExportProcessManagerCannotEnqueueExportProcessIdOrNameAndDestinationFolderAlreadyExists {
            get {
                return ResourceManager.GetString("ExportProcessManagerCannotEnqueueExportProcessIdOrNameAndDestinationFolderAlreadyExists", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot enqueue &quot;{0}&quot; export process because another export process with the same name is in progress or is successfully completed into the target directory..
        /// </summary>
        public static string ExportProcessManagerCannotEnqueueExportProcessNameAlreadyExistsIntoDestinationFolder {
            get {
                return ResourceManager.GetString("ExportProcessManagerCannotEnqueueExportProcessNameAlreadyExistsIntoDestinationFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot enqueue &quot;{0}&quot; export process because of a name generated from browse action that contains invalid path characters..
        /// </summary>
        public static string ExportProcessManagerCannotEnqueueExportProcessNameContainsInvalidPathChars {
            get {
                return ResourceManager.GetString("ExportProcessManagerCannotEnqueueExportProcessNameContainsInvalidPathChars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some of the selected cameras have already some ongoing export processes. Please wait the end of the export and then retry. 
        ///If you want to retry the export without waiting for the processes to finish, you can abort them and then retry..
        /// </summary>
        public static string ExportProcessManagerCannotEnqueueExportProcessNoMediaSourceEncodersSelected {
            get {
                return ResourceManager.GetString("ExportProcessManagerCannotEnqueueExportProcessNoMediaSourceEncodersSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot enqueue &quot;{0}&quot; export process because the input parameter is a null reference..
        /// </summary>
        public static string ExportProcessManagerCannotEnqueueExportProcessParametersNull {
            get {
                return ResourceManager.GetString("ExportProcessManagerCannotEnqueueExportProcessParametersNull", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot remove &quot;{0}&quot; export process because its internal status is &quot;{1}&quot;..
        /// </summary>
        public static string ExportProcessManagerCannotRemoveExportProcessBecauseOfTheStatus {
            get {
                return ResourceManager.GetString("ExportProcessManagerCannotRemoveExportProcessBecauseOfTheStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to One or more exports could not be aborted..
        /// </summary>
        public static string ExportProcessManagerErrorAbortingAllExportProcesses {
            get {
                return ResourceManager.GetString("ExportProcessManagerErrorAbortingAllExportProcesses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to find an export process with id &quot;{0}&quot;..
        /// </summary>
        public static string ExportProcessManagerExportProcessNotFound {
            get {
                return ResourceManager.GetString("ExportProcessManagerExportProcessNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An export process with the same name or same name and destination directory already exists..
        /// </summary>
        public static string ExportProcessNameAlreadyExist {
            get {
                return ResourceManager.GetString("ExportProcessNameAlreadyExist", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completed.
        /// </summary>
        public static string ExportProcessNameCompleted {
            get {
                return ResourceManager.GetString("ExportProcessNameCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Completed with warning.
        /// </summary>
        public static string ExportProcessNameCompletedWithWarnings {
            get {
                return ResourceManager.GetString("ExportProcessNameCompletedWithWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed.
        /// </summary>
        public static string ExportProcessNameFailed {
            get {
                return ResourceManager.GetString("ExportProcessNameFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The path is very long, please change the name of the file to shorten this path..
        /// </summary>
        public static string ExportProcessPathAndNameAreTooLong {
            get {
                return ResourceManager.GetString("ExportProcessPathAndNameAreTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retry failed.
        /// </summary>
        public static string ExportProcessRetryFailed {
            get {
                return ResourceManager.GetString("ExportProcessRetryFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retrying export.
        /// </summary>
        public static string ExportProcessRetrying {
            get {
                return ResourceManager.GetString("ExportProcessRetrying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to start an export in progress for task Id &apos;{0}&apos; with the following error is &apos;{1}&apos;.
        /// </summary>
        public static string ExportProcessStartExportTaskFailed {
            get {
                return ResourceManager.GetString("ExportProcessStartExportTaskFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Could not start export for one or more cameras.
        /// </summary>
        public static string ExportProcessStartFailed {
            get {
                return ResourceManager.GetString("ExportProcessStartFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export is starting..
        /// </summary>
        public static string ExportProcessStarting {
            get {
                return ResourceManager.GetString("ExportProcessStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred during export. Please retry export later..
        /// </summary>
        public static string ExportProcessStartRetrying {
            get {
                return ResourceManager.GetString("ExportProcessStartRetrying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected path refers to an unsupported drive type..
        /// </summary>
        public static string ExportProcessTheSelectedPathIsIntoAnUnsupportedDrive {
            get {
                return ResourceManager.GetString("ExportProcessTheSelectedPathIsIntoAnUnsupportedDrive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected path is too long..
        /// </summary>
        public static string ExportProcessTheSelectedPathIsTooLong {
            get {
                return ResourceManager.GetString("ExportProcessTheSelectedPathIsTooLong", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your account do not have enough rights to write in the destination folder..
        /// </summary>
        public static string ExportProcessUserHasNotTheRightsToWriteOnSelectedFolder {
            get {
                return ResourceManager.GetString("ExportProcessUserHasNotTheRightsToWriteOnSelectedFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exports.
        /// </summary>
        public static string Exports {
            get {
                return ResourceManager.GetString("Exports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highest Quality.
        /// </summary>
        public static string ExportScaleFactorSpeedHighQuality {
            get {
                return ResourceManager.GetString("ExportScaleFactorSpeedHighQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Lowest Quality.
        /// </summary>
        public static string ExportScaleFactorSpeedLowQuality {
            get {
                return ResourceManager.GetString("ExportScaleFactorSpeedLowQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export start time.
        /// </summary>
        public static string ExportStartTime {
            get {
                return ResourceManager.GetString("ExportStartTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export system log.
        /// </summary>
        public static string ExportSystemLog {
            get {
                return ResourceManager.GetString("ExportSystemLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task aborted.
        /// </summary>
        public static string ExportTaskAborted {
            get {
                return ResourceManager.GetString("ExportTaskAborted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task abort failed.
        /// </summary>
        public static string ExportTaskAbortFailed {
            get {
                return ResourceManager.GetString("ExportTaskAbortFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Aborting export.
        /// </summary>
        public static string ExportTaskAborting {
            get {
                return ResourceManager.GetString("ExportTaskAborting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Too many lost frames.
        /// </summary>
        public static string ExportTaskCameraDownloadCriticalPerformances {
            get {
                return ResourceManager.GetString("ExportTaskCameraDownloadCriticalPerformances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was an error creating &apos;{0}&apos;.
        /// </summary>
        public static string ExportTaskCameraDownloadError {
            get {
                return ResourceManager.GetString("ExportTaskCameraDownloadError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export gone into pause due to predicted system overload..
        /// </summary>
        public static string ExportTaskCameraDownloadPausedForCriticalPerformances {
            get {
                return ResourceManager.GetString("ExportTaskCameraDownloadPausedForCriticalPerformances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export resumed after suspension due to predicted system overload..
        /// </summary>
        public static string ExportTaskCameraDownloadResumedForCriticalPerformances {
            get {
                return ResourceManager.GetString("ExportTaskCameraDownloadResumedForCriticalPerformances", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was an error while accessing the camera &apos;{0}&apos;.
        /// </summary>
        public static string ExportTaskCameraError {
            get {
                return ResourceManager.GetString("ExportTaskCameraError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task cannot be aborted because you must first initialize it using the &apos;InitializeAsync&apos; method..
        /// </summary>
        public static string ExportTaskCannotAbortBecauseNotInit {
            get {
                return ResourceManager.GetString("ExportTaskCannotAbortBecauseNotInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create the buffered IArchiveCamera..
        /// </summary>
        public static string ExportTaskCannotCreateBufferedIArchiveCamera {
            get {
                return ResourceManager.GetString("ExportTaskCannotCreateBufferedIArchiveCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot create the IArchiveCamera..
        /// </summary>
        public static string ExportTaskCannotCreateIArchiveCamera {
            get {
                return ResourceManager.GetString("ExportTaskCannotCreateIArchiveCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot start exporting for task Id &apos;{0}&apos; because it is already started..
        /// </summary>
        public static string ExportTaskCannotStartBecauseAlreadyStarted {
            get {
                return ResourceManager.GetString("ExportTaskCannotStartBecauseAlreadyStarted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot start exporting for task Id &apos;{0}&apos; because you must first initialize it using the &apos;InitializeAsync&apos; method..
        /// </summary>
        public static string ExportTaskCannotStartBecauseNotInit {
            get {
                return ResourceManager.GetString("ExportTaskCannotStartBecauseNotInit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task completed.
        /// </summary>
        public static string ExportTaskCompleted {
            get {
                return ResourceManager.GetString("ExportTaskCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task completed with warnings.
        /// </summary>
        public static string ExportTaskCompletedWithWarnings {
            get {
                return ResourceManager.GetString("ExportTaskCompletedWithWarnings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to There was an error cleaning export temporary directory..
        /// </summary>
        public static string ExportTaskErrorCleaningExportedContent {
            get {
                return ResourceManager.GetString("ExportTaskErrorCleaningExportedContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task failed.
        /// </summary>
        public static string ExportTaskFailed {
            get {
                return ResourceManager.GetString("ExportTaskFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task failed after retry.
        /// </summary>
        public static string ExportTaskFailedAfterRetryAttempt {
            get {
                return ResourceManager.GetString("ExportTaskFailedAfterRetryAttempt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task failed after retrying all the attempts.
        /// </summary>
        public static string ExportTaskFailedAfterRetryingAllTheAttempts {
            get {
                return ResourceManager.GetString("ExportTaskFailedAfterRetryingAllTheAttempts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application was stopped..
        /// </summary>
        public static string ExportTaskFailedBecauseAppWhereStopped {
            get {
                return ResourceManager.GetString("ExportTaskFailedBecauseAppWhereStopped", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera is unreachable..
        /// </summary>
        public static string ExportTaskFailedBecauseCameraIsUnreachable {
            get {
                return ResourceManager.GetString("ExportTaskFailedBecauseCameraIsUnreachable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Destination device is not available.
        /// </summary>
        public static string ExportTaskFailedBecauseDestinationDeviceIsNotAvailable {
            get {
                return ResourceManager.GetString("ExportTaskFailedBecauseDestinationDeviceIsNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task in progress.
        /// </summary>
        public static string ExportTaskInProgress {
            get {
                return ResourceManager.GetString("ExportTaskInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task in progress with warnings.
        /// </summary>
        public static string ExportTaskInProgressWithWarning {
            get {
                return ResourceManager.GetString("ExportTaskInProgressWithWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retry export failed.
        /// </summary>
        public static string ExportTaskRetryFailed {
            get {
                return ResourceManager.GetString("ExportTaskRetryFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retrying export.
        /// </summary>
        public static string ExportTaskRetrying {
            get {
                return ResourceManager.GetString("ExportTaskRetrying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retrying export because camera is ready..
        /// </summary>
        public static string ExportTaskRetryingOnCameraReady {
            get {
                return ResourceManager.GetString("ExportTaskRetryingOnCameraReady", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task start failed.
        /// </summary>
        public static string ExportTaskStartFailed {
            get {
                return ResourceManager.GetString("ExportTaskStartFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task is starting..
        /// </summary>
        public static string ExportTaskStarting {
            get {
                return ResourceManager.GetString("ExportTaskStarting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export task will start again.
        /// </summary>
        public static string ExportTaskStartRetrying {
            get {
                return ResourceManager.GetString("ExportTaskStartRetrying", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ...to csv.
        /// </summary>
        public static string ExportToCsv {
            get {
                return ResourceManager.GetString("ExportToCsv", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ...but failed operations are logged in details in this LRF batch.
        /// </summary>
        public static string ExtendedExportFailedDetailedLog {
            get {
                return ResourceManager.GetString("ExtendedExportFailedDetailedLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed.
        /// </summary>
        public static string Failed {
            get {
                return ResourceManager.GetString("Failed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed getting camera profile information.
        /// </summary>
        public static string FailedGettingCameraProfileInformation {
            get {
                return ResourceManager.GetString("FailedGettingCameraProfileInformation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed loading log.
        /// </summary>
        public static string FailedLoadingLog {
            get {
                return ResourceManager.GetString("FailedLoadingLog", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to add camera in command line repository.
        /// </summary>
        public static string FailedToAddCameraToCmdLineRepository {
            get {
                return ResourceManager.GetString("FailedToAddCameraToCmdLineRepository", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to add entry &apos;{0}&apos; to zip file &apos;{1}&apos;.
        /// </summary>
        public static string FailedToAddEntryToZipFile {
            get {
                return ResourceManager.GetString("FailedToAddEntryToZipFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to add just created quantum into folder.
        /// </summary>
        public static string FailedToAddJustCreatedQuantoIntoFolder {
            get {
                return ResourceManager.GetString("FailedToAddJustCreatedQuantoIntoFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to add new folder to configuration.
        /// </summary>
        public static string FailedToAddNewFolderToConfiguration {
            get {
                return ResourceManager.GetString("FailedToAddNewFolderToConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to add new map layer to configuration.
        /// </summary>
        public static string FailedToAddNewMapLayerToConfiguration {
            get {
                return ResourceManager.GetString("FailedToAddNewMapLayerToConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to add new quad to configuration.
        /// </summary>
        public static string FailedToAddNewQuadToConfiguration {
            get {
                return ResourceManager.GetString("FailedToAddNewQuadToConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to add onthe flying created camera to onthe flying created quad.
        /// </summary>
        public static string FailedToAddOntheflyCreatedCameraToOntheFlyCreatedQuad {
            get {
                return ResourceManager.GetString("FailedToAddOntheflyCreatedCameraToOntheFlyCreatedQuad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot modify or delete custom views or folders because activation of an additional feature module has expired.
        /// </summary>
        public static string FailedToApplyChangesDueToRemoteModuleExpiration {
            get {
                return ResourceManager.GetString("FailedToApplyChangesDueToRemoteModuleExpiration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to apply command line parameter.
        /// </summary>
        public static string FailedToApplyCommandLineParameter {
            get {
                return ResourceManager.GetString("FailedToApplyCommandLineParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to change speed.
        /// </summary>
        public static string FailedToChangeSpeed {
            get {
                return ResourceManager.GetString("FailedToChangeSpeed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to connect selected camera.
        /// </summary>
        public static string FailedToConnectSelectedCamera {
            get {
                return ResourceManager.GetString("FailedToConnectSelectedCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to failed to connect to NTP server.
        /// </summary>
        public static string FailedToConnectToNtpServer {
            get {
                return ResourceManager.GetString("FailedToConnectToNtpServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to construct camera on the fly.
        /// </summary>
        public static string FailedToConstructCameraOnTheFly {
            get {
                return ResourceManager.GetString("FailedToConstructCameraOnTheFly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to convert IRepositoryService in Spark.Library.Server.IRepositoryService.
        /// </summary>
        public static string FailedToConvertTheRepositoryContext {
            get {
                return ResourceManager.GetString("FailedToConvertTheRepositoryContext", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to create directory.
        /// </summary>
        public static string FailedToCreateDirectory {
            get {
                return ResourceManager.GetString("FailedToCreateDirectory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to create new camera instance on the fly.
        /// </summary>
        public static string FailedToCreateNewCameraInstanceOnTheFly {
            get {
                return ResourceManager.GetString("FailedToCreateNewCameraInstanceOnTheFly", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to create new instance of type &apos;{0}&apos;.
        /// </summary>
        public static string FailedToCreateNewInstanceOfType {
            get {
                return ResourceManager.GetString("FailedToCreateNewInstanceOfType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to failed to dispose.
        /// </summary>
        public static string FailedToDispose {
            get {
                return ResourceManager.GetString("FailedToDispose", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to dock content. Error in ContentDetails.
        /// </summary>
        public static string FailedToDockContentDetails {
            get {
                return ResourceManager.GetString("FailedToDockContentDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to dock content. No elements found.
        /// </summary>
        public static string FailedToDockContenteNoElementsFound {
            get {
                return ResourceManager.GetString("FailedToDockContenteNoElementsFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to execute recording control interface.
        /// </summary>
        public static string FailedToExecuteRecordingControl {
            get {
                return ResourceManager.GetString("FailedToExecuteRecordingControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to get AbstractCameraViewModel object from tile.
        /// </summary>
        public static string FailedToGetAbstractCameraViewModelFromTile {
            get {
                return ResourceManager.GetString("FailedToGetAbstractCameraViewModelFromTile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed get camera brand from repository.
        /// </summary>
        public static string FailedToGetCameraBrandFromRepository {
            get {
                return ResourceManager.GetString("FailedToGetCameraBrandFromRepository", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed get the camera kinds list.
        /// </summary>
        public static string FailedToGetCameraKindsList {
            get {
                return ResourceManager.GetString("FailedToGetCameraKindsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to get frame.
        /// </summary>
        public static string FailedToGetFrame {
            get {
                return ResourceManager.GetString("FailedToGetFrame", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to get TileViewModel with index &apos;{0}&apos; inside quad with id &apos;{1}&apos;.
        /// </summary>
        public static string FailedToGetTileWithIndexInsideQuad {
            get {
                return ResourceManager.GetString("FailedToGetTileWithIndexInsideQuad", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to get window position informations from layout file.
        /// </summary>
        public static string FailedToGetWindowPositionFromLayoutFile {
            get {
                return ResourceManager.GetString("FailedToGetWindowPositionFromLayoutFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to hide document.
        /// </summary>
        public static string FailedToHideDocument {
            get {
                return ResourceManager.GetString("FailedToHideDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to hide tool.
        /// </summary>
        public static string FailedToHideTool {
            get {
                return ResourceManager.GetString("FailedToHideTool", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to failed to load first camera encoder.
        /// </summary>
        public static string FailedToLoadFirstCameraEncoder {
            get {
                return ResourceManager.GetString("FailedToLoadFirstCameraEncoder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to load stream from encoder.
        /// </summary>
        public static string FailedToLoadStreamFromEncoder {
            get {
                return ResourceManager.GetString("FailedToLoadStreamFromEncoder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to map slider to scale factor.
        /// </summary>
        public static string FailedToMapSliderToScaleFactor {
            get {
                return ResourceManager.GetString("FailedToMapSliderToScaleFactor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to open pre-defined quad on startup.
        /// </summary>
        public static string FailedToOpenPredefinedQuadOnStartup {
            get {
                return ResourceManager.GetString("FailedToOpenPredefinedQuadOnStartup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to parse &apos;{0}&apos; parameter.
        /// </summary>
        public static string FailedToParseParameter {
            get {
                return ResourceManager.GetString("FailedToParseParameter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to play stream from camera.
        /// </summary>
        public static string FailedToPlayStreamFromCamera {
            get {
                return ResourceManager.GetString("FailedToPlayStreamFromCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to read the usage file.
        /// </summary>
        public static string FailedToReadUsageFile {
            get {
                return ResourceManager.GetString("FailedToReadUsageFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to remove folder from configuration.
        /// </summary>
        public static string FailedToRemoveFolderFromConfiguration {
            get {
                return ResourceManager.GetString("FailedToRemoveFolderFromConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to remove map layer from configuration.
        /// </summary>
        public static string FailedToRemoveMapLayerFromConfiguration {
            get {
                return ResourceManager.GetString("FailedToRemoveMapLayerFromConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to remove quad from configuration.
        /// </summary>
        public static string FailedToRemoveQuadFromConfiguration {
            get {
                return ResourceManager.GetString("FailedToRemoveQuadFromConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to rename folder.
        /// </summary>
        public static string FailedToRenameFolder {
            get {
                return ResourceManager.GetString("FailedToRenameFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to restart.
        /// </summary>
        public static string FailedToRestart {
            get {
                return ResourceManager.GetString("FailedToRestart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to restore default layout.
        /// </summary>
        public static string FailedToRestoreDefaultLayout {
            get {
                return ResourceManager.GetString("FailedToRestoreDefaultLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to save changes.
        /// </summary>
        public static string FailedToSaveChanges {
            get {
                return ResourceManager.GetString("FailedToSaveChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to save data on disk; try to increase the disk quota..
        /// </summary>
        public static string FailedToSaveDataOnDiskMaybeDueToNotEnoughSpaceAvailable {
            get {
                return ResourceManager.GetString("FailedToSaveDataOnDiskMaybeDueToNotEnoughSpaceAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to start.
        /// </summary>
        public static string FailedToStart {
            get {
                return ResourceManager.GetString("FailedToStart", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Failed to update quad in configuration.
        /// </summary>
        public static string FailedToUpdateQuadInConfiguration {
            get {
                return ResourceManager.GetString("FailedToUpdateQuadInConfiguration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False alarm.
        /// </summary>
        public static string FalseAck {
            get {
                return ResourceManager.GetString("FalseAck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False alarms.
        /// </summary>
        public static string FalseAcks {
            get {
                return ResourceManager.GetString("FalseAcks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False alarm.
        /// </summary>
        public static string FalseAlarm {
            get {
                return ResourceManager.GetString("FalseAlarm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False alarm acknowledge.
        /// </summary>
        public static string FalseAlarmAcknowledge {
            get {
                return ResourceManager.GetString("FalseAlarmAcknowledge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You're about to force the acknowledge of the False Alarm Alarm &apos;{0}&apos;. 
        ///Are you sure to proceed?.
        /// </summary>
        public static string FalseAlarmAcknowledgeWarningMessage {
            get {
                return ResourceManager.GetString("FalseAlarmAcknowledgeWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False alarms acknowledge.
        /// </summary>
        public static string FalseAlarmsAcknowledgeInBatchMode {
            get {
                return ResourceManager.GetString("FalseAlarmsAcknowledgeInBatchMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You&apos;re about to force the acknowledge of {0} False Alarms. 
        ///Are you sure to proceed?.
        /// </summary>
        public static string FalseAlarmsAcknowledgeWarningMessage {
            get {
                return ResourceManager.GetString("FalseAlarmsAcknowledgeWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Faulted.
        /// </summary>
        public static string FaultedStatus {
            get {
                return ResourceManager.GetString("FaultedStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File name.
        /// </summary>
        public static string FileName {
            get {
                return ResourceManager.GetString("FileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to File not found.
        /// </summary>
        public static string FileNotFound {
            get {
                return ResourceManager.GetString("FileNotFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Application version.
        /// </summary>
        public static string FileVersion {
            get {
                return ResourceManager.GetString("FileVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fill.
        /// </summary>
        public static string Fill {
            get {
                return ResourceManager.GetString("Fill", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter.
        /// </summary>
        public static string Filter {
            get {
                return ResourceManager.GetString("Filter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter by.
        /// </summary>
        public static string FilterBy {
            get {
                return ResourceManager.GetString("FilterBy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware.
        /// </summary>
        public static string Firmware {
            get {
                return ResourceManager.GetString("Firmware", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware upgrade will automatically close all the applications..
        /// </summary>
        public static string FirmwareUpgradeCannotCloseApplication {
            get {
                return ResourceManager.GetString("FirmwareUpgradeCannotCloseApplication", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware upgrade completed successfully..
        /// </summary>
        public static string FirmwareUpgradeCompleted {
            get {
                return ResourceManager.GetString("FirmwareUpgradeCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware upgrade failed.
        /// </summary>
        public static string FirmwareUpgradeFailed {
            get {
                return ResourceManager.GetString("FirmwareUpgradeFailed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware upgrade failed because file is not valid..
        /// </summary>
        public static string FirmwareUpgradeFailedBecauseFileIsNotValid {
            get {
                return ResourceManager.GetString("FirmwareUpgradeFailedBecauseFileIsNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware upgrade failed.
        ///This could be compromised the functionalities of this system!
        ///Retry upgrade as admin switching on the expert mode..
        /// </summary>
        public static string FirmwareUpgradeFailedGenericMessage {
            get {
                return ResourceManager.GetString("FirmwareUpgradeFailedGenericMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You must select a file to upgrade firmware..
        /// </summary>
        public static string FirmwareUpgradeFilenameCannotBeEmpty {
            get {
                return ResourceManager.GetString("FirmwareUpgradeFilenameCannotBeEmpty", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected file is not a valid font upgrade file..
        /// </summary>
        public static string FirmwareUpgradeFileNotValidWarningMessage {
            get {
                return ResourceManager.GetString("FirmwareUpgradeFileNotValidWarningMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected file seems a valid font upgrade file but cannot check if file is trusted..
        /// </summary>
        public static string FirmwareUpgradeFileValidInfoMessage {
            get {
                return ResourceManager.GetString("FirmwareUpgradeFileValidInfoMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware upgrade not available..
        /// </summary>
        public static string FirmwareUpgradeNotAvailable {
            get {
                return ResourceManager.GetString("FirmwareUpgradeNotAvailable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware upgrade running.
        /// </summary>
        public static string FirmwareUpgradeRunning {
            get {
                return ResourceManager.GetString("FirmwareUpgradeRunning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware upgrade process scheduled. Application is going to be closed for install updates..
        /// </summary>
        public static string FirmwareUpgradeScheduled {
            get {
                return ResourceManager.GetString("FirmwareUpgradeScheduled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upgrading firmware can be risky.
        ///If now something will go wrong someone will need access to the system to re-init the firmware!
        ///Are you sure to proceed?.
        /// </summary>
        public static string FirmwareUpgradeWarningQuestionMessage {
            get {
                return ResourceManager.GetString("FirmwareUpgradeWarningQuestionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware version.
        /// </summary>
        public static string FirmwareVersion {
            get {
                return ResourceManager.GetString("FirmwareVersion", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware version expected.
        /// </summary>
        public static string FirmwareVersionExpected {
            get {
                return ResourceManager.GetString("FirmwareVersionExpected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Firmware version found.
        /// </summary>
        public static string FirmwareVersionFound {
            get {
                return ResourceManager.GetString("FirmwareVersionFound", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to group fully supported.
        /// </summary>
        public static string FirmwareVersionFullSupported {
            get {
                return ResourceManager.GetString("FirmwareVersionFullSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to First.
        /// </summary>
        public static string First {
            get {
                return ResourceManager.GetString("First", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fixed.
        /// </summary>
        public static string FixedQuality {
            get {
                return ResourceManager.GetString("FixedQuality", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Float.
        /// </summary>
        public static string Float {
            get {
                return ResourceManager.GetString("Float", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Floating window.
        /// </summary>
        public static string FloatingWindow {
            get {
                return ResourceManager.GetString("FloatingWindow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folder.
        /// </summary>
        public static string Folder {
            get {
                return ResourceManager.GetString("Folder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name.
        /// </summary>
        public static string FolderName {
            get {
                return ResourceManager.GetString("FolderName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Folders.
        /// </summary>
        public static string Folders {
            get {
                return ResourceManager.GetString("Folders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The attributes you changed here are just on software but not on the camera.
        /// </summary>
        public static string FollowOptionsWontApplyOnCamera {
            get {
                return ResourceManager.GetString("FollowOptionsWontApplyOnCamera", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force ack.
        /// </summary>
        public static string ForceAck {
            get {
                return ResourceManager.GetString("ForceAck", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Force ack.
        /// </summary>
        public static string ForceAcknowledgeAlarms {
            get {
                return ResourceManager.GetString("ForceAcknowledgeAlarms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to False alarm acknowledge.
        /// </summary>
        public static string ForceAlarmAcknowledge {
            get {
                return ResourceManager.GetString("ForceAlarmAcknowledge", resourceCulture);
            }
        }
    }
}
