/*
 * Presents one export process to a view. Initialize binds an ExportProcess and copies its
 * statistics into observable properties. Nothing here listens to the process, so UpdateStatistics
 * must be called again whenever the view should refresh. A change of Status also raises
 * notifications for CanAbort and CanOpenDestinationFolder, so both command guards follow the
 * status. Abort runs the manager call on the thread pool and uses a local flag to disable the
 * command until that call ends, while Details opens a dialog whose view model is bound to the same
 * process.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Threading;
using System.Windows;

using log4net;

using Topics.Radical.ComponentModel.Messaging;

using Spark.Cameras.Export;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;

namespace Spark.Client.Presentation.ComponentModel
{
	/// <summary>
	/// ExportProcessViewModel.
	/// </summary>
	public class ExportProcessViewModel : AbstractViewModel
	{
		private static readonly ILog log = LogManager.GetLogger(typeof(ExportProcessViewModel));

		private readonly IUserControlResolver userControlResolver;
		private readonly IExportProcessManager exportProcessManager;
			
		/// <summary>
		/// Kept alongside ExportProcess.IsAborting so that CanAbort turns false as soon as Abort is
		/// invoked, without waiting on the process state.
		/// </summary>
		private bool isAborting;

		public ExportProcessViewModel(
			IMessageBroker broker,
			ISmartDispatcher dispatcher,
			IExportProcessManagerFactory exportProcessManagerFactory,
			IUserControlResolver userControlResolver,
			ISystemTouchSupported systemTouchSupported,
			ICommonSettingsFactory commonSettingsFactory) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			this.userControlResolver = userControlResolver;
			// One manager is created per view model and used only by Abort.
			exportProcessManager = exportProcessManagerFactory.Create();
			isAborting = false;

			SetInitialPropertyValue(() => ExportName, string.Empty);
			SetInitialPropertyValue(() => Status, ExportStatus.Scheduled);
			SetInitialPropertyValue(() => ProgressExport, 0);
			// MinValue marks times not yet read from a process; UpdateStatistics overwrites them
			// once a process is bound.
			SetInitialPropertyValue(() => ElapsedTime, TimeSpan.MinValue);
			SetInitialPropertyValue(() => RemainingTime, (TimeSpan?)TimeSpan.MinValue);

			// Both guards read Status, so each Status assignment must also notify them or bound
			// buttons would keep stale enabled states.
			GetPropertyMetadata(() => Status)
				.AddCascadeChangeNotifications(() => CanAbort)
				.AddCascadeChangeNotifications(() => CanOpenDestinationFolder);
		}

		/// <summary>
		/// Clears the abort flag before binding, so a reused view model starts abortable; a null
		/// process leaves the current values unchanged because UpdateStatistics skips it.
		/// </summary>
		public void Initialize(ExportProcess exportProcess)
		{
			isAborting = false;
			ExportProcess = exportProcess;
			UpdateStatistics();
		}

		#region Public Properties
		/// <summary>
		/// Gets / sets the export process.
		/// </summary>
		public ExportProcess ExportProcess { get; set; }

		/// <summary>
		/// Gets / sets the name of the export process.
		/// </summary>
		public string ExportName
		{
			get { return GetPropertyValue(() => ExportName); }
			set { SetPropertyValue(() => ExportName, value); }
		}

		/// <summary>
		/// Gets / sets the export status.
		/// </summary>
		public ExportStatus Status
		{
			get { return GetPropertyValue(() => Status); }
			set { SetPropertyValue(() => Status, value); }
		}

		/// <summary>
		/// Gets / sets the export process progress.
		/// </summary>
		public int ProgressExport
		{
			get { return GetPropertyValue(() => ProgressExport); }
			set { SetPropertyValue(() => ProgressExport, value); }
		}

		/// <summary>
		/// Gets / sets the export process elapsed time.
		/// </summary>
		public TimeSpan ElapsedTime
		{
			get { return GetPropertyValue(() => ElapsedTime); }
			set { SetPropertyValue(() => ElapsedTime, value); }
		}

		/// <summary>
		/// Gets / sets the export process remaining time.
		/// </summary>
		public TimeSpan? RemainingTime
		{
			get { return GetPropertyValue(() => RemainingTime); }
			set { SetPropertyValue(() => RemainingTime, value); }
		}
		#endregion

		/// <summary>
		/// The percentage is truncated to int, so 99.9 shows as 99. While retrying, RemainingTime
		/// holds the retry countdown instead, and a negative retry time (say -2 s) becomes null so
		/// that no value is shown; in every other status it is the statistics' remaining time.
		/// </summary>
		public void UpdateStatistics()
		{
			if (ExportProcess != null)
			{
				ElapsedTime = ExportProcess.Statistics.ElapsedTime;
				ProgressExport = (int)ExportProcess.Statistics.Percentage;
				Status = ExportProcess.Status;
				if (ExportProcess.Status == ExportStatus.Retrying)
				{
					if (ExportProcess.Statistics.RetryingTime >= TimeSpan.Zero)
					{
						RemainingTime = ExportProcess.Statistics.RetryingTime;
					}
					else
					{
						RemainingTime = null;
					}
				}
				else
				{
					RemainingTime = ExportProcess.Statistics.RemainingTime;
				}
			}
		}

		#region Public Commands
		/// <summary>
		/// Gets the value indicating whether it is possible to abort the export process.
		/// </summary>
		public bool CanAbort
		{
			get
			{
				return ExportProcess != null && ExportProcess.IsRunningOrScheduled && !ExportProcess.IsAborting && !isAborting;
			}
		}

		/// <summary>
		/// Aborts the export process.
		/// </summary>
		public void Abort()
		{
			// The flag and notification are set on the calling thread before the work is queued,
			// so the button is disabled before the background call starts.
			isAborting = true;
			OnPropertyChanged(() => CanAbort);
			ThreadPool.QueueUserWorkItem(
				state =>
				{
					try
					{
						exportProcessManager.AbortExportProcess(ExportProcess);
					}
					catch (Exception e)
					{
						log.Error(string.Format("Error while aborting export process '{0}'.", ExportProcess.Name), e);
					}
					finally
					{
						// Cleared in finally so that a throwing abort does not leave the command
						// disabled; the notifications go through the dispatcher because this runs
						// on a pool thread.
						isAborting = false;
						dispatcher.SafeAccessAsync(
							() =>
							{
								OnPropertyChanged(() => CanAbort);
								OnPropertyChanged(() => CanOpenDestinationFolder);
							});
					}
				});
		}

		/// <summary>
		/// Gets the value indicating whether it is possible to open the ouput folder.
		/// </summary>
		public bool CanOpenDestinationFolder
		{
			get
			{
				// Example: a running process is abortable, so this is false; once it completes,
				// CanAbort is false and Completed-like states pass the three status checks, giving
				// true.
				return !CanAbort && Status != ExportStatus.RunningFinalize && Status != ExportStatus.ReRunningFinalize &&
					Status != ExportStatus.Scheduled;
			}
		}

		/// <summary>
		/// Opens the export process output folder.
		/// </summary>
		public void OpenDestinationFolder()
		{
			try
			{
				// A missing folder gets a localized message instead of launching Explorer; the
				// path is quoted so that spaces stay within one argument.
				if (System.IO.Directory.Exists(ExportProcess.DestinationFolder))
				{
					Process.Start(
						new ProcessStartInfo
							{
								FileName = "explorer.exe",
								Arguments = string.Format("\"{0}\"", ExportProcess.DestinationFolder)
							});
				}
				else
				{
					string alertMessage = string.Format(Strings.ExportProcessCannotOpenOutputDirectoryBecauseDoesNotExists,
						ExportProcess.DestinationFolder);
					broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(alertMessage, "", MessageBoxButton.OK, MessageBoxImage.Error));
				}
			}
			catch (Exception e)
			{
				// Any exception from the existence check or the launch is logged and shown using
				// this message.
				string alertMessage = string.Format(Strings.ExportProcessCannotOpenOutputDirectory, ExportProcess.DestinationFolder);
				log.Error(alertMessage, e);
				broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(alertMessage, "", MessageBoxButton.OK, MessageBoxImage.Error));
			}
		}

		public bool CanDetails
		{
			get
			{
				return true;
			}
		}

		public void Details()
		{
			// Assigned inside the init callback; the CanClose and Close delegates read it later,
			// so they depend on that callback having run first.
			VideoExportDetailsViewModel viewModel = null;
			var showDetailsDialogMessage = new ShowFrameworkElementInsideMetroWindow(
				userControlResolver.GetUserControl<VideoExportDetailsView, VideoExportDetailsViewModel>(
					vm =>
					{
						vm.Initialize(ExportProcess);
						viewModel = vm;
					}),
					null,
					null,
					() => viewModel.CanClose,
					() => viewModel.Close());

			broker.Broadcast(this, showDetailsDialogMessage);
		}
		#endregion
	}
}
