/*
 * Represents one device's video input as a row in a batch export list. It collects the best
 * recorded stream for each video and analytics stream, finds the recorder nodes that hold them,
 * and derives an export status that decides whether the row can be selected. Initialize sets the
 * device and time window, then builds the streams and queries recording timestamps on a background
 * task. Later edits to the window, SDK resource and privilege events, and device changes re-run
 * parts of this work. Results reach the bound properties through the dispatcher, with a condition
 * that turns false once the object is disposed.
 */
using log4net;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.DAL.Properties;
using Spark.Localization;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.BusyManagement;
using Spark.Utils.Extensions;
using Spark.Utils.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Topics.Radical.Linq;
using Topics.Radical.Model;

namespace Spark.Client.Presentation.ComponentModel
{
    internal class DeviceExportViewModel : AbstractViewModel, ICanBeBusy, INotifyPropertyChanged
    {
        #region Fields

        private readonly log4net.ILog log;
        private readonly IClientSdk clientSdk;

        /// <summary>
        /// Holds the best recorded stream for each video and analytics stream of VideoInput. Each
        /// update assigns a new array and never mutates the old one, so after construction this
        /// field is never null.
        /// </summary>
        private IRecordedStream[] recordedStreams;
        /// <summary>
        /// Distinct nodes of recordedStreams. It is empty whenever recordedStreams is empty, which
        /// keeps CanUpdateRecordingsStatus false.
        /// </summary>
        private INode[] recordedStreamsNodes;
        /// <summary>
        /// Owner callbacks supplied by Initialize. They receive the new value of IsSelected and
        /// IsSelectedEnabled, and stay null until Initialize runs.
        /// </summary>
        private Action<bool> onSelectedChangeAction;
        private Action<bool> onSelectedEnabledChangeAction;

        private bool disposed;

        /// <summary>
        /// recordingsStatusLock keeps two status queries from running at once. busyCountLock guards
        /// the two counters below.
        /// </summary>
        private readonly object recordingsStatusLock = new object();
        private readonly object busyCountLock = new object();
        /// <summary>
        /// pendingRecordingsStatusUpdates counts background status requests that have not finished
        /// yet. recordingsStatusGeneration numbers each request so that a queued older request can
        /// see it has been superseded.
        /// </summary>
        private int pendingRecordingsStatusUpdates;
        private int recordingsStatusGeneration;

        #endregion

        #region Constructor

        public DeviceExportViewModel(Topics.Radical.ComponentModel.Messaging.IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IClientSdkFactory clientSdkFactory, ICommonSettingsFactory commonSettingsFactory) : 
                base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            log = LogManager.GetLogger(typeof(DeviceExportViewModel));
            clientSdk = clientSdkFactory.Create();
            // These four subscriptions are removed in Dispose. Without that, the SDK's event
            // delegates would keep this view model reachable.
            clientSdk.OnResourceIsConnectedChanged += ClientSdk_OnResourceIsConnectedChanged;
            clientSdk.OnResourceAppear += ClientSdk_OnResourceAppear;
            clientSdk.OnResourceExpire += ClientSdk_OnResourceExpire;
            clientSdk.OnPrivilegeChanged += ClientSdk_OnPrivilegeChanged;

            recordedStreams = new IRecordedStream[0];
            recordedStreamsNodes = new INode[0];

            onSelectedChangeAction = null;
            onSelectedEnabledChangeAction = null;

            disposed = false;

            SetInitialPropertyValue(() => Device, () => null);
            SetInitialPropertyValue(() => VideoInput, () => null);

            SetInitialPropertyValue(() => VideoInputUid, Guid.Empty);
            SetInitialPropertyValue(() => Uid, Guid.Empty);
            SetInitialPropertyValue(() => Ip, Strings.Unknown);
            SetInitialPropertyValue(() => Name, Strings.Unknown);                       
            SetInitialPropertyValue(() => RecorderDetails, Strings.Unknown);      
            SetInitialPropertyValue(() => Status, DeviceExportStatus.Unknown);

