/*
 * Represents one recorded stream in a video export dialog and works out its Status for the export
 * time window: recordings available, none available, no export privilege, or unknown. Initialize
 * sets the window before assigning RecordedStream, because the RecordedStream change handler calls
 * UpdateStatus, which reads the window. That handler also copies Uid and Name and moves the
 * privilege-changed subscription from the old stream to the new one. UpdateStatus raises IamBusy
 * and requests recording timestamps. Results are applied through SafeSetStatus on the dispatcher,
 * which also clears IamBusy.
 */
using System;
using System.Linq;
using Spark.Client.Sdk;
using Topics.Radical;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.BusyManagement;
using Spark.Utils.Services;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class VideoExportOptionsRecordedStreamViewModel : AbstractViewModel, ICanBeBusy
    {
        /// <summary>
        /// Set true in Dispose. SafeSetStatus passes !disposed as the condition for its dispatcher
        /// call.
        /// </summary>
        private bool disposed;

        public VideoExportOptionsRecordedStreamViewModel(IMessageBroker broker,
                                                        ISmartDispatcher dispatcher,
                                                        ISystemTouchSupported systemTouchSupported,
                                                        ICommonSettingsFactory commonSettingsFactory) :
            base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;

            SetInitialPropertyValue( () => IamBusy, false );
            SetInitialPropertyValue( () => RecordedStream, () => null );
            SetInitialPropertyValue( () => Uid, Guid.Empty );
            SetInitialPropertyValue( () => Name, string.Empty );
            SetInitialPropertyValue( () => Status, VideoExportOptionsRecordedStreamStatus.Unknown );
            // Until Initialize runs, the window spans from DateTime.MinValue to DateTime.MaxValue.
            SetInitialPropertyValue( () => ExportStartTime, DateTime.MinValue );
            SetInitialPropertyValue( () => ExportStopTime, DateTime.MaxValue );

            GetPropertyMetadata(() => RecordedStream).OnChanged(delegate(PropertyValueChangedArgs<IRecordedStream> pvc)
            {
                // The old stream is unsubscribed before the new one is subscribed, so a replaced
                // stream keeps no handler from this instance. Both helpers ignore null.
                DetachRecordedStreamEventHandlers(pvc.OldValue);
                AttachRecordedStreamEventHandlers(pvc.NewValue);

                if (pvc.NewValue != null)
                {
                    Uid = pvc.NewValue.Uid;
                    Name = pvc.NewValue.Name;
                }
                else
                {
                    Uid = Guid.Empty;
                    Name = string.Empty;
                }
                // Runs for every stream change, including a change to null, which leads to Status
                // Unknown.
                UpdateStatus();
            });
        }
        
        /// <summary>
        /// The order is required: the window must be set before RecordedStream, whose change
        /// handler starts the status query using ExportStartTime and ExportStopTime.
        /// </summary>
        public void Initialize(IRecordedStream recordedStream, DateTime exportStartTime, DateTime exportStopTime)
        {
            ExportStartTime = exportStartTime;
            ExportStopTime = exportStopTime;
            RecordedStream = recordedStream;
        }
        
        public bool IamBusy
        {
            get { return GetPropertyValue(() => IamBusy); }
            private set { SetPropertyValue(()=>IamBusy, value);}
        }
        
        public IRecordedStream RecordedStream
        {
            get { return GetPropertyValue(() => RecordedStream); }
            private set { SetPropertyValue(() => RecordedStream, value); }
        }

        public Guid Uid
        {
            get { return GetPropertyValue(() => Uid); }
            private set { SetPropertyValue(() => Uid, value); }
        }

        public string Name
        {
            get { return GetPropertyValue(() => Name); }
            private set { SetPropertyValue(() => Name, value); }
        }

        public VideoExportOptionsRecordedStreamStatus Status
        {
            get { return GetPropertyValue(() => Status); }
            private set { SetPropertyValue(() => Status, value); }
        }
        
        public DateTime ExportStartTime
        {
            get { return GetPropertyValue(() => ExportStartTime); }
            private set { SetPropertyValue(() => ExportStartTime, value); }
        }
        
        public DateTime ExportStopTime
        {
            get { return GetPropertyValue(() => ExportStopTime); }
            private set { SetPropertyValue(() => ExportStopTime, value); }
        }

        void UpdateStatus()
        {
            // Raised synchronously here. It is cleared only inside SafeSetStatus, together with
            // the Status update.
            IamBusy = true;

            if (RecordedStream != null)
            {
                if (RecordedStream.IsExportPrivilegeAcquired)
                {
                    try
                    {
                        // The continuation is not bound to the UI thread, so it reports its result
                        // through SafeSetStatus, which goes through the dispatcher.
                        RecordedStream.GetRecordingTimestamps(ExportStartTime, ExportStopTime, TimeSpan.Zero)
                            .ContinueWith(t =>
                            {
                                var status = VideoExportOptionsRecordedStreamStatus.NoRecordingsAvailable;
                                // RecordingsAvailable needs all three conditions: the command was
                                // sent, an answer was received, and at least one timestamp came
                                // back. Any other combination gives NoRecordingsAvailable.
                                if (t.Result.CommandSent && t.Result.AnswerReceived && t.Result.Timestamps.Any())
                                    status = VideoExportOptionsRecordedStreamStatus.RecordingsAvailable;
                                SafeSetStatus(status);
                            });
                    }
                    catch (Exception)
                    {
                        // This catch covers exceptions thrown synchronously by the call that
                        // starts the request.
                        SafeSetStatus(VideoExportOptionsRecordedStreamStatus.NoRecordingsAvailable);
                    }
                }
                else
                {
                    // Without the export privilege no timestamp request is made.
                    SafeSetStatus(VideoExportOptionsRecordedStreamStatus.NoExportPrivilege);
                    return;
                }
            }
            else
            {
                SafeSetStatus(VideoExportOptionsRecordedStreamStatus.Unknown);
            }
        }

        void SafeSetStatus(VideoExportOptionsRecordedStreamStatus value)
        {
            dispatcher.SafeAccessAsync(delegate
                                       {
                                           // Status and IamBusy change together on the dispatcher,
                                           // so a view never sees the new status while IamBusy is
                                           // still raised.
                                           Status = value;
                                           IamBusy = false;
                                       }, () => !disposed);
        }

        void AttachRecordedStreamEventHandlers(IRecordedStream recordedStream)
        {
            if (recordedStream!=null)
            {
                recordedStream.OnExportPrivilegeChanged += RecordedStream_OnExportPrivilegeChanged;
            }
        }

        void DetachRecordedStreamEventHandlers(IRecordedStream recordedStream)
        {
            if (recordedStream != null)
            {
                recordedStream.OnExportPrivilegeChanged -= RecordedStream_OnExportPrivilegeChanged;
            }
        }

        void RecordedStream_OnExportPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            // A privilege change re-runs the whole status check against the current RecordedStream
            // and window.
            UpdateStatus();
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Handlers are detached only on an explicit dispose, not when disposing is
                    // false.
                    DetachRecordedStreamEventHandlers(RecordedStream);
                }

                disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
