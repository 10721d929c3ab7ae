namespace Spark.UserControls
{
	#region Using directives.

	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Linq.Expressions;
	using System.Windows;
	using System.Windows.Media;
	using System.Windows.Threading;
	using DAL;
	using DAL.Properties;
	using log4net;
	using Presentation;
	using Presentation.ComponentModel;
	using Presentation.ComponentModel.Alarms;
	using Sdk;
	using Topics.Radical.ComponentModel;
	using Topics.Radical.Linq;
	using Topics.Radical.Windows.Input;
	using Client.Sdk;
	using Client.Sdk.Alarms;
	using Client.Sdk.Players;
	using Interop.MediaData;
	using Messaging;
	using Services;
	using Utils;
	using Utils.Extensions;
	using Spark.Localization;

	#endregion

	public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel : AbstractSingleVideoInputDeviceViewModel
	{
		  #region Public properties.
		  
		/// <summary>
		/// Get or set the upper value of the time range slider.
		/// </summary>
		public Double SliderTimeRangeUpperValue
		{
		    get
		    {
		        return GetPropertyValue(() => SliderTimeRangeUpperValue);
		    }
		    set
		    {
		        SetPropertyValue(() => SliderTimeRangeUpperValue, value);
		    }
		}
		
		/// <summary>
		/// Get or set the lower value of the time range slider.
		/// </summary>
		public Double SliderTimeRangeLowerValue
		{
		    get
		    {
		        return GetPropertyValue(() => SliderTimeRangeLowerValue);
		    }
		    set
		    {
		        SetPropertyValue(() => SliderTimeRangeLowerValue, value);
		    }
		}
		
		/// <summary>
		/// Get or set the time value on the slider on the mouse position.
		/// </summary>
		/// <remarks>Time is on local timezone.</remarks>
		public DateTime TimeOnMousePosition
		{
		    get
		    {
		        return GetPropertyValue(() => TimeOnMousePosition);
		    }
		    set
		    {
				// On close, DeviceViewItem in disposing is modified, so the dependency property, will ask to the DP that doesn't exists anymore its value.
				if (!disposed)
		        this.SetPropertyValueSafeAsync(DispatcherPriority.ContextIdle, () => TimeOnMousePosition, value);
			}
		}
		
		/// <summary>
		/// Get or set a value indicating if the context menu option to dispay the viewer dialog is visible.
		/// </summary>
		public Boolean IsRightToBeForgottenOptionVisible
		{
		    get
		    {
		        return GetPropertyValue(() => IsRightToBeForgottenOptionVisible);
		    }
		    set
		    {
		        SetPropertyValue(() => IsRightToBeForgottenOptionVisible, value);
		    }
		}

		/// <summary>
		/// Get a value indicating if the tile is in warning
		/// </summary>
		public Boolean IsTileInWarning
		{
			get
			{
				return GetPropertyValue(() => IsTileInWarning);
			}
			protected set
			{
				SetPropertyValue(() => IsTileInWarning, value);
			}
		}

		/// <summary>
		/// Get the text message to display to the user
		/// </summary>
		public String TileInWarningMessage
		{
			get
			{
				return GetPropertyValue(() => TileInWarningMessage);
			}
			protected set
			{
				SetPropertyValue(() => TileInWarningMessage, value);
			}
		}

		/// <summary>
		/// Get or set the tooltip to display on bottom
		/// </summary>
		public string TileWarningToolTip
		{
			get
			{
				return GetPropertyValue(() => TileWarningToolTip);
			}
			private set
			{
				SetPropertyValue(() => TileWarningToolTip, value);
			}
		}

		/// <summary>
		/// Get or set a value to indicate if the popup of warning is open
		/// </summary>
		public bool IsOpenPopupTileWarning
		{
			get
			{
				return GetPropertyValue(() => IsOpenPopupTileWarning);
			}
			set
			{
				SetPropertyValue(() => IsOpenPopupTileWarning, value);
			}
		}

		/// <summary>
		/// Indicates if the recording is a locally downloaded recording or not.
		/// </summary>
		public bool IsLocallyDownloadedInCurrentTime
		{
			get
			{
				return GetPropertyValue(() => IsLocallyDownloadedInCurrentTime);
			}
			set
			{
				SetPropertyValue(() => IsLocallyDownloadedInCurrentTime, value);
			}
		}
		
		/// <summary>
		/// Get or set a boolean indicating that the current playback corresponding to the currently playing recording is a buffered movie
		/// or a server playback.
		/// </summary>
		public Boolean IsPlayingRecordingTheBufferingRecording
		{
		    get
		    {
		        return GetPropertyValue(() => IsPlayingRecordingTheBufferingRecording);
		    }
		    set
		    {
		        SetPropertyValue(() => IsPlayingRecordingTheBufferingRecording, value);
		    }
		}

		/// <summary>
		/// Get the keyboard.
		/// </summary>
		public IKeyboard Keyboard
		{
		    get
		    {
		        return GetPropertyValue(() => Keyboard);
		    }
		    private set
		    {
		        SetPropertyValue(() => Keyboard, value);
		    }
		}
		
		/// <summary>
		/// Get the mouse.
		/// </summary>
		public IMouse Mouse
		{
		    get
		    {
		        return GetPropertyValue(() => Mouse);
		    }
		    private set
		    {
		        SetPropertyValue(() => Mouse, value);
		    }
		}
		  #endregion
        
		  #region Public alarms properties.
		

		/// <summary>
        /// Get the event manager module.
        /// </summary>
        public IEventManagerModule EventManagerModule
        {
            get
            {
                return GetPropertyValue(() => EventManagerModule);
            }
            protected set
            {
                SetPropertyValue(() => EventManagerModule, value);
            }
        }

        /// <summary>
        /// Indicates if the current element support the view or management of alarms associated to it.
        /// </summary>
        public Boolean AreAlarmsSupported
        {
            get
            {
                return GetPropertyValue(() => AreAlarmsSupported);
            }
            protected set
            {
                SetPropertyValue(() => AreAlarmsSupported, value);
            }
        }

        /// <summary>
        /// Get the alarms history.
        /// </summary>
        /// <remarks>If the object is disposed, the value is null.</remarks>
        public ObservableCollection<IAlarm> AlarmsHistory
        {
            get
            {
                return GetPropertyValue(() => AlarmsHistory);
            }
            protected set
            {
                SetPropertyValue(() => AlarmsHistory, value);
            }
        }

        /// <summary>
        /// Get or set a boolean set to true when the "more..." option is checked in the alarm filter, and don't put a limit on the number of item.
        /// </summary>
        public Boolean IsFilterByAlarmsMorePressed
        {
            get
            {
                return GetPropertyValue(() => IsFilterByAlarmsMorePressed);
            }
            set
            {
                SetPropertyValue(() => IsFilterByAlarmsMorePressed, value);
            }
        }

        /// <summary>
        /// Get or set a value indicating if the alarm filter more switcher is visible or not.
        /// </summary>
        public Boolean IsFilterByAlarmsMoreVisible
        {
            get
            {
                return GetPropertyValue(() => IsFilterByAlarmsMoreVisible);
            }
            set
            {
                SetPropertyValue(() => IsFilterByAlarmsMoreVisible, value);
            }
        }

        /// <summary>
        /// Get list of alarms to filter for the current video input device playback.
        /// </summary>
        public IEntityView<AlarmForFilterViewModel> FilterAlarmVMs
        {
            get
            {
                return GetPropertyValue(() => FilterAlarmVMs);
            }
            protected set
            {
                SetPropertyValue(() => FilterAlarmVMs, value);
            }
        }
		#endregion

		#region Public methods.

		/// <summary>
		/// Determine if the current playback player can Render the frame with the corresponding UTC frame time.
		/// </summary>
		/// <param name="utcFrameTime"></param>
		/// <returns>True if it can be rendered</returns>
		public override Boolean CanRenderFrame(DateTime utcFrameTime)
		{
			if (!disposed &&
				Player != null)
			{
				if (this.isGetFrameCommand)
				{
					if (!Player.IsStopping && !Player.IsStopped)
					{
						// check if the frame is in the render range
						return Math.Abs((CurrentTimeUTC - utcFrameTime).TotalMilliseconds) < MillisecondsBetweenTwoThumbs;
					}
					else
						return false;
				}
				else
				{
					return !Player.IsStopping && !Player.IsStopped;
				}
			}
			else
				return false;
		}

		#region Thumbnails

        /// <summary>
        /// Get or set a value indicating if the video thumbnails is active for the current device.
        /// </summary>
        public virtual Boolean AreThumbnailsActive
        {
            get
            {
                return GetPropertyValue(() => AreThumbnailsActive);
            }
            protected set
            {
                SetPropertyValue(() => AreThumbnailsActive, value);
            }
        }

        /// <summary>
        /// Get or set a value indicating if the video thumbnails feature is available.
        /// </summary>
        public virtual Boolean AreThumbnailsAvailable
        {
            get
            {
                return GetPropertyValue(() => AreThumbnailsAvailable);
            }
            protected set
            {
                SetPropertyValue(() => AreThumbnailsAvailable, value);
            }
        }
        
        /// <summary>
        /// Get or set a value indicating if the video thumbnails is supported for the current device.
        /// </summary>
        public virtual Boolean AreThumbnailsSupported
        {
            get
            {
                return GetPropertyValue(() => AreThumbnailsSupported);
            }
            protected set
            {
                SetPropertyValue(() => AreThumbnailsSupported, value);
            }
        }
        
        /// <summary>
        /// Get or set a value indicating if the video thumbnails is enabled for the current device.
        /// </summary>
        public virtual Boolean AreThumbnailsEnabled
        {
            get
            {
                return GetPropertyValue(() => AreThumbnailsEnabled);
            }
            protected set
            {
                SetPropertyValue(() => AreThumbnailsEnabled, value);
            }
        }
        
        /// <summary>
        /// Get or set a value indicating if the video thumbnails privileges are acquired to request a video thumbnails for the current device.
        /// </summary>
        public virtual Boolean AreThumbnailsPrivilegesAcquired
        {
            get
            {
                return GetPropertyValue(()=>AreThumbnailsPrivilegesAcquired);
            }
            protected set
            {
                SetPropertyValue(()=>AreThumbnailsPrivilegesAcquired, value);
            }
        }
        
        /// <summary>
        /// Get or set a value indicating if the video thumbnails are enabled for the current device and on the client.
        /// </summary>
        public virtual Boolean AreThumbnailsEnabledOnClient
        {
            get
            {
                return GetPropertyValue(()=>AreThumbnailsEnabledOnClient);
            }
            set
            {
                SetPropertyValue(()=>AreThumbnailsEnabledOnClient, value);
            }
        }
		
		/// <summary>
		/// Get or set the thumnails interval (in milliseconds).
		/// </summary>
		public UInt32 MillisecondsBetweenTwoThumbs
		{
			get
			{
				return GetPropertyValue(() => MillisecondsBetweenTwoThumbs);
			}
			set
			{
				SetPropertyValue(() => MillisecondsBetweenTwoThumbs, value);
			}
		}

		/// <summary>
		/// Get or set the Vertical offset of the tile to position the popup over the tile.
		/// </summary>
		/// <remarks>
		/// This value is computed by the view and set by the view to tell the viewmodel what is the offset to use to display popup at the center.</remarks>
		public Double ThumbnailsVerticalOffset
		{
		    get
		    {
				return GetPropertyValue(() => ThumbnailsVerticalOffset);
			}
		    set
		    {
				SetPropertyValue(() => ThumbnailsVerticalOffset, value);
			}
		}
		/// <summary>
		/// Get or set the Horizzontal offset of the tile to position the popup over the tile.
		/// </summary>
		/// <remarks>
		/// This value is computed by the view and set by the view to tell the viewmodel what is the offset to use to display popup at the center.</remarks>
		public Double ThumbnailsHorizzontalOffset
		{
		    get
		    {
				return GetPropertyValue(() => ThumbnailsHorizzontalOffset);
			}
		    set
		    {
				SetPropertyValue(() => ThumbnailsHorizzontalOffset, value);
			}
		}
		/// <summary>
		/// Get or set a image to display the thumbnails into the popup.
		/// </summary>
		public ImageSource ThumbnailsImage
		{
		    get
		    {
				return GetPropertyValue(() => ThumbnailsImage);
			}
		    set
		    {
				SetPropertyValue(() => ThumbnailsImage, value);
			}
		}

		/// <summary>
		/// Get or set the ThumbnailsPopupView.
		/// </summary>
		public ThumbnailsPopupView ThumbnailsPopupView
		{
			get
			{
				return GetPropertyValue(() => ThumbnailsPopupView);
			}
			protected set
			{
				SetPropertyValue(() => ThumbnailsPopupView, value);
			}
		}

		/// <summary>
		/// Get or set the ThumbnailsPopupVM.
		/// </summary>
		public ThumbnailsPopupViewModel ThumbnailsPopupViewModel
		{
			get
			{
				return GetPropertyValue(() => ThumbnailsPopupViewModel);
			}
			protected set
			{
				SetPropertyValue(() => ThumbnailsPopupViewModel, value);
			}
		}

		/// <summary>
		/// Get or set a value indicating if the thumbnails popup is displayed or not.
		/// </summary>
		public Boolean IsOpenThumbnailsPopup
		{
			get
			{
				return GetPropertyValue(() => IsOpenThumbnailsPopup);
			}
			set
			{
				SetPropertyValue(() => IsOpenThumbnailsPopup, value);
			}
		}

		/// <summary>
		/// Get a value indicating if the feature "thumbnails preview" is enabled.
		/// </summary>
		public Boolean IsThumbnailsPreviewEnabled
		{
			get
			{
				return GetPropertyValue(() => IsThumbnailsPreviewEnabled);
			}
			set
			{
				SetPropertyValue(() => IsThumbnailsPreviewEnabled, value);
			}
		}

		public Boolean Is3DThumbnailsActive
		{
			get
			{
				return GetPropertyValue(() => Is3DThumbnailsActive);
			}
			set
			{
				SetPropertyValue(() => Is3DThumbnailsActive, value);
			}
		}

		/// <summary>
		/// Get or set the ThumbnailsPreviewPopupView.
		/// </summary>
		public ThumbnailsPreviewPopupView ThumbnailsPreviewPopupView
		{
			get
			{
				return GetPropertyValue(() => ThumbnailsPreviewPopupView);
			}
			protected set
			{
				SetPropertyValue(() => ThumbnailsPreviewPopupView, value);
			}
		}

		/// <summary>
		/// Get or set the ThumbnailsPreviewPopupVM.
		/// </summary>
		public ThumbnailsPreviewPopupViewModel ThumbnailsPreviewPopupViewModel
		{
			get
			{
				return GetPropertyValue(() => ThumbnailsPreviewPopupViewModel);
			}
			protected set
			{
				SetPropertyValue(() => ThumbnailsPreviewPopupViewModel, value);
			}
		}

		/// <summary>
		/// Get or set a value indicating if the thumbnails preview popup is displayed 
		/// over a frame even when not playing and displayed over the usual thumbnails on playback.
		/// </summary>
		public Boolean IsOpenThumbnailsPreviewPopup
		{
			get
			{
				return GetPropertyValue(() => IsOpenThumbnailsPreviewPopup);
			}
			set
			{
				SetPropertyValue(() => IsOpenThumbnailsPreviewPopup, value);
			}
		}

		/// <summary>
		/// Get o set a value indicating if the thumbnails preview popup is displayed
		/// in conjunction with a seek action from the main timeslider.
		/// </summary>
		public Boolean IsOpenThumbnailsPreviewWithSliderSpring 
		{
			get
			{
				return GetPropertyValue(() => IsOpenThumbnailsPreviewWithSliderSpring );
			}
			set
			{
				SetPropertyValue(() => IsOpenThumbnailsPreviewWithSliderSpring, value);
			}
		}

		#endregion

		#region Bufferring

		/// <summary>
		/// Get or set a value indicating if the video buffering feature is enabled.
		/// </summary>
		public Boolean IsBufferingEnabled
		{
			get
			{
				return GetPropertyValue(() => IsBufferingEnabled);
			}
			private set
			{
				SetPropertyValue(() => IsBufferingEnabled, value);
			}
		}
		
		/// <summary>
		/// Get or set the buffered recordings that are available for the current recording.
		/// </summary>
		public List<BufferedRecordingTimeRange> BufferedRecordings
		{
			get
			{
				return GetPropertyValue(() => BufferedRecordings);
			}
			private set
			{
				SetPropertyValue(() => BufferedRecordings, value);
			}
		}

		public Boolean IsBuffering { get; protected set; }
		public Boolean IsBufferingAborting { get; protected set; }
        
        public Boolean IsBufferingStopped
        {
            get
            {
                return true;
            }
        }
        
        public Boolean IsBufferingStoppedEndStream
        {
            get
            {
                return true;
            }
        }
        
        public MediaSourceStatus BufferingStatus
        {
            get
            {
                return MediaSourceStatus.Buffering;
            }
        }
		
		/// <summary>
		/// Indicates if the buffering is in error.
		/// </summary>
		public Boolean IsBufferingInError
		{
			get
			{
				return GetPropertyValue(() => IsBufferingInError);
			}
			protected set
			{
				SetPropertyValue(() => IsBufferingInError, value);
			}
		}

		/// <summary>
		/// Indicate the code of the buffering error.
		/// </summary>
		public uint BufferingErrorCode
		{
			get
			{
				return GetPropertyValue(() => BufferingErrorCode);
			}
			protected set
			{
				SetPropertyValue(() => BufferingErrorCode, value);
			}
		}

		/// <summary>
		/// Indicate the message of the buffering error.
		/// </summary>
		public   String BufferingErrorMessage
		{
			get
			{
				return GetPropertyValue(() => BufferingErrorMessage);
			}
			protected set
			{
				SetPropertyValue(() => BufferingErrorMessage, value);
			}
		}
		
		/// <summary>
		/// Indicate the unlocalized message of the buffering error.
		/// </summary>
		public String BufferingErrorUnlocalizedMessage
		{
			get
			{
				return GetPropertyValue(() => BufferingErrorUnlocalizedMessage);
			}
			protected set
			{
				SetPropertyValue(() => BufferingErrorUnlocalizedMessage, value);
			}
		}

		/// <summary>
		/// Get or set a boolean value indicating if a not enought recording space left error has occurred during buffering.
		/// </summary>
		public bool IsBufferingInNotEnoughtSpaceLeftError
		{
			get
			{
				return GetPropertyValue(() => IsBufferingInNotEnoughtSpaceLeftError);
			}
			set
			{
				SetPropertyValue(() => IsBufferingInNotEnoughtSpaceLeftError, value);
			}
		}
		
		/// <summary>
		/// Get or set a value indicating if the current buffering process is experiencing performances critics.
		/// </summary>
		public bool AreBufferingPerformancesCritical
		{
			get
			{
				return GetPropertyValue(() => AreBufferingPerformancesCritical);
			}
			protected set
			{
				SetPropertyValue(() => AreBufferingPerformancesCritical, value);
			}
		}
		
		/// <summary>
		/// Get or set the current download path of the file which is saved by the current buffering process.
		/// </summary>
		public String BufferingDownloadPath
		{
			get
			{
				return GetPropertyValue(() => BufferingDownloadPath);
			}
			protected set
			{
				SetPropertyValue(() => BufferingDownloadPath, value);
			}
		}
		
		/// <summary>
		/// Get or set the current parameters used to buffer data.
		/// </summary>
		public DownloadParameters CurrentBufferedDownloadParameters
		{
			get
			{
				return GetPropertyValue(()=>CurrentBufferedDownloadParameters);
			}
			protected set
			{
				SetPropertyValue(()=>CurrentBufferedDownloadParameters, value);
			}
		}
		
		/// <summary>
		/// Get or set the current buffered recording.
		/// </summary>
		public BufferedRecordingTimeRange CurrentBufferedRecording { get; protected set; }
		
		/// <summary>
		/// Get or set the actual buffered recording.
		/// </summary>
		public BufferedRecordingTimeRange ActualBufferedRecording { get; protected set; }

		/// <summary>
		/// Get or set a value indicating whether the buffered camera is the playback source or not.
		/// </summary>
		public Boolean IsBufferedCameraThePlaybackSource
		{
			get
			{
				return GetPropertyValue(() => IsBufferedCameraThePlaybackSource);
			}
			protected set
			{
				SetPropertyValue(() => IsBufferedCameraThePlaybackSource, value);
			}
		}

		/// <summary>
		/// Get or set a value indicating whether the buffering seek to a frame is supported or not.
		/// </summary>
		public Boolean IsBufferingSeekToSingleFrameSupported
		{
			get
			{
				return GetPropertyValue(() => IsBufferingSeekToSingleFrameSupported);
			}
			protected set
			{
				SetPropertyValue(() => IsBufferingSeekToSingleFrameSupported, value);
			}
		}

		/// <summary>
		/// Get or set a value indicating whether the buffering frame step by step is supported or not.
		/// </summary>
		public Boolean IsBufferingFrameStepByStepSupported
		{
			get
			{
				return GetPropertyValue(() => IsBufferingFrameStepByStepSupported);
			}
			set
			{
				SetPropertyValue(() => IsBufferingFrameStepByStepSupported, value);
			}
		}
		
		/// <summary>
		/// Gets a value indicating whether the buffering auto start is freezed or not.
		/// </summary>
		/// <remarks>Buffering auto start process can be temporarily freezed when export process is started.</remarks>
		public bool IsBufferingAutoStartFreezedBecauseOfAnExportProcess
		{
			get
			{
				return GetPropertyValue(() => IsBufferingAutoStartFreezedBecauseOfAnExportProcess);
			}
			protected set
			{
				SetPropertyValue(() => IsBufferingAutoStartFreezedBecauseOfAnExportProcess, value);
			}
		}
		
		/// <summary>
		/// Get or set a value indicating we have to pause the buffering process, because the camera encoder is running on another tile (Multi-tiles).
		/// </summary>
		public bool IsBufferingForCameraEncoderRunningOnAnotherTile
		{
			get
			{
				return GetPropertyValue(() => IsBufferingForCameraEncoderRunningOnAnotherTile);
			}
			protected set
			{
				SetPropertyValue(() => IsBufferingForCameraEncoderRunningOnAnotherTile, value);
			}
		}

		/// <summary>
		/// Get or set a value indicating the percentage of buffering needed to start play the recording.
		/// </summary>
		public Int32 BufferingPercentageBeforeAutoPlayStarting
		{
			get
			{
				return GetPropertyValue(() => BufferingPercentageBeforeAutoPlayStarting);
			}
			set
			{
				SetPropertyValue(() => BufferingPercentageBeforeAutoPlayStarting, value);
			}
		}
		#endregion
		
		#endregion

		#region Commands.

		/// <summary>
		/// Can trigger the alarms filter
		/// </summary>
		public Boolean CanTriggerMoreAlarms
		{
			get { return !disposed && IsOpenFlyoutTickbar; }
		}

		/// <summary>
		/// Trigger the alarms filter
		/// </summary>
		public void TriggerMoreAlarms()
		{
			if (IsFilterByAlarmsMorePressed)
				FilterAlarmVMs.ApplyFilter(model => FilterAlarmVMs.Count < FILTER_LIST_REDUCED_SIZE);
			else
				FilterAlarmVMs.RemoveFilter();

			IsFilterByAlarmsMorePressed = !IsFilterByAlarmsMorePressed;
		}

		/// <summary>
		/// Can execute the command to toggle the popup of tile warning
		/// </summary>
		public Boolean CanToggleTileWarningPopup
		{
			get { return IsTileInWarning; }
		}

		/// <summary>
		/// Display/Hide the popup of tile warning
		/// </summary>
		public void ToggleTileWarningPopup()
		{
			if (IsTouchControlEnable)
				IsToolbarTouchVisible = true;
			else
				IsToolbarVisible = true;

			IsOpenPopupTileWarning = !IsOpenPopupTileWarning;

			if (AreBufferingPerformancesCritical &&
				IsOpenPopupTileWarning &&
				bufferingCriticalNotificationGuid != Guid.Empty)
			{
				broker.Broadcast(this, new CloseMetroNotificationToastViewRequest(bufferingCriticalNotificationGuid));
				bufferingCriticalNotificationGuid = Guid.Empty;
			}
		}
		/// <summary>
		/// Evaluate all conditions to indicate that the tile is in warning or not.
		/// </summary>
		protected void EvaluateTileInWarning()
		{
			if (AreBufferingPerformancesCritical)
			{
				TileInWarningMessage = Strings.BufferingCriticalPerformanceMessage;
			}
			else if (ArePlaybackPerformancesCritical && Settings.Default.ScaleReductionOnPlaybackCriticalPerformancesEnabled)
			{
				String message = Strings.PlaybackCriticalPerformancesWarningMessage;

				if (!Environment.Is64BitProcess)
				{
					message = string.Format("{0}\n{1}", message, Strings.X86StreamsPerformancesWarningMessage);
				}

				TileInWarningMessage = message;
			}
			else if (IsBufferingAutoStartFreezedBecauseOfAnExportProcess)
			{
				TileInWarningMessage = Strings.IsBufferingAutoStartFreezedBecauseOfAnExportProcessMessage;
			}
			else if (IsBufferingForCameraEncoderRunningOnAnotherTile)
			{
				TileInWarningMessage = Strings.IsBufferingForCameraEncoderRunningOnAnotherTileMessage;
			}
			else
			{
				TileInWarningMessage = string.Empty;
			}

			IsTileInWarning = 	AreBufferingPerformancesCritical ||
								(ArePlaybackPerformancesCritical && Settings.Default.ScaleReductionOnPlaybackCriticalPerformancesEnabled) ||
								IsBufferingAutoStartFreezedBecauseOfAnExportProcess ||
								IsBufferingForCameraEncoderRunningOnAnotherTile;
		}

		/// <summary>
		/// Can execute the command to close the popup of tile warning
		/// </summary>
		public Boolean CanCloseTileInWarningPopup
		{
			get { return IsOpenPopupTileWarning; }
		}

		/// <summary>
		/// Close the popup of tile warning
		/// </summary>
		public void CloseTileInWarningPopup()
		{
			IsOpenPopupTileWarning = false;
		}

		/// <summary>
		/// Playback Command : Play a record from start time at normal speed.
		/// </summary>
		/// <param name="startTime"> The start time to play the record. (utc or local time does not matter, as local value will be capture although)</param>
		/// <param name="scale">The scale. Normal time = 1, slow motion &lt; 1, fast motion > 1.</param>
		/// <remarks>The PlaybackType is build on the args we have passed.</remarks>
		public virtual void Playback(DateTime startTime, Single scale = 1f)
		{
			if (playbackPlayer != null)
			{
				// convert start time in utc
				if (startTime.Kind != DateTimeKind.Utc)
					startTime = startTime.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);

				try
				{
					PlayStartTime = startTime;
					PlayStopTime = null;
					PlayScale = scale;
					lastPlayScale = scale;

					isGetFrameCommand = false;
						isMoveCurrentTimeToCommand = false;
					playbackPlayer.Play(startTime, scale);
				}
				catch (Exception ex)
				{
					log.Error("Play command " + Strings.ErrorForCamera + this.DeviceName + ". " + Strings.Details + ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// PlayBack Command : Play with the scale entered at the last current time.
		/// </summary>
		/// <param name="scale">The scale. Normal time = 1, slow motion &lt; 1, fast motion > 1.</param>
		public virtual void Playback(Single scale)
		{
			if (playbackPlayer != null)
			{
				try
				{
					PlayScale = scale;
					lastPlayScale = scale;

					isGetFrameCommand = false;
						isMoveCurrentTimeToCommand = false;
					playbackPlayer.Play(scale);
				}
				catch (Exception ex)
				{
					log.Error("Play command " + Strings.ErrorForCamera + this.DeviceName + ". " + Strings.Details + ex.Message, ex);
				}
			}
		}

		/// <summary>
		/// Command to Pause the streaming (sent by "self" instance).
		/// </summary>
		public void PauseCommandSelf()
		{
			dispatcher.SafeAccess(() => { IsPauseForEndOfStream = false; }, () => !disposed);
			Pause();

			log.Info(string.Format("Pause command send to {0}.", this.DeviceName));
		}

		/// <summary>
		/// Gets if the player can to pause.
		/// </summary>
		public virtual Boolean CanPause
		{
			get { return !disposed && playbackPlayer != null && playbackPlayer.CanPause; }
		}

		/// <summary>
		/// Pause player
		/// </summary>
		public virtual void Pause()
		{
			if (playbackPlayer == null)
				return;

			try
			{
				playbackPlayer.Pause();
			}
			catch (Exception ex)
			{
				log.Error("Pause command " + Strings.ErrorForCamera + this.DeviceName + ". " + Strings.Details + ex.Message, ex);
			}
		}

		/// <summary>
		/// Gets if the player can to resume.
		/// </summary>
		public virtual Boolean CanResume
		{
			get { return !disposed && playbackPlayer != null && playbackPlayer.CanResume; }
		}
		
		/// <summary>
		/// Resume player
		/// </summary>
		public virtual void Resume()
		{
			if (playbackPlayer != null)
			{
				try
				{
					isGetFrameCommand = false;
						isMoveCurrentTimeToCommand = false;
					playbackPlayer.Resume();
				}
				catch (Exception ex)
				{
					log.Error("Resume command " + Strings.ErrorForCamera + this.DeviceName + ". " + Strings.Details + ex.Message, ex);
				}
			}
		}
		
		#endregion
	}
}