            SetInitialPropertyValue(() => IsSelected, false);
            SetInitialPropertyValue(() => IsSelectedEnabled, true);

            SetInitialPropertyValue(() => TimeZoneInfo, TimeZoneInfo.Local);
            // The default window ends now and starts a configured gap earlier, both in UTC. For
            // example, a one-hour gap at 12:00 UTC gives 11:00–12:00.
            SetInitialPropertyValue(() => ExportStartTime, DateTime.UtcNow - Settings.Default.BatchExportDefaultStartTimeGapFromDateTimeNow);
            SetInitialPropertyValue(() => ExportStopTime, DateTime.UtcNow);

            SetInitialPropertyValue(() => IamBusy, false);

            // Moves the OnResourceChanged subscription from the old device to the new one, so that
            // only the current device refreshes Uid, Name and Ip.
            GetPropertyMetadata(() => Device).OnChanged(pvc =>
            {
                DetachDeviceEventHandlers(pvc.OldValue);
                AttachDeviceEventHandlers(pvc.NewValue);
            });

            // Edits to the window trigger a new query only when streams and nodes exist and start
            // is strictly before stop.
            GetPropertyMetadata(() => ExportStartTime).OnChanged(pvc =>
            {
                if (CanUpdateRecordingsStatus)
                {
                    UpdateRecordingsStatusOnAnotherThread();
                }
            });

            GetPropertyMetadata(() => ExportStopTime).OnChanged(pvc =>
            {
                if (CanUpdateRecordingsStatus)
                {
                    UpdateRecordingsStatusOnAnotherThread();
                }
            });      
        }

        #endregion

        #region Public

        public void Initialize(IDevice device, IVideoInput videoInput, TimeZoneInfo timeZoneInfo, DateTime exportStartTime, DateTime exportStopTime, Action<bool> onSelectedChangeAction, Action<bool> onSelectedEnabledChangeAction)
        {
            // TimeZoneInfo must be assigned before the two conversions below, because
            // ConvertDateTimeToUtc reads it.
            Device = device;
            VideoInput = videoInput;
            TimeZoneInfo = timeZoneInfo;
            // Notifications are suspended here so that the OnChanged handlers do not start a
            // status query before the streams have been rebuilt.
            SetPropertyValueNotificationSuspended(() => ExportStartTime, ConvertDateTimeToUtc(exportStartTime));
            SetPropertyValueNotificationSuspended(() => ExportStopTime, ConvertDateTimeToUtc(exportStopTime));
            // The callbacks are stored before the selection flags are reset, so any change those
            // resets cause reaches the new owner.
            this.onSelectedChangeAction = onSelectedChangeAction;
            this.onSelectedEnabledChangeAction = onSelectedEnabledChangeAction;
            IsSelected = false;
            IsSelectedEnabled = true;

            if (Device != null && VideoInput != null)
            {
                Uid = Device.Uid;
                VideoInputUid = VideoInput.Uid;
                Name = Device.Name;
                Ip = Device.Ip.IpAddress;
                
                // IamBusy is set to true at once. The task clears it through the dispatcher after
                // the streams and the status are computed. This task calls UpdateRecordingsStatus
                // directly, without the generation counter.
                IamBusy = true;
                Task.Factory.StartNew(() =>
                {
                    var action = new Action(() =>
                    {
                        UpdateRecordedStreamsAndNodes();
                        if (CanUpdateRecordingsStatus)
                        {
                            UpdateRecordingsStatus();
                        }
                        SafeUpdateIamBusy(false);
                    });

                    action();
                });
            }
            else
            {
                // With no device or no input, the identity fields and status go back to Unknown.
                // The arrays are cleared so CanUpdateRecordingsStatus stays false.
                Uid = Guid.Empty;
                VideoInputUid = Guid.Empty;
                Name = Strings.Unknown;
                Ip = Strings.Unknown;
                RecorderDetails = Strings.Unknown;
                Status = DeviceExportStatus.Unknown;
                recordedStreams = new IRecordedStream[0];
                recordedStreamsNodes = new INode[0];
            }
        }

