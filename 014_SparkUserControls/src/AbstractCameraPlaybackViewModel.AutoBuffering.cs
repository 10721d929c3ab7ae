/*
 * Drives automatic buffering and auto-play for recorded camera playback. Buffering statistics are
 * used to locate the archive recording being buffered. The code then checks whether every frame of
 * that recording arrived, and either resumes buffering at the last frame or moves on to the
 * recording that follows. As playback nears the end of a recording, buffering of the next one
 * starts early. Shared state is held under currentRecordingsLock: CurrentRecording and
 * CurrentBufferedRecording are replaced only under its write lock. startBufferingAlreadySent and
 * bufferingRequestedStartTime stop a start request from being sent twice. Property changes for the
 * UI are queued on the dispatcher.
 */
using log4net;
using Spark.Cameras;
using Spark.Client.Sdk;
using Spark.Media;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Services;
using System;
using System.Linq;
using System.Windows.Threading;
using Topics.Radical.Linq;
using Spark.Cameras.Export;
using System.Diagnostics.CodeAnalysis;

namespace Spark.UserControls
{
	public abstract partial class AbstractCameraPlaybackViewModel
		: AbstractCameraViewModel
	{
		#region Private Methods
		/// <summary>
		/// Returns how long playback should wait for buffering, scaled by play speed; 0 when no
		/// buffered recording is set. For example, a setting of 10 seconds at PlayScale 2 gives 20;
		/// a PlayScale of zero or below counts as 1.
		/// </summary>
		private double GetSecondsToWaitBeforeStartBuffering()
		{
			currentRecordingsLock.EnterReadLock();
			try
			{
				if (CurrentBufferedRecording == null)
				{
					return 0;
				}

				double playScale = this.PlayScale > 0 ? this.PlayScale : 1;

				return DAL.Properties.Settings.Default.BufferingSecondsToWaitBeforeStartBufferedStreamOnLowResStream *
					playScale;
			}
			finally
			{
				currentRecordingsLock.ExitReadLock();
			}
		}

		/// <summary>
		/// Without the timestamp of the first written media buffer there is nothing to anchor the
		/// search, so the result is null.
		/// </summary>
		protected virtual Recording FindBufferedRecording(Guid encoderUid)
		{
			if (!this.lastBufferingFirstMediaBufferWrittenTimestamp.HasValue)
			{
				log.Debug("FindBufferedRecording - we cannot find the current buffered recording because the lastBufferingFirstMediaBufferWrittenTimestamp is still null.");

				return null;
			}

			if (this.bufferedCamera != null)
			{
				DateTime timestamp = this.lastBufferingFirstMediaBufferWrittenTimestamp.Value;
				// When that first-written timestamp lies inside the downloaded span, the midpoint
				// of the span is used instead. For example, a download starting at 10:00:00 with a
				// last frame at 10:00:20 gives 10:00:10.
				if (this.lastBufferingStatisticsArgs != null &&
					this.lastBufferingStatisticsArgs.DownloadUtcStartTime <= this.lastBufferingFirstMediaBufferWrittenTimestamp.Value &&
					this.lastBufferingStatisticsArgs.LastDownloadedUtcFrameTime >= this.lastBufferingFirstMediaBufferWrittenTimestamp.Value)
				{
					timestamp = this.lastBufferingStatisticsArgs.LastDownloadedUtcFrameTime -
						TimeSpan.FromTicks((this.lastBufferingStatisticsArgs.LastDownloadedUtcFrameTime -
						this.lastBufferingStatisticsArgs.DownloadUtcStartTime).Ticks / 2);
				}

				log.Debug("FindBufferedRecording - timeStamp: " + timestamp.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat));

				try
				{
					// The archive is requested only when archiveCamera is an IArchiveCamera;
					// otherwise the stream is null and the method returns null.
					Stream recordingsStream = (this.archiveCamera as IArchiveCamera)?.GetArchive(encoderUid);

					if (recordingsStream != null && recordingsStream.Recordings.Length != 0)
					{
						// A recording matches if it started at or before the timestamp and either
						// stops at or after it or has no stop time, so an open recording matches
						// any later timestamp. If several match, the last one in archive order
						// wins.
						Recording bufferedRecording = recordingsStream.Recordings.LastOrDefault(rec => rec.StartTime <= timestamp &&
							((rec.StopTime.HasValue && rec.StopTime.Value >= timestamp) || !rec.StopTime.HasValue));

						if (bufferedRecording != null)
						{
							log.DebugFormat("FindBufferedRecording - bufferedRecording: startitime {0}, stoptime {1}, id {2} for timestamp {3} : ",
								bufferedRecording.StartTime.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat),
								bufferedRecording.StopTime.HasValue ? bufferedRecording.StopTime.Value.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat) : string.Empty,
								bufferedRecording.Id, timestamp.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat));
						}
						else
						{
							log.Debug("FindBufferedRecording - bufferedRecording: null");
						}

						return bufferedRecording;
					}
				}
				catch (Exception e)
				{
					// Failures are logged and the method falls through to return null, so callers
					// see a failure exactly as they see "not found".
					log.Error(string.Format(Localization.Strings.ErrorWhileSearchingForBufferedRecording, this.bufferedCamera.Name,
						encoderUid, "NA"), e);
				}
			}

			return null;
		}

		/// <summary>
		/// Wraps the recording found for the selected encoder in a new view model, tagged with the
		/// requested buffering start. It is published under the write lock so readers never see it
		/// half-set. Nothing changes when no recording is found.
		/// </summary>
		protected void FindAndSetCurrentBufferedRecording()
		{
			Recording bufferedRecording = this.FindBufferedRecording(this.SelectedEncoder.Uid);

			if (bufferedRecording != null)
			{
				currentRecordingsLock.EnterWriteLock();
				try
				{
					this.CurrentBufferedRecording = new BufferedRecordingViewModel(bufferedRecording, this.SelectedEncoder.Stream as IRecordedStream,
						this.TimeZoneInfo, this.bufferingRequestedStartTime);
					// Runs inside the write lock, so the playing-versus-buffering comparison sees
					// the new value.
					this.EvaluateIsPlayingRecordingTheBufferingRecording();
				}
				finally
				{
					currentRecordingsLock.ExitWriteLock();
				}
			}
		}

		/// <summary>
		/// Called after a buffering stream ends. It returns true only when a new
		/// StopAndStartBuffering was issued, either to resume the current recording or to begin the
		/// next one. Errors are logged and yield false.
		/// </summary>
		private bool CheckIfWeBufferedAllTheRecordingFindTheNextOneToBufferAndStartBuffering()
		{
			bool nextBufferingStarted = false;

			try
			{
				// Acts only when buffering ended on end-of-stream and a real last-frame time is
				// known; DateTime.MinValue means no frame has been downloaded yet.
				if (this.IsBufferingStoppedEndStream &&
					this.CurrentCameraBufferingRecording != null &&
					this.lastBufferingStatisticsArgs != null &&
					this.lastBufferingStatisticsArgs.LastDownloadedUtcFrameTime != DateTime.MinValue)
				{
					RecordingViewModel nextRecordingToBuffer = null;
					DateTime nextTimestampToStartBufferingFrom = DateTime.MinValue;

					// With joined streams, neither the resume check nor the next-recording search
					// runs, so the method starts nothing and returns false.
					bool startBufferingNextRecording = !this.isBufferingStreamsJoined;

					// Before starting the buffering of the next recording we check that we have really buffered all the frames of the current one
					if (!this.isBufferingStreamsJoined)
					{
						bool bufferingStopTimeUTCAlreadyKnown = false; 
						// If the stop time is still unknown locally, the server archive is asked
						// for it. If the recording has stopped there, its stop time is copied into
						// the view model. An archive error leaves the flag false, which is treated
						// as "fully downloaded".
						if (!this.CurrentCameraBufferingRecording.StopTimeUTC.HasValue)
						{
							try
							{
								Stream recordingsStream = (this.archiveCamera as IArchiveCamera)?.GetArchive(this.SelectedEncoder.Uid);

								if (recordingsStream != null && recordingsStream.Recordings.Any())
								{
									bufferingStopTimeUTCAlreadyKnown = true;
									Recording serverBufferingRecording =
										recordingsStream.Recordings.FirstOrDefault(r => r.Id == this.CurrentCameraBufferingRecording.Id);

									if (serverBufferingRecording != null && serverBufferingRecording.StopTime.HasValue)
									{
										this.CurrentCameraBufferingRecording.Initialize(serverBufferingRecording,
											this.SelectedEncoder.Stream as IRecordedStream,
											this.TimeZoneInfo);
									}
								}
							}
							catch (Exception)
							{
							}
						}
						else
						{
							bufferingStopTimeUTCAlreadyKnown = true;
						}

						bool currentBufferingRecordingStillDownloading = false;

						if (bufferingStopTimeUTCAlreadyKnown)
						{
							// A 500 ms tolerance is applied. With a stop time of 12:00:10.000, a
							// last frame at 12:00:09.400 gives 12:00:09.900, which is still short,
							// so buffering resumes from 09.400. A last frame at 09.600 gives
							// 10.100 and counts as complete.
							DateTime lastBufferingFrametimeAdjusted = this.lastBufferingStatisticsArgs
								.LastDownloadedUtcFrameTime + TimeSpan.FromMilliseconds(500);

							if (this.CurrentCameraBufferingRecording.StopTimeUTC.HasValue)
							{
								currentBufferingRecordingStillDownloading = lastBufferingFrametimeAdjusted <
									this.CurrentCameraBufferingRecording.StopTimeUTC.Value;
							}
							else
							{
								// With no stop time, any last frame later than 500 ms before the
								// start counts as still downloading, so an open recording keeps
								// being resumed.
								currentBufferingRecordingStillDownloading = lastBufferingFrametimeAdjusted >
									this.CurrentCameraBufferingRecording.StartTimeUTC;
							}
						}

						// Resuming reuses the same recording and starts from the last downloaded
						// frame rather than from the recording's start.
						if (currentBufferingRecordingStillDownloading)
						{
							nextRecordingToBuffer = this.CurrentCameraBufferingRecording;
							nextTimestampToStartBufferingFrom = this.lastBufferingStatisticsArgs.LastDownloadedUtcFrameTime;
							startBufferingNextRecording = false;

							log.WarnFormat("We found that buffering operation for for recId = {0} camera {1} has terminated before all the frames " +
								 "have been received - Expected stop time UTC = {2} - Current last buffered frame time UTC = {3}. So we have to re-start buffering for this recId from {4}",
							   nextRecordingToBuffer.Id, this.Device.Name, this.CurrentCameraBufferingRecording.StopTimeUTC.HasValue ? this.CurrentCameraBufferingRecording.StopTimeUTC.Value.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat) : "----",
							   this.lastBufferingStatisticsArgs.LastDownloadedUtcFrameTime.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat),
							   nextTimestampToStartBufferingFrom.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat));
						}
					}


					if (startBufferingNextRecording)
					{
						// The next recording is searched from the last downloaded frame, and
						// buffering of it starts at its own start time.
						nextRecordingToBuffer = this.FindNextRecordingToBuffer(this.lastBufferingStatisticsArgs.LastDownloadedUtcFrameTime);
						if (nextRecordingToBuffer != null)
						{
							nextTimestampToStartBufferingFrom = nextRecordingToBuffer.StartTimeUTC;
						}
					}

					if (nextRecordingToBuffer != null)
					{
						// Set before the request goes out, so the end-of-recording check does not
						// send a second start for the same point.
						this.startBufferingAlreadySent = true;

						this.StopAndStartBuffering(nextRecordingToBuffer, nextTimestampToStartBufferingFrom);

						log.InfoFormat("Play command with buffering (Continue function) sent to camera {0} for recId = {1} ({2} UTC - {3} UTC) start time UTC = {4}",
							this.Device.Name, nextRecordingToBuffer.Id,
							nextRecordingToBuffer.StartTimeUTC.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat),
							nextRecordingToBuffer.StopTimeUTC.HasValue ? nextRecordingToBuffer.StopTimeUTC.Value.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat) : "----",
							nextTimestampToStartBufferingFrom.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat));

						nextBufferingStarted = true;
					}
				}
			}
			catch (Exception e)
			{
				log.Error(string.Format("Error while evaluating the next recording to buffer. Details {0}", e.Message), e);
			}

			return nextBufferingStarted;
		}

		/// <summary>
		/// Returns a recording starting within the 1000 ms after the timestamp: after the
		/// timestamp, and at or before timestamp + 1000 ms. For 12:00:10.0, a recording starting at
		/// 12:00:10.6 qualifies; one starting at 12:00:11.2 does not.
		/// </summary>
		private RecordingViewModel FindNextRecordingToBuffer(DateTime timestamp)
		{
			DateTime adjustedTimestamp = timestamp.AddMilliseconds(1000);

			// When a buffered recording view model already covers the adjusted time, no new
			// buffering is needed and null is returned.
			if (this.FindBufferedRecordingViewModel(this.SelectedEncoder.Uid, adjustedTimestamp) == null)
			{
				// The local CameraRecordings list is searched first. The server archive is queried
				// only when the local list has no match, and a hit there is wrapped in a new view
				// model.
				RecordingViewModel nextRecordingToBuffer = CameraRecordings.FirstOrDefault(rec =>
					rec.StartTimeUTC > timestamp && rec.StartTimeUTC <= adjustedTimestamp);

				if (nextRecordingToBuffer == null)
				{
					try
					{
						Recording nextRecording = (this.archiveCamera as IArchiveCamera)?.GetArchive(this.SelectedEncoder.Uid).Recordings.FirstOrDefault(rec =>
							rec.StartTime > timestamp && rec.StartTime <= adjustedTimestamp);

						if (nextRecording != null)
						{
							return new RecordingViewModel(nextRecording, this.SelectedEncoder.Stream as IRecordedStream, this.TimeZoneInfo);
						}
					}
					catch (Exception e)
					{
						log.Error(string.Format("Error while searching the NextRecordingToBuffer. Details {0}", e.Message), e);
					}
				}
				else
				{
					return nextRecordingToBuffer;
				}
			}

			return null;
		}

		/// <summary>
		/// Runs when buffering stops. It takes an upgradeable read lock so the write lock can be
		/// acquired inside, both by FindAndSetCurrentBufferedRecording and when CurrentRecording is
		/// replaced.
		/// </summary>
		private void CheckAndStartAutoPlayOfBufferedRecordingOnBufferingStop()
		{
			currentRecordingsLock.EnterUpgradeableReadLock();

			try
			{
				if (this.CurrentBufferedRecording == null)
				{
					this.FindAndSetCurrentBufferedRecording();
				}

				// Auto-play needs a buffered recording, buffering that is not aborting, and
				// forward play; a PlayScale of zero or below skips everything.
				if (this.CurrentBufferedRecording != null && !this.IsBufferingAborting && this.PlayScale > 0)
				{
					// There are two trigger cases. The first is being stopped exactly at the
					// requested buffering start after the buffering stream ended or joined. The
					// second is being paused, or pausing, because playback hit the end of the
					// stream.
					if ((this.IsStopped && (this.IsBufferingStoppedEndStream || this.isBufferingStreamsJoined) &&
						CurrentTimeUTC == this.bufferingRequestedStartTime) ||
						(this.IsPauseForEndOfStream && (this.IsPaused || this.IsPausing)))
					{
						// When playback is already on the buffered recording, it only flags local
						// availability and resumes; the dispatcher action is skipped once disposed
						// or already set.
						if (CurrentRecording != null && this.CurrentRecording.IsTheSameRecording(this.CurrentBufferedRecording))
						{
							this.dispatcher.SafeAccessAsync(DispatcherPriority.Render,
								  () => { this.IsLocallyDownloadedInCurrentTime = true; },
								  () => !this.disposed && !this.IsLocallyDownloadedInCurrentTime);

							this.Playback();
						}
						else
						{
							// While an older buffered recording is being resumed, this branch
							// starts nothing.
							if (!this.isResumingBufferingOfAnOlderBufferedRecording)
							{
								this.dispatcher.SafeAccessAsync(DispatcherPriority.Render,
								() => { this.IsLocallyDownloadedInCurrentTime = true; },
								() => !this.disposed && !this.IsLocallyDownloadedInCurrentTime);


								// A buffered recording that began before the requested start is
								// played from the requested start, so playback does not jump back
								// to the recording's beginning.
								if (this.CurrentBufferedRecording.StartTime < this.CurrentBufferedRecording.BufferingRequestedStartTime)
								{
									this.Playback(this.CurrentBufferedRecording,
											this.CurrentBufferedRecording.BufferingRequestedStartTimeUTC,
											null, this.PlayScale);
								}
								else
								{
									// Otherwise the buffered recording becomes the current one
									// under the write lock before Playback() reads it.
									this.currentRecordingsLock.EnterWriteLock();
									try
									{
										this.CurrentRecording = this.CurrentBufferedRecording;
										this.EvaluateIsPlayingRecordingTheBufferingRecording();
									}
									finally
									{
										this.currentRecordingsLock.ExitWriteLock();
									}

									//Force the playback using the CurrentBufferedRecording which is
									//guaranteed to be the good one.
									this.Playback();
								}
							}
						}
					}
				}
			}
			finally
			{
				currentRecordingsLock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Runs on each buffering update. It flags when the current time is locally available and
		/// resumes playback once enough has been buffered. Until then it reports progress through
		/// BufferingPercentageBeforeAutoPlayStarting.
		/// </summary>
		private void CheckAndAutoStartPlayOfBufferedRecordingOnBufferingUpdate()
		{
			currentRecordingsLock.EnterUpgradeableReadLock();

			if (this.CurrentBufferedRecording == null)
			{
				this.FindAndSetCurrentBufferedRecording();
			}

			try
			{
				// Only a buffered recording with a known stop time is considered; other cases just
				// log.
				if (this.CurrentBufferedRecording != null && this.CurrentBufferedRecording.StopTime != null && !this.IsBufferingAborting)
				{
					// The flag is raised only when the current time falls inside the buffered
					// recording, and not while the current-time properties are being reset.
					if (!this.IsLocallyDownloadedInCurrentTime && this.CurrentBufferedRecording.IsDateTimeInRange(CurrentTimeUTC) && !isResetBufferedRecordingCurrentTimeProperties)
					{
						this.dispatcher.SafeAccessAsync(
							() => { this.IsLocallyDownloadedInCurrentTime = true; });
					}

					if (this.IsPaused && this.IsPauseForEndOfStream && this.PlayScale > 0)
					{
						TimeSpan remainingTime = TimeSpan.Zero;
						// remainingTime comes from the buffered recording and feeds the percentage
						// shown while waiting.
						if (this.CurrentBufferedRecording.IsBufferedEnoughToAutoStartPlayback(this.PlayScale, CurrentTimeUTC, out remainingTime))
						{
							this.Playback();
						}
						else
						{
							// The percentage is 100 × remainingTime seconds ÷ seconds to wait,
							// truncated by the int cast. For example, 3.5 of 10 seconds gives 35.
							// The guard on secondsToWait avoids dividing by zero.
							this.dispatcher.SafeAccessAsync(DispatcherPriority.Render,
								() =>
								{
									double secondsToWait = GetSecondsToWaitBeforeStartBuffering();
									if (secondsToWait > 0)
									{
										this.BufferingPercentageBeforeAutoPlayStarting =
											(int)(100 * remainingTime.TotalSeconds / secondsToWait);
									}
								},
								() => !this.disposed);
						}
					}
				
					// Handles being stopped exactly at the requested buffering start, such as
					// pressing play after the last recording ended.
					if (this.IsStopped && CurrentTimeUTC == this.CurrentBufferedRecording.BufferingRequestedStartTimeUTC)
					{
						TimeSpan remainingTime = TimeSpan.Zero;

						// Quando arriviamo qui il playback può anche essre fermo dato che abbiamo cliccato sul play dopo la
						// fine delll'ultima registrazione. Dato che abbiamo fatto in buffering sino in fondo abbiamo il
						// buffer reservoir che è pieno come deve e da quello stato possiamo fare la continue senza
						// perdere il buffer reservoir maturato durante il preview buffering
						if (this.CurrentBufferedRecording.IsBufferedEnoughToAutoStartPlayback(this.PlayScale, CurrentTimeUTC, out remainingTime))
						{
							this.dispatcher.SafeAccessAsync(DispatcherPriority.Render,
								() =>
								{
									this.BufferingPercentageBeforeAutoPlayStarting = 100;
									this.IsLocallyDownloadedInCurrentTime = true;
								},
								() => !this.disposed);

							// A zero or negative PlayScale fetches a single frame instead of
							// playing. The frame is taken at the requested start when the
							// recording began earlier, otherwise at the recording's start.
							if (this.CurrentBufferedRecording.StartTimeUTC < this.CurrentBufferedRecording.BufferingRequestedStartTimeUTC)
							{
								if (this.PlayScale > 0)
								{
									this.Playback(this.CurrentBufferedRecording,
										this.CurrentBufferedRecording.BufferingRequestedStartTimeUTC,
										null, this.PlayScale);
								}
								else
								{
									this.GetFrame(this.CurrentBufferedRecording, this.CurrentBufferedRecording.BufferingRequestedStartTimeUTC);
								}
							}
							else
							{
								if (this.PlayScale > 0)
								{
									this.Playback(this.CurrentBufferedRecording, null, null,
										this.PlayScale);
								}
								else
								{
									this.GetFrame(this.CurrentBufferedRecording, this.CurrentBufferedRecording.StartTimeUTC);
								}
							}
						}
						else
						{
							this.dispatcher.SafeAccessAsync(DispatcherPriority.Render,
								() =>
								{
									double secondsToWait = GetSecondsToWaitBeforeStartBuffering();
									if (secondsToWait > 0)
									{
										this.BufferingPercentageBeforeAutoPlayStarting =
											(int)(100 * remainingTime.TotalSeconds / secondsToWait);
									}
								},
								() => !this.disposed);
						}
					}
				}
				else
				{
					log.DebugFormat("Cannot auto-start the playback of the buffered recording on buffering update because the CurrentBufferedRecording is null - Camera {0} [Encoder {1}]", this.Device.Name, this.SelectedEncoder.Name);
				}
			}
			finally
			{
				currentRecordingsLock.ExitUpgradeableReadLock();
			}
		}

		/// <summary>
		/// Runs during forward playback from the buffered camera. Once the current time is within a
		/// play-scaled offset of the current recording's stop time, it starts buffering of the
		/// following recording.
		/// </summary>
		private void CheckAndAutoStartBufferingOnPlaybackReachingBufferedRecordingEnd()
		{
			currentRecordingsLock.EnterReadLock();

			try
			{
				if (this.IsBufferedCameraThePlaybackSource && this.PlayScale > 0 && this.CurrentRecording != null && this.CurrentRecording.StopTime != null)
				{
					// Proceeds when nothing is buffering and no buffered recording is set, or when
					// buffering is running but its recording does not cover the current time.
					if (!this.IsBuffering && this.CurrentBufferedRecording == null ||
						(this.IsBuffering && this.CurrentBufferedRecording != null && !this.CurrentBufferedRecording.IsDateTimeInRange(this.CurrentTimeUTC)))
					{
						Guid cameraModelId = Spark.Cameras.SupportedCameras.GetCameraModelIdByProductCode(
							Spark.Cameras.SupportedCameras.GetProductCode(Device.Vendor, Device.Model));
						// For these camera models, buffering is not auto-started while the
						// high-quality encoder is being exported. A freeze flag is raised instead,
						// and the return still releases the read lock through finally.
						if (cameraModelId == Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_ATOMIC ||
								cameraModelId == Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_ATOMIC_RTSP)
						{
							if (this.SelectedEncoder.Tags.Contains(VideoStreamTags.HighQuality) &&
								this.exportProcessManager.IsExportingRecordedStream(this.SelectedEncoder.Uid))
							{
								log.WarnFormat("Cannot auto-start buffering on playback reaching the buffered end because an export process is currently exporting the High quality. Camera {0}",
									this.Device.Name);

								this.dispatcher.SafeAccessAsync(
									() => { this.IsBufferingAutoStartFreezedBecauseOfAnExportProcess = true; },
									() => !this.disposed && !this.IsBufferingAutoStartFreezedBecauseOfAnExportProcess);
								return;
							}
						}

						double offsetInSeconds = 5;
						double playScale = this.PlayScale > 0 ? this.PlayScale : 1;
						if (this.SelectedEncoder.Tags.Contains(VideoStreamTags.HighQuality))
						{
							offsetInSeconds =
								DAL.Properties.Settings.Default.DistanceInSecondsFromTheEndOfRecordingToAutoStartBufferingOnHighResStream;
						}
						else
						{
							offsetInSeconds = DAL.Properties.Settings.Default.DistanceInSecondsFromTheEndOfRecordingToAutoStartBufferingOnLowResStream;
						}

						// The offset grows with speed. For example, a 5 second setting at
						// PlayScale 4 starts buffering 20 seconds of stream time before the stop.
						offsetInSeconds = offsetInSeconds * playScale;

						if (this.CurrentTimeUTC.AddSeconds(offsetInSeconds) > this.CurrentRecording.StopTimeUTC.Value)
						{
							// The search looks 1000 ms past the stop time. If the found recording
							// already covers the stop time, buffering starts there, keeping the
							// stream continuous; otherwise it starts at the next recording's own
							// start.
							DateTime timestamp = this.CurrentRecording.StopTimeUTC.Value.AddMilliseconds(1000);
							RecordingViewModel nextRecording = this.FindCameraRecordingViewModel(this.SelectedEncoder.Uid, timestamp);
							if (nextRecording != null)
							{
								DateTime nextBufferingStartTime =
									nextRecording.IsDateTimeInRange(this.CurrentRecording.StopTimeUTC.Value) ?
									this.CurrentRecording.StopTimeUTC.Value : nextRecording.StartTimeUTC;

								if (this.IsBuffering)
								{
									if (this.CurrentBufferedRecording != null &&
										!this.CurrentBufferedRecording.IsDateTimeInRange(nextBufferingStartTime))
									{
										// The startBufferingAlreadySent flag stops repeated calls
										// during the approach to the end from sending the request
										// again.
										if (!this.startBufferingAlreadySent)
										{
											this.bufferingRequestedStartTime = nextBufferingStartTime;
											this.startBufferingAlreadySent = true;
											this.StopAndStartBuffering(nextRecording, nextBufferingStartTime);
											log.InfoFormat("Auto start buffering becuase we are reaching the end of the buffered recording. Stop & Start buffering: camera {0}[Encoder {1}] for recId = {2} ({3} UTC - {4} UTC) start time {5}",
												this.Device.Name, this.SelectedEncoder.Name, nextRecording.Id,
												nextRecording.StartTimeUTC.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat),
												nextRecording.StopTimeUTC.HasValue ? nextRecording.StopTimeUTC.Value.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat) : "----",
												nextBufferingStartTime.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat));
										}
									}
								}
								else
								{
									// A fresh start is sent only when the buffering monitor
									// reports no buffering for this encoder and no request was
									// already sent; otherwise a warning is logged.
									if (!this.bufferingMonitor.IsBufferingRunningForCameraEncoder(this.SelectedEncoder.Uid) &&
										!this.startBufferingAlreadySent)
									{
										this.bufferingRequestedStartTime = nextBufferingStartTime;
										this.startBufferingAlreadySent = true;
										this.StartBuffering(nextRecording, nextBufferingStartTime);
										log.InfoFormat("Auto start buffering becuase we are reaching the end of the buffered recording. Start buffering: camera {0}[Encoder {1}] for recId = {2} ({3} UTC - {4} UTC) start time {5}",
											this.Device.Name, this.SelectedEncoder.Name, nextRecording.Id,
											nextRecording.StartTimeUTC.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat),
											nextRecording.StopTimeUTC.HasValue ? nextRecording.StopTimeUTC.Value.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat) : "----",
											nextBufferingStartTime.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat));
									}
									else
									{

										log.WarnFormat("Cannot auto-start buffering on playback reaching the buffered end because there is another buffering process running for this camera encoder. Camera {0} [Encoder {1}]", 
											this.Device.Name, this.SelectedEncoder.Name);
									}
								}
							}
							else
							{
								log.WarnFormat("Auto start buffering: we did not find a camera recording. Camera {0}[Encoder {1}] start time {2}",
									this.Device.Name, this.SelectedEncoder.Name, timestamp.ToString(Localization.Strings.DateTimeAccurateDebugStringFormat));
							}
						}
					}
				}
			}
			finally
			{
				currentRecordingsLock.ExitReadLock();
			}
		}

		private void CheckAndAutoStopBuffering()
		{
			currentRecordingsLock.EnterReadLock();
			try
			{
				if (this.IsBuffering && this.CurrentBufferedRecording != null)
				{
					if (this.CurrentBufferedRecording.StopTimeUTC.HasValue)
					{
					}
				}
			}
			finally
			{
				currentRecordingsLock.ExitReadLock();
			}
		}
		#endregion Private Methods

		/// <summary>
		/// Creates one resolved encoder view model per recorded stream of every video stream of
		/// every video input. Each is initialized with its stream and added in enumeration order.
		/// </summary>
		protected override void FillEncodersList()
		{
			this.Device.VideoInputs.
				SelectMany(vi => vi.VideoStreams).
				SelectMany(vs => vs.RecordedStreams).
				ForEach(e =>
				{
					RecordedMediaSourceEncoderViewModel encoder =
						this.viewModelResolver.GetViewModel<RecordedMediaSourceEncoderViewModel>(vm =>
						{
							vm.Initialize(e);
						});

					this.Encoders.Add(encoder);
				});
		}

		public virtual bool CanSwitchToLiveView
		{
			get { return this.canSwitchToLiveView; }
		}

		/// <summary>
		/// The live-view request carries the device Uid and is broadcast before the buffering state
		/// is reset.
		/// </summary>
		public void SwitchToLiveView()
		{
			this.broker.Broadcast(this, new SwitchToLiveRequested(this.Device.Uid));
			this.ResetBufferingProperties();
		}

		/// <summary>
		/// Base handling runs first. The buffering error is cleared afterwards on the dispatcher,
		/// unless the view model has been disposed by then.
		/// </summary>
		protected override void mediaSource_OnStart(object sender, EventArgs e)
		{
			base.mediaSource_OnStart(sender, e);

			this.dispatcher.SafeAccessAsync(DispatcherPriority.Render,
				() => { this.ResetBufferingError(); }, () => !this.disposed);
		}
	}
}
