/*
 * Reacts to buffering events from an archive camera and manages the thumbnail strip and preview
 * popups shown over the playback tick bar. The buffering handlers update flags, notify the
 * buffering monitor, and post property-change notifications to the dispatcher. Each posted action
 * carries a guard that returns false once the view model is disposed. The thumbnail code follows a
 * fixed sequence. EvaluateAreThumbnailsAvailable picks the recorded stream,
 * CreateThumbnailsObjects builds the thumbnails view model and popups, and the download events
 * fill the preview image list. GetThumbnail then maps a UTC time to the displayed frame, the
 * neighbouring frame, the pan offset and the rotation, and DeactivateThumbnails and
 * DisposeThumbnailsObjects tear all of this down.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Services;
using Spark.Utils.MVVM;
using log4net;
using Topics.Radical.Windows.Presentation;
using Spark.Media;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.Tools;
using Spark.Localization;

namespace Spark.UserControls
{
    public abstract partial class AbstractSingleVideoInputDevicePlaybackViewModel : AbstractSingleVideoInputDeviceViewModel
    {
        protected virtual void archiveCamera_OnBufferingStop(object sender, EventArgs e)
        {
            // Resetting this flag first keeps later logic from treating the ended session as still
            // needing its buffered-recording time properties reset.
            isResetBufferedRecordingCurrentTimeProperties = false;

            try
            {
                // A failure to notify the monitor is only logged, so the rest of the stop handling
                // still runs.
                this.bufferingMonitor.NotifyBufferingForCameraEncoderEnded(this.SelectedStream.Uid, this);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Cannot notify buffering started to the buffering monitor. Details: {0}", ex.Message), ex);
            }

            // This runs before CurrentBufferedRecording is cleared below, so the auto-play check
            // still sees the recording that was just buffered.
            this.CheckAndStartAutoPlayOfBufferedRecordingOnBufferingStop();

            // CurrentBufferedRecording is shared with other threads through currentRecordingsLock,
            // so clearing it takes the write lock. The finally block releases the lock even if the
            // setter throws.
            this.currentRecordingsLock.EnterWriteLock();

            try
            {
                CurrentBufferedRecording = null;
            }
            finally
            {
                this.currentRecordingsLock.ExitWriteLock();
            }

            lastBufferingStatisticsArgs = null;

            // Property notifications are posted to the UI thread. AreBufferingPerformancesCritical
            // is cleared here, which undoes the flag set by the critical-performances handler.
            dispatcher.SafeAccessAsync(() =>
            {
                OnPropertyChanged(() => IsBuffering);
                AreBufferingPerformancesCritical = false;
            },
            () =>
            {
                return !disposed;
            });
        }

        protected virtual void archiveCamera_OnBufferingStatusChanged(object sender, StatusArgs e)
        {
            // Entering Buffering starts a new session: IsBuffering is raised, the
            // start-notification flag and the first-buffer timestamp are reset, and
            // buffered-recording queries stop being suspended.
            if (e.NewStatus == MediaSourceStatus.Buffering)
            {
                IsBuffering = true;
                startBufferingAlreadySent = false;

                this.lastBufferingFirstMediaBufferWrittenTimestamp = null;
                this.suspendBufferedRecordingsQueryUntilTheBufferingStarts = false;

                dispatcher.SafeAccessAsync(() =>
                {
                    OnPropertyChanged(() => IsBuffering);
                },
                () =>
                {
                    return !disposed;
                });

                try
                {
                    this.bufferingMonitor.NotifyBufferingForCameraEncoderStarted(this.SelectedStream.Uid, this);
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Cannot notify buffering started to the buffering monitor. Details: {0}", ex.Message), ex);
                }
            }
            else if (e.NewStatus == MediaSourceStatus.Exporting || e.NewStatus == MediaSourceStatus.Connected)
            {
                this.lastBufferingFirstMediaBufferWrittenTimestamp = null;
            }

            // This runs for every status, including ones not matched above, so command
            // availability and the status text always follow the latest status.
            dispatcher.SafeAccessAsync(() =>
            {
                OnPropertyChanged(() => IsBufferingStopped);
                OnPropertyChanged(() => BufferingStatus);
                OnPropertyChanged(() => CanStartBuffering);
                OnPropertyChanged(() => CanStopBuffering);
                OnPropertyChanged(() => CanStopBufferingStopBufferedPlaybackAndResetBufferingProperties);
                OnPropertyChanged(() => CanPlayPause);
            },
            () =>
            {
                return !disposed;
            });
        }

        /// <summary>
        /// Left empty and virtual, so derived view models can react to statistics or stream-info
        /// updates.
        /// </summary>
        protected virtual void archiveCamera_OnBufferingAcquisitionStatisticsUpdated(object sender, StatisticsArgs e)
        {
            // do nothing
        }

        protected virtual void archiveCamera_OnBufferingMediaStreamInfoChanged(object sender, MediaStreamInfoArgs e)
        {
            // do nothing
        }

        protected virtual void archiveCamera_OnBufferingAcquisitionError(object sender, MediaSourceErrorArgs e)
        {
            // This is cleared for every acquisition error, recoverable or not, so a failed
            // buffering attempt never leaves recording queries suspended.
            this.suspendBufferedRecordingsQueryUntilTheBufferingStarts = false;

            // Only unrecoverable errors trigger any action. Recoverable ones only clear the flag
            // above.
            if (e.IsAnUnrecoverableError)
            {
                switch (e.ErrorCode)
                {
                    // For these four codes, the recordings and alarms are queried again over the
                    // tick bar window around CurrentTimeUTC before playback is stopped. No
                    // buffering error is shown to the user.
                    case 1020400:
                    case 1020404:
                    case 1020457:
                    case 1020500:

                        bool allRecordings = true;

                        DateTime minRecordingStart = DateTime.MinValue;
                        DateTime maxRecordingStart = DateTime.MinValue;

                        try
                        {
                            // CalculateTickbarRecordingsQueryTimeSpanValues fills both bounds
                            // through ref parameters. If it or the query throws, the error is
                            // logged and Stop below still runs.
                            CalculateTickbarRecordingsQueryTimeSpanValues(CurrentTimeUTC, ref minRecordingStart, ref maxRecordingStart);

                            GetRecordingsAndAlarms(RecordingsQueryType.AllRecordings, minRecordingStart, maxRecordingStart, true);
                        }
                        catch (Exception ex)
                        {
                            log.Error(string.Format("Cannot calculate tickbar timespan values. Details: {0}", ex.Message), ex);
                        }

                        if (allRecordings)
                        {
                            Stop();
                        }

                        break;

                    default:

                        // For any other unrecoverable code, playback stops and the error code and
                        // description are shown through SetBufferingError on the UI thread.
                        Stop();
                        dispatcher.SafeAccessAsync(() =>
                        {
                            SetBufferingError(e.ErrorCode, e.ErrorDescription);
                        },
                        () =>
                        {
                            return !disposed;
                        });

                        break;
                }
            }
        }

        protected virtual void archiveCamera_OnBufferingError(object sender, MediaSourceErrorArgs e)
        {
            // A streams-joined code only sets isBufferingStreamsJoined and bypasses the
            // acquisition-error path, so it never stops playback. Every other code is handled
            // exactly like an acquisition error.
            if (e.ErrorCode == ReturnCodes.ERROR_FORMAT_STREAMS_JOINED)
            {
                this.isBufferingStreamsJoined = true;
            }
            else
            {
                this.archiveCamera_OnBufferingAcquisitionError(sender, e);
            }
        }

        protected virtual void archiveCamera_OnBufferingCriticalPerformances(object sender, DownloadCriticalPerformancesArgs e)
        {
            // Logs the device, the stream Uid, the source of the slowdown and the maximum queue
            // size.
            log.WarnFormat(Strings.BufferingDownloadCriticalPerformances, this.DeviceName, this.SelectedStream.Uid, e.DownloadCriticalPerformancesSource, e.MaxQueueSize);

            // Posted at Render priority so the warning shows promptly. The flag stays set until
            // archiveCamera_OnBufferingStop clears it.
            dispatcher.SafeAccessAsync(DispatcherPriority.Render, new Action(() =>
            {
                AreBufferingPerformancesCritical = true;
            }),
               () =>
               {
                   return !disposed;
               });
        }

        void archiveCamera_OnDownloadPausedForCriticalPerformances(object sender, DownloadPausedForCriticalPerformancesArgs e)
        {
            log.WarnFormat(Strings.BufferingDownloadPausedForCriticalPerformances, this.DeviceName, this.SelectedStream.Name, e.PauseSource);
        }

        void archiveCamera_OnDownloadResumedForCriticalPerformances(object sender, EventArgs e)
        {
            log.WarnFormat(Strings.BufferingDownloadResumedForCriticalPerformances, this.DeviceName, this.SelectedStream.Name);
        }

        void archiveCamera_OnFirstMediaBufferDownloaded(object sender, FirstMediaBufferDownloadedArgs e)
        {
            // Kept until the next Buffering, Exporting or Connected status clears it.
            this.lastBufferingFirstMediaBufferWrittenTimestamp = e.UtcTimestamp;
        }

        #region Thumbnails

        /// <summary>
        /// True only while no thumbnails view model exists, so CreateThumbnailsObjects can be
        /// guarded against building a second one.
        /// </summary>
        protected virtual bool CanCreateThumbnailsObject
        {
            get { return this.thumbnailsViewModel == null; }
        }

        /// <summary>
        /// Does nothing without a tick bar, because the popup widths are taken from its
        /// ActualWidth.
        /// </summary>
        protected virtual void CreateThumbnailsObjects(SparkTickBar sparkTickbar)
        {
            if (sparkTickbar == null)
                return;

            // Event handlers are attached right after Initialize. DisposeThumbnailsObjects
            // detaches the same four handlers.
            thumbnailsViewModel = viewModelResolver.GetViewModel<ThumbnailsViewModel>();
            thumbnailsViewModel.Initialize(thumbnailsStream);
            thumbnailsViewModel.OnThumbnailsDownloadStart += thumbnailsViewModel_OnThumbnailsDownloadStart;
            thumbnailsViewModel.OnThumbnailsDownloadStop += thumbnailsViewModel_OnThumbnailsDownloadStop;
            thumbnailsViewModel.OnThumbnailsDownloadProgress += thumbnailsViewModel_OnThumbnailsDownloadProgress;
            thumbnailsViewModel.OnThumbnailsListCleared += thumbnailsViewModel_OnThumbnailsListCleared;

            // Each popup is built only when both its view and its view model are null, so repeated
            // calls reuse the existing popups.
            if (ThumbnailsPopupView == null && ThumbnailsPopupViewModel == null)
            {
                // The callback assigns the view model, and the width assignment that follows
                // relies on that assignment having happened.
                ThumbnailsPopupView = userControlResolver.GetUserControl
                    <ThumbnailsPopupView,
                    ThumbnailsPopupViewModel>(vm =>
                    {
                        ThumbnailsPopupViewModel = vm;
                    });

                ThumbnailsPopupViewModel.Width = sparkTickbar.ActualWidth;
            }

            if (ThumbnailsPreviewPopupView == null && ThumbnailsPreviewPopupViewModel == null)
            {
                ThumbnailsPreviewPopupView = 
                    userControlResolver.GetUserControl
                    <ThumbnailsPreviewPopupView,
                    ThumbnailsPreviewPopupViewModel>(vm =>
                    {
                        // The preview view model is initialized with this tile's quad container id
                        // and position before it is stored.
                        vm.Initialize(this.QuadContainerId, this.TilePositionInQuadContainer);

                        ThumbnailsPreviewPopupViewModel = vm;
                    });

                ThumbnailsPreviewPopupView.Height = PREVIEW_POPUP_HEIGHT;
                ThumbnailsPreviewPopupViewModel.Width = sparkTickbar.ActualWidth;
            }
        }

        protected virtual void DisposeThumbnailsObjects()
        {
            // Handlers are detached before Dispose, so a disposed thumbnails view model cannot
            // call back into this instance.
            if (this.thumbnailsViewModel != null)
            {
                this.thumbnailsViewModel.OnThumbnailsDownloadStart -= thumbnailsViewModel_OnThumbnailsDownloadStart;
                this.thumbnailsViewModel.OnThumbnailsDownloadStop -= thumbnailsViewModel_OnThumbnailsDownloadStop;
                this.thumbnailsViewModel.OnThumbnailsDownloadProgress -= thumbnailsViewModel_OnThumbnailsDownloadProgress;
                this.thumbnailsViewModel.OnThumbnailsListCleared -= thumbnailsViewModel_OnThumbnailsListCleared;
                this.thumbnailsViewModel.Dispose();
                this.thumbnailsViewModel = null;
            }

            // Both popup views are released and nulled. Their view model properties are left as
            // they are.
            userControlResolver.Release(ThumbnailsPopupView);
            ThumbnailsPopupView = null;

            userControlResolver.Release(ThumbnailsPreviewPopupView);
            ThumbnailsPreviewPopupView = null;

            if (this.SparkTickBar != null)
            {
                this.SparkTickBar.SizeChanged -= SparkTickBar_SizeChanged;
            }
        }

        protected virtual void DeactivateThumbnails()
        {
            // Waits for a running download to stop before anything is cleared. The clearing step
            // is then posted to the UI thread.
            if (this.thumbnailsViewModel != null && thumbnailsViewModel.CanWaitForStopDownload)
            {
                this.thumbnailsViewModel.WaitForStopDownload();
            }

            dispatcher.SafeAccessAsync(() =>
            {
                // Clears the tick bar thumbnail, the downloaded list, and the two preview images
                // along with the preview list.
                ThumbnailsImage = null;
                if (thumbnailsViewModel != null)
                {
                    thumbnailsViewModel.ClearThumbnails();
                }
                if (ThumbnailsPreviewPopupViewModel != null)
                {
                    ThumbnailsPreviewPopupViewModel.Image = null;
                    ThumbnailsPreviewPopupViewModel.Image2 = null;
                    ThumbnailsPreviewPopupViewModel.ClearThumbnailsPreview();
                }
            },
               () =>
               {
                   return !disposed;
               });
        }

        protected virtual void EvaluateAreThumbnailsActive()
        {
            // Reads AreThumbnailsAvailable, so EvaluateAreThumbnailsAvailable must run first for
            // the result to be current.
            AreThumbnailsActive = AreThumbnailsAvailable && AreThumbnailsEnabledOnClient && AreToolbarsInFullMode;
        }

        protected virtual void EvaluateAreThumbnailsAvailable()
        {
            // Stays null unless a usable stream is found, so the thumbnailsStream field is cleared
            // when thumbnails cannot be used.
            IRecordedStream _thumbnailsStream = null;

            if (VideoInput != null)
            {
                List<IVideoStream> thumbStreams = VideoInput.FindVideoStreamsWithTag(VideoStreamTags.ThumbnailsSecondary).ToList();
                // Supported means at least one video stream carries the ThumbnailsSecondary tag.
                // When none does, the Enabled and PrivilegesAcquired values are not reset here,
                // but AreThumbnailsAvailable still ends up false.
                this.AreThumbnailsSupported = thumbStreams.Count > 0;
                if (this.AreThumbnailsSupported)
                {
                    List<IVideoStream> enabledThumbStreams = thumbStreams.Where(vs => vs.Enabled).ToList();
                    if (enabledThumbStreams.Count > 0)
                    {
                        // Collects the enabled recordings of all enabled thumbnail streams. Only
                        // recordings whose export privilege is acquired can be used as the source.
                        List<IRecordedStream> enabledRecordings = enabledThumbStreams.SelectMany(vs => vs.RecordedStreams).Where(rs => rs.Enabled).ToList();
                        if (enabledRecordings.Count > 0)
                        {
                            AreThumbnailsEnabled = true;

                            List<IRecordedStream> privilegesAcquiredRecordings = enabledRecordings.Where(rs => rs.IsExportPrivilegeAcquired).ToList();
                            if (privilegesAcquiredRecordings.Count > 0)
                            {
                                AreThumbnailsPrivilegesAcquired = true;
                                if (privilegesAcquiredRecordings.Count == 1)
                                {
                                    // With exactly one privileged recording, that recording is
                                    // used directly.
                                    _thumbnailsStream = privilegesAcquiredRecordings[0];
                                }
                                else
                                {
                                    // multirecording
                                    List<IRecordedStream> primaryStreams = enabledThumbStreams.Select(vs => vs.SelectBestRecordedStream()).Join(privilegesAcquiredRecordings, rs => rs.Uid, ptrs => ptrs.Uid, (rs, ptrs) => ptrs).ToList();
                                    // With several privileged recordings, the best recorded stream
                                    // of each enabled thumbnail stream is matched by Uid against
                                    // the privileged list. The first match is used, and if there
                                    // is no match the first privileged recording is used instead.
                                    if (primaryStreams.Count > 0)
                                    {
                                        _thumbnailsStream = primaryStreams[0];
                                    }
                                    else
                                    {
                                        _thumbnailsStream = privilegesAcquiredRecordings[0];
                                    }
                                }
                            }
                            else
                            {
                                AreThumbnailsPrivilegesAcquired = false;
                            }
                        }
                        else
                        {
                            AreThumbnailsEnabled = false;
                            AreThumbnailsPrivilegesAcquired = false;
                        }
                    }
                    else
                    {
                        AreThumbnailsEnabled = false;
                        AreThumbnailsPrivilegesAcquired = false;
                    }
                }
            }
            else
            {
                AreThumbnailsSupported = false;
                AreThumbnailsEnabled = false;
                AreThumbnailsPrivilegesAcquired = false;
            }

            thumbnailsStream = _thumbnailsStream;
            // An existing thumbnails view model is re-initialized only when a stream was found. A
            // null result leaves it bound to its previous stream.
            if (thumbnailsStream != null && thumbnailsViewModel != null)
            {
                thumbnailsViewModel.Initialize(thumbnailsStream);
            }

            // Availability requires all three checks. For example, a supported and enabled stream
            // without an acquired export privilege gives false.
            AreThumbnailsAvailable = AreThumbnailsSupported && AreThumbnailsEnabled && AreThumbnailsPrivilegesAcquired;
        }

        protected virtual void SparkTickBar_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The preview popup follows the new tick bar width only while the preview is enabled.
            // The plain thumbnail popup always follows it.
            if ((ThumbnailsPreviewPopupViewModel != null) && IsThumbnailsPreviewEnabled)
            {
                ThumbnailsPreviewPopupViewModel.Width = e.NewSize.Width;
            }
            if (ThumbnailsPopupViewModel != null)
            {
                ThumbnailsPopupViewModel.Width = SparkTickBar.ActualWidth;
            }
        }

        protected virtual void thumbnailsViewModel_OnThumbnailsDownloadStart(object sender, EventArgs e)
        {
            // Each new download starts the preview progress at zero.
            if (this.ThumbnailsPreviewPopupViewModel != null)
                ThumbnailsPreviewPopupViewModel.ThumbnailsDownloadPercentage = 0.0;
        }

        protected virtual void thumbnailsViewModel_OnThumbnailsDownloadStop(object sender, ThumbnailsViewModel.ThumbnailsDownloadStopEventArgs e)
        {
            // This line runs on the raising thread and assumes the preview popup view model
            // exists. The remaining updates are posted at Render priority.
            ThumbnailsPreviewPopupViewModel.IsThumbnailsInDownload = false;

            dispatcher.SafeAccessAsync(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
            {
                var current = thumbnailsViewModel.ThumbnailsList;
                var l = current.Count();
                // An empty preview list is rebuilt from the whole downloaded list, ordered by
                // FrameTime. Otherwise only the frames carried by this event are appended.
                if (this.ThumbnailsPreviewPopupViewModel.ThumbanilsImages.Count == 0)
                    this.ThumbnailsPreviewPopupViewModel.ThumbanilsImages = new System.Collections.ObjectModel.ObservableCollection<ImageSource>(current.OrderBy(kvp => kvp.FrameTime).Select(t => t.Frame));
                else
                {
                    foreach (var thumb in e.Thumbnails)
                        this.ThumbnailsPreviewPopupViewModel.ThumbanilsImages.Add(thumb.Frame);
                }

                ThumbnailsPreviewPopupViewModel.ThumbnailsDownloadPercentage = e.Percentage;

                // When the preview is open, GetThumbnail runs again so the shown frame and its
                // neighbour come from the updated list.
                if (IsOpenThumbnailsPreviewPopup)
                {
                    GetThumbnail(CurrentTimeUTC, true);
                }
            }),
            () =>
            {
                return !disposed && ThumbnailsPreviewPopupViewModel != null;
            });
        }

        /// <summary>
        /// Progress is pushed at Render priority. The guard also requires the preview view model to
        /// exist.
        /// </summary>
        protected virtual void thumbnailsViewModel_OnThumbnailsDownloadProgress(object sender, ThumbnailsViewModel.ThumbnailsDownloadProgressEventArgs e)
        {
            dispatcher.SafeAccessAsync(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
            {
                ThumbnailsPreviewPopupViewModel.ThumbnailsDownloadPercentage = e.Percentage;
            }),
               () =>
               {
                   return !disposed && ThumbnailsPreviewPopupViewModel != null;
               });
        }

        protected virtual void thumbnailsViewModel_OnThumbnailsListCleared(object sender, EventArgs e)
        {
            dispatcher.SafeAccessAsync(System.Windows.Threading.DispatcherPriority.Render, new Action(() =>
            {
                ThumbnailsPreviewPopupViewModel.ClearThumbnailsPreview();
            }),
               () =>
               {
                   return !disposed && ThumbnailsPreviewPopupViewModel != null;
               });
        }

        private void OpenThumbnailsPreview()
        {
            // Opens only when the preview view model exists, the preview is enabled and the
            // toolbars are in full mode. The plain thumbnail popup is closed first, so only one of
            // the two is open.
            if (ThumbnailsPreviewPopupViewModel != null && IsThumbnailsPreviewEnabled && AreToolbarsInFullMode)
            {
                ThumbnailsPreviewPopupViewModel.CurrentTime = this.CurrentTime;
                IsOpenThumbnailsPopup = false;
                IsOpenThumbnailsPreviewPopup = true;

                // GetThumbnail sets thumbnailsFrameLocalTime, indexFrameInLocalList and
                // panThumbnails, so it must run before the two lines that read them.
                this.GetThumbnail(this.CurrentTimeUTC, true);

                ThumbnailsPreviewPopupViewModel.ThumbnailsFrameTime = thumbnailsFrameLocalTime;
                PanXOfOverviewThumbnailsImages();
            }
        }

        protected void SetThumbPosition(Point point)
        {
            // Places the popup 100 pixels left of the pointer and clamps it inside the tick bar.
            // For example, with an 800-pixel tick bar and a 200-pixel image width, X = 50 gives 0,
            // X = 400 gives 300, and X = 750 gives 600.
            if (AreThumbnailsActive && ThumbnailsPopupViewModel != null)
            {
                if (point.X - 100 >= 0 && point.X + THUMBNAILS_IMAGE_WIDTH - 100 <= SparkTickBar.ActualWidth)
                {
                    ThumbnailsPopupViewModel.ContentHorizontalOffset = point.X - 100;
                }
                else if (point.X - 100 < 0)
                {
                    ThumbnailsPopupViewModel.ContentHorizontalOffset = 0;
                }
                else if (point.X + THUMBNAILS_IMAGE_WIDTH - 100 > SparkTickBar.ActualWidth)
                {
                    ThumbnailsPopupViewModel.ContentHorizontalOffset = SparkTickBar.ActualWidth - THUMBNAILS_IMAGE_WIDTH;
                }
            }
        }

        /// <summary>
        /// Posizionamento in x dell'immagine in primo piano
        /// </summary>
        protected void PanXOfOverviewThumbnailsImages()
        {
            // Shifts the strip left by one preview image width per index, plus the fractional pan,
            // from an anchor near the tick bar centre. Nothing moves while indexFrameInLocalList
            // is -1.
            if (AreThumbnailsActive && ThumbnailsPreviewPopupViewModel != null && indexFrameInLocalList != -1)
                ThumbnailsPreviewPopupViewModel.X = (SparkTickBar.ActualWidth / 2) - 80.5 - (PREVIEW_THUMBNAILS_IMAGE_WIDTH * indexFrameInLocalList) - panThumbnails;
        }

        /// <summary>
        /// Impostazione dell'immagine evidenziata sotto il tick
        /// </summary>
        /// <param name="thumbnailUtcTime">tempo utc da replicare</param>
        /// <param name="isMouseLeftButtonDown">è true soltando quando il pulsante sn del mouse viene premuto,poichè l'aggiornamento delle immagini di anteprima va fatto soltanto in quel caso.</param>
        protected void GetThumbnail(DateTime thumbnailUtcTime, bool isMouseLeftButtonDown)
        {
            try
            {
                // Takes the nearest thumbnail at or before the time, within
                // MillisecondsBetweenTwoThumbs. Any exception is caught below, where it is logged
                // and the tick bar image is cleared.
                var thumbnail = thumbnailsViewModel.GetFirstThumbnailBeforeDateTime(thumbnailUtcTime, MillisecondsBetweenTwoThumbs);

                if (thumbnail != null)
                {
                    // The preview pan, neighbour and rotation are updated only when the preview is
                    // enabled and the caller passes true. The tick bar image is updated in every
                    // case.
                    if (IsThumbnailsPreviewEnabled & isMouseLeftButtonDown)
                    {
                        uint ms = 0;
                        var nextthumbnail = thumbnailsViewModel.GetFirstThumbnailAfterDateTime(thumbnailUtcTime, MillisecondsBetweenTwoThumbs * 2);

                        if (nextthumbnail != null)
                        {
                            // ms is the gap to the next thumbnail, and the pan is the elapsed
                            // share of that gap in image widths. For example, with thumbnails at
                            // t0 and t0 + 1000 ms and a request at t0 + 250 ms, the pan is
                            // round(250·W) / 1000, a quarter of the image width W.
                            ms = (uint)(nextthumbnail.UtcFrameTime - thumbnail.UtcFrameTime).TotalMilliseconds;
                            panThumbnails = Math.Round(Math.Round((thumbnailUtcTime - thumbnail.UtcFrameTime).TotalMilliseconds) * PREVIEW_THUMBNAILS_IMAGE_WIDTH) / ms;
                        }
                        else
                        {
                            // Without a next thumbnail, the nominal spacing is used and the
                            // rotation is reset, while panThumbnails keeps its previous value.
                            ms = MillisecondsBetweenTwoThumbs;
                            ThumbnailsPreviewPopupViewModel.Rotation = 0.0;
                        }

                        // Image2 and the index are recomputed only when the main frame changes.
                        if (ThumbnailsPreviewPopupViewModel.Image != thumbnail.Frame)
                        {
                            ThumbnailsPreviewPopupViewModel.Image = thumbnail.Frame;
                            thumbnailsFrameLocalTime = thumbnail.FrameTime;

                            int i = ThumbnailsPreviewPopupViewModel.ThumbanilsImages.IndexOf(thumbnail.Frame);
                            // Image2 is the frame that follows in the preview list. If the frame
                            // is missing or is the last one, the index is set to the last position
                            // and Image2 is cleared.
                            if (i != -1 && i < ThumbnailsPreviewPopupViewModel.ThumbanilsImages.Count - 1)
                            {
                                ThumbnailsPreviewPopupViewModel.Image2 = ThumbnailsPreviewPopupViewModel.ThumbanilsImages[i + 1];
                            }
                            else
                            {
                                i = ThumbnailsPreviewPopupViewModel.ThumbanilsImages.Count - 1;
                                ThumbnailsPreviewPopupViewModel.Image2 = null;
                            }
                            indexFrameInLocalList = i;
                        }


                        if (ThumbnailsPreviewPopupViewModel.Is3DThumbnailsActive)
                        {
                            // The rotation is the elapsed share of ms times 90, rounded to
                            // hundredths. With 250 of 1000 ms, round(25) · 90 / 100 gives 22.5.
                            ThumbnailsPreviewPopupViewModel.Rotation =
                                Math.Round(Math.Round((thumbnailUtcTime - thumbnail.UtcFrameTime).TotalMilliseconds * 100 / ms) * 90) / 100;
                        }
                    }

                    if (ThumbnailsImage != thumbnail.Frame)
                    {
                        this.ThumbnailsImage = thumbnail.Frame;
                    }
                }
                else
                {
                    ThumbnailsImage = null;

                    // With no thumbnail, the preview images are cleared only if the preview list
                    // is empty. Rotation and pan are reset either way.
                    if (IsThumbnailsPreviewEnabled && ThumbnailsPreviewPopupViewModel.ThumbanilsImages.Count == 0)
                    {
                        ThumbnailsPreviewPopupViewModel.Image = null;
                        ThumbnailsPreviewPopupViewModel.Image2 = null;
                    }
                    ThumbnailsPreviewPopupViewModel.Rotation = 0.0;
                    panThumbnails = 0;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex.Message, ex);
                this.ThumbnailsImage = null;
            }
        }

        protected virtual void SaveThumbnailsParameters()
        {
            // salvo le impostazioni delle anteprime
            bool changed = false;

            // Each of the three settings is written only when it differs from the stored value.
            if (Is3DThumbnailsActive != Spark.DAL.Properties.Settings.Default.ThumbnailsPreview3DActive)
            {
                Spark.DAL.Properties.Settings.Default.ThumbnailsPreview3DActive = Is3DThumbnailsActive;
                changed = true;
            }
            if (IsThumbnailsPreviewEnabled != Spark.DAL.Properties.Settings.Default.ThumbnailsPreviewEnable)
            {
                Spark.DAL.Properties.Settings.Default.ThumbnailsPreviewEnable = IsThumbnailsPreviewEnabled;
                changed = true;
            }
            if (AreThumbnailsEnabledOnClient != Spark.DAL.Properties.Settings.Default.ThumbnailsEnable)
            {
                Spark.DAL.Properties.Settings.Default.ThumbnailsEnable = AreThumbnailsEnabledOnClient;
                changed = true;
            }

            // Save runs once, and only if at least one setting changed.
            if (changed)
            {
                Spark.DAL.Properties.Settings.Default.Save();
            }
        }
        #endregion

        /// <summary>
        /// Closes the date-time, tile-warning, tick bar flyout, speed, zoom and quality popups. The
        /// thumbnail popups are not touched here.
        /// </summary>
        protected void CloseAllPopup()
        {
            IsOpenPopupDateTimePlayback = false;
            IsOpenPopupTileWarning = false;
            IsOpenFlyoutTickbar = false;
            IsOpenPopupSpeedSlider = false;
            IsOpenPopupZoomSlider = false;
            IsOpenPopupQuality = false;
        }
    }
}