        public IDevice Device
        {
            get { return GetPropertyValue(() => Device); }
            private set { SetPropertyValue(() => Device, value); }
        }

        public IVideoInput VideoInput
        {
            get { return GetPropertyValue(() => VideoInput); }
            private set { SetPropertyValue(() => VideoInput, value); }
        }

        public Guid VideoInputUid
        {
            get { return GetPropertyValue(() => VideoInputUid); }
            private set { SetPropertyValue(() => VideoInputUid, value); }
        }

        public Guid Uid
        {
            get { return GetPropertyValue(() => Uid); }
            private set { SetPropertyValue(() => Uid, value); }
        }

        public string Name
        {
            get { return GetPropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value); }
        }

        public string Ip
        {
            get { return GetPropertyValue(() => Ip); }
            set { SetPropertyValue(() => Ip, value); }
        }

        public string RecorderDetails
        {
            get { return GetPropertyValue(() => RecorderDetails); }
            private set { SetPropertyValue(() => RecorderDetails, value); }
        }

        public DeviceExportStatus Status
        {
            get { return GetPropertyValue(() => Status); }
            private set { SetPropertyValue(() => Status, value); }            
        }


        public bool IsSelected
        {
            get { return GetPropertyValue(() => IsSelected); }
            set 
            {
                // The callback passed here forwards the new value to the owner's
                // onSelectedChangeAction.
                SetPropertyValue(() => IsSelected, value, pvc =>
                {
                    if (onSelectedChangeAction != null)
                    {
                        onSelectedChangeAction(pvc.NewValue);
                    }
                });                
            }
        }

        public bool IsSelectedEnabled
        {
            get { return GetPropertyValue(() => IsSelectedEnabled); }
            private set
            {
                SetPropertyValue(() => IsSelectedEnabled, value, pvc =>
                {
                    if (onSelectedEnabledChangeAction != null)
                    {
                        onSelectedEnabledChangeAction(pvc.NewValue);
                    }
                });                                
            }
        }

        public TimeZoneInfo TimeZoneInfo
        {
            get { return GetPropertyValue(() => TimeZoneInfo); }
            private set { SetPropertyValue(() => TimeZoneInfo, value); }
        }

        public DateTime ExportStartTime
        {
            get { return GetPropertyValue(() => ExportStartTime); }
            set
            {
                // A value whose Kind is not Utc is converted with the row's TimeZoneInfo before it
                // is stored.
                var etStart = ConvertDateTimeToUtc(value);
                SetPropertyValue(() => ExportStartTime, etStart);
            }
        }

        public DateTime ExportStopTime
        {
            get { return GetPropertyValue(() => ExportStopTime); }
            set
            {
                var etStop = ConvertDateTimeToUtc(value);
                SetPropertyValue(() => ExportStopTime, etStop);
            }
        }

        public bool IamBusy
        {
            get { return GetPropertyValue(() => IamBusy); }
            private set { SetPropertyValue(() => IamBusy, value); }
        }

        /// <summary>
        /// Rebuilds the stream list, derives the nodes and the recorder text, and sets a status
        /// only for the three failure cases below. If none applies, the status is left as it was,
        /// and RecordingsAvailable or NoRecordingsAvailable comes only from UpdateRecordingsStatus.
        /// </summary>
        public void UpdateRecordedStreamsAndNodes()
        {
            if (Device == null || VideoInput == null)
            {
                recordedStreams = new IRecordedStream[0];
            }
            else
            {
                var recStreams = new List<IRecordedStream>();
                VideoInput.VideoStreams.ForEach(vs =>
                {
                    // Streams with no recorded stream selected are skipped, so the array can be
                    // shorter than the number of input streams.
                    IRecordedStream recStream = vs.SelectBestRecordedStream();
                    if (recStream != null)
                    {
                        recStreams.Add(recStream);
                    }
                });

                VideoInput.AllAnalyticsStreams.ForEach(vs =>
                {
                    var recStream = vs.SelectBestRecordedStream();
                    if (recStream != null)
                    {
                        recStreams.Add(recStream);
                    }
                });

                recordedStreams = recStreams.ToArray();
            }
            var recorderDetails = Strings.Unknown;
            // With no recorded streams, the text falls back to the device's own node, but only
            // when that node is a recorder node.
            if (recordedStreams != null && recordedStreams.Length == 0)
            {
                recordedStreamsNodes = new INode[0];
                if (Device != null && Device.Node != null && Device.Node is IRecorderNode)
                {
                    recorderDetails = string.Format("{0} - ({1})", Device.Node.Name, Device.Node.Address);
                }
            }
            else
            {
                // Distinct removes duplicate nodes. For example, streams on nodes A, A and B give
                // two lines of text, one for A and one for B.
                recordedStreamsNodes = recordedStreams.Select(rs => rs.Node).Distinct().ToArray();                                          

                var sb = new StringBuilder();
                recordedStreamsNodes.ForEach(n =>
                {
                    sb.AppendLine(string.Format("{0} - ({1})", n.Name, n.Address));
                });

                // AppendLine leaves a trailing line break after the last node, and this trim
                // removes it.
                recorderDetails = sb.ToString().TrimEnd(new[] { '\r', '\n' });
            }

            // This method runs on background tasks and SDK event handlers, so RecorderDetails is
            // set through the dispatcher, and only while the object is not disposed.
            dispatcher.SafeAccessAsync(() =>
            {
                RecorderDetails = recorderDetails;

            }, () =>
            {
                return !disposed;
            });

            // The checks run in this order. For example, when an enabled stream exists but every
            // node is disconnected, the status is RecordedStreamsNodesDisconnected even if the
            // export privilege is also missing.
            if (!recordedStreams.Any(r => r.Enabled && r.SourceVideoStreams.Any()) || recordedStreamsNodes.Length == 0)
            {
                SafeUpdateStatus(DeviceExportStatus.NoRecordedStreams);
            }
            else if (!recordedStreamsNodes.Any(rn => rn.IsConnected))
            {
                SafeUpdateStatus(DeviceExportStatus.RecordedStreamsNodesDisconnected);
            }
            else if (!recordedStreams.Any(rs => rs.IsExportPrivilegeAcquired))
            {
                SafeUpdateStatus(DeviceExportStatus.NoExportPrivileges);
            }
        }

        public IRecordedStream[] GetRecordedStreams()
        {
            return recordedStreams;
        }
      
        #endregion

        #region Private

        private bool CanUpdateRecordingsStatus
        {
            // Equal start and stop times give false, as does a time still set to
            // DateTime.MinValue.
            get { return recordedStreams.Length != 0 && recordedStreamsNodes.Length != 0 && ExportStartTime != DateTime.MinValue && ExportStopTime != DateTime.MinValue && ExportStartTime < ExportStopTime; }
        }

        /// <summary>
        /// Blocks the calling thread until every stream's timestamp query has finished. Selection
        /// is disabled first, and SafeUpdateStatus enables it again only for RecordingsAvailable or
        /// Unknown.
        /// </summary>
        private void UpdateRecordingsStatus()
        {
            try
            {
                var recordingTimestampsTasks = new List<Task<RecordingTimeStampsResult>>();

                // The window is copied once, so the filter and every query use the same times even
                // if the user edits them meanwhile.
                var startTime = ExportStartTime;
                var stopTime = ExportStopTime;
                var filter = CalculateOptimalFilterForRecordingsQuery(startTime, stopTime);
                IsSelectedEnabled = false;
                recordedStreams.ForEach(rs =>
                {
                    recordingTimestampsTasks.Add(rs.GetRecordingTimestamps(startTime, stopTime, filter));
                });
                Task.WaitAll(recordingTimestampsTasks.ToArray());

                var hasEnabledStreams = recordedStreams.Any(r => r.Enabled && r.SourceVideoStreams.Any());
                // A stream counts as having recordings only if it received an answer with at least
                // one timestamp, and one such stream is enough.
                var hasRecordings = recordingTimestampsTasks.Any(t => t.Result.AnswerReceived && t.Result.Timestamps.Length > 0);

                // When no enabled stream with source video streams is left, NoRecordedStreams wins
                // over the recordings result.
                var newStatus = hasEnabledStreams ? (hasRecordings ? DeviceExportStatus.RecordingsAvailable : DeviceExportStatus.NoRecordingsAvailable) : DeviceExportStatus.NoRecordedStreams;
                SafeUpdateStatus(newStatus);
            }
            catch (Exception ex)
            {
                // Any failure, including a faulted task rethrown by WaitAll, is logged and sets
                // the status to Unknown, which leaves selection enabled.
                log.Error(string.Format("Error while updating recordings status of device {0} ({1})", Name, Ip), ex);
                SafeUpdateStatus(DeviceExportStatus.Unknown);
            }
        }

        /// <summary>
        /// Runs a status query on a new task, and only the latest request actually queries.
        /// Example: two quick edits give generations 1 and 2 and a pending count of 2. If task 1
        /// takes the lock after generation 2 was issued, it skips the query. Each task still
        /// decrements the count, and IamBusy clears only when the count reaches 0.
        /// </summary>
        private void UpdateRecordingsStatusOnAnotherThread()
        {
            int generation;
            lock (busyCountLock)
            {
                pendingRecordingsStatusUpdates++;
                generation = ++recordingsStatusGeneration;
                SafeUpdateIamBusy(true);
            }
            Task.Factory.StartNew(() =>
            {
                var action = new Action(() =>
                {
                    // busyCountLock is held only briefly inside the long-held
                    // recordingsStatusLock. This lets new requests raise the generation while a
                    // query is running.
                    lock (recordingsStatusLock)
                    {
                        bool isLatest;
                        lock (busyCountLock)
                        {
                            isLatest = generation == recordingsStatusGeneration;
                        }
                        if (isLatest)
                        {
                            UpdateRecordingsStatus();
                        }
                    }
                    lock (busyCountLock)
                    {
                        if (--pendingRecordingsStatusUpdates == 0)
                        {
                            SafeUpdateIamBusy(false);
                        }
                    }
                });

                action();
            });
        }

        private void SafeUpdateStatus(DeviceExportStatus status)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                Status = status;
                // Selection is allowed only when recordings are available or the status is
                // Unknown. A selected row that loses this is deselected, which notifies the owner
                // through onSelectedChangeAction.
                IsSelectedEnabled = Status == DeviceExportStatus.RecordingsAvailable || Status == DeviceExportStatus.Unknown;

                if (IsSelected && !IsSelectedEnabled)
                {
                    IsSelected = false;
                }

            }, () =>
            {
                return !disposed;
            });
        }

        private void SafeUpdateIamBusy(bool iAmBusy)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                IamBusy = iAmBusy;

            }, () =>
            {
                return !disposed;
            });
        }

        /// <summary>
        /// Picks a granularity for the recordings query from the window length. A window of one day
        /// or more gives one day, one hour or more gives one hour, any other positive length gives
        /// one minute, and a zero or negative window gives zero. For example, 90 minutes has
        /// TotalDays below 1 and TotalHours of 1.5, so the result is one hour.
        /// </summary>
        private TimeSpan CalculateOptimalFilterForRecordingsQuery(DateTime startTime, DateTime stopTime)
        {
            var timeDiff = stopTime - startTime;
            if (timeDiff > TimeSpan.Zero)
            {
                if (timeDiff.TotalDays >= 1)
                {
                    return TimeSpan.FromDays(1);
                }
                else if (timeDiff.TotalHours >= 1)
                {
                    return TimeSpan.FromHours(1);
                }
                else if (timeDiff.TotalMinutes > 0)
                {
                    return TimeSpan.FromMinutes(1);
                }
            }
            return TimeSpan.Zero;
        }

        /// <summary>
        /// Returns one entry that maps the device to its streams with the export privilege. That
        /// list can be empty. With no device or no input, the dictionary itself is empty.
        /// </summary>
        public IDictionary<IDevice, IList<IRecordedStream>> GetExportDeviceList()
        {
            if (Device == null || VideoInput == null)
            {
                return new Dictionary<IDevice, IList<IRecordedStream>>();
            }
            else
            {
                var result = new Dictionary<IDevice, IList<IRecordedStream>>()
                {
                    { Device, recordedStreams.Where(rs => rs.IsExportPrivilegeAcquired).ToArray() }
                };
                return result;
            }
        }

        private void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            var rs = e.Resource as IRecordedStream;
            // Streams removed locally are ignored. Otherwise the list is rebuilt on the thread
            // that raised the event, and the status is queried again.
            if (rs != null && !rs.IsLocallyRemoved)
            {
                UpdateRecordedStreamsAndNodes();
                if (CanUpdateRecordingsStatus)
                {
                    UpdateRecordingsStatusOnAnotherThread();
                }
            }
        }

        private void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            var rs = e.Resource as IRecordedStream;
            // Streams created locally are ignored. Any other new recorded stream can change the
            // best stream choice, so the list is rebuilt before querying.
            if (rs != null && !rs.IsLocallyCreated)
            {
                UpdateRecordedStreamsAndNodes();
                if (CanUpdateRecordingsStatus)
                {
                    UpdateRecordingsStatusOnAnotherThread();
                }
            }
        }      

        private void ClientSdk_OnResourceIsConnectedChanged(object sender, ResourceEventArgs e)
        {
            // A connection change only re-runs the status query and does not rebuild the streams
            // or the nodes.
            if ((e.Resource is IRecordedStream) && CanUpdateRecordingsStatus)
            {
                UpdateRecordingsStatusOnAnotherThread();
            }
        }

        private void ClientSdk_OnPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            // Reacts only to the "export" privilege, and only when it belongs to one of this row's
            // recorded streams.
            if (e.Privilege.Name == "export" && recordedStreams.Any(rs => rs.Uid == e.Privilege.OwnerUid))
            {
                if (CanUpdateRecordingsStatus)
                {
                    UpdateRecordingsStatusOnAnotherThread();
                }
            }
        }

        private void AttachDeviceEventHandlers(IDevice device)
        {
            if (device != null)
            {
                device.OnResourceChanged += Device_OnResourceChanged;
            }
        }

        private void DetachDeviceEventHandlers(IDevice device)
        {
            if (device != null)
            {
                device.OnResourceChanged -= Device_OnResourceChanged;
            }
        }

        private void Device_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            // Changes made locally are skipped. The dispatched refresh also requires Device to be
            // non-null, since it reads Device directly.
            if (!(e.Resource.IsLocallyChanged))
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    Uid = Device.Uid;
                    Name = Device.Name;
                    Ip = Device.Ip.IpAddress;

                }, () =>
                {
                    return !disposed && Device != null;
                });
            }
        }

        private DateTime ConvertDateTimeToUtc(DateTime dateTime)
        {
            // A value of Utc Kind is returned unchanged. A Local or Unspecified value is
            // interpreted in the row's TimeZoneInfo.
            return dateTime.Kind == DateTimeKind.Utc ? dateTime : dateTime.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
        }

        #endregion

        /// <summary>
        /// Unsubscribes from the SDK and from the device only when disposing. The disposed flag is
        /// set in both cases, which turns false the conditions passed with every dispatched update.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    clientSdk.OnResourceIsConnectedChanged -= ClientSdk_OnResourceIsConnectedChanged;
                    clientSdk.OnResourceAppear -= ClientSdk_OnResourceAppear;
                    clientSdk.OnResourceExpire -= ClientSdk_OnResourceExpire;
                    clientSdk.OnPrivilegeChanged -= ClientSdk_OnPrivilegeChanged;

                    DetachDeviceEventHandlers(Device);
                }
                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
