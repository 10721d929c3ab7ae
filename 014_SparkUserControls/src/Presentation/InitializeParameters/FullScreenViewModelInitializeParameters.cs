/*
 * Holds the settings for a full-screen view that hosts another dockable view model as its data
 * context. The constructor starts with no hosted view model and no start time, and turns forced
 * buffering off. It turns on alarms, stream-type info and manual recording. It copies the
 * buffering path and minimum free disk space from the app configuration.
 */
using System;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.DAL;
using Spark.Utils.Settings;

namespace Spark.UserControls.Presentation.InitializeParameters
{
	public class FullScreenViewModelInitializeParameters: ICanBeResolvedByInitializeParametersResolver
	{
		public FullScreenViewModelInitializeParameters(IAppConfiguration appConfiguration)
		{
			ViewModelToUseAsDataContextOfTheHostedView = null;
			StartTimeUTC = null;
			ForceBuffering = false;
			BufferingPath = appConfiguration.BufferingDownloadPath;
			BufferingMinFreeBytesToLeaveOnDisk= appConfiguration.BufferingMinFreeBytesToLeaveOnDisk;
			AreAlarmsSupported = true;
			IsShowStreamTypeInfoWithRecordingButton = true;
			IsManualRecordingSupported = true;
			SelectedControlKeyboardUid = Guid.Empty;
		}

		public AbstractDockableViewModel ViewModelToUseAsDataContextOfTheHostedView
		{
			get;
			set;
		}

		/// <summary>
		/// This is nullable, so null means no start time was chosen. The playback parameters use a
		/// plain DateTime instead.
		/// </summary>
		public DateTime? StartTimeUTC
		{
			get;
			set;
		}

		public bool ForceBuffering
		{
			get;
			set;
		}

		public string BufferingPath
		{
			get;
			set;
		}

		public ulong BufferingMinFreeBytesToLeaveOnDisk
		{
			get;
			set;
		}

		public bool AreAlarmsSupported
		{
			get;
			set;
		}

		public bool IsShowStreamTypeInfoWithRecordingButton
		{
			get; set;
		}

		public bool IsManualRecordingSupported
		{
			get; set;
		}

		public Guid SelectedControlKeyboardUid
		{
			get;
			set;
		}
		
		public override string ToString()
		{
			// Reports only the hosted view model's ContentId, which is empty when none is set.
			return $@"ViewModelToUseAsDataContextOfTheHostedView: {ViewModelToUseAsDataContextOfTheHostedView?.ContentId} ";
		}
	}
}
