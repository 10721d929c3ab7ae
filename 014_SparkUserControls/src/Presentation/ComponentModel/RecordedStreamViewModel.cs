/*
 * Shows whether a recorded stream is recording, and whether that recording is manual, as flags and
 * as a localized state text. Initialize copies the stream's current flags and tags, and the attach
 * overrides subscribe to the two status-change events so that later changes reach the flags
 * through the dispatcher. A change handler on IsInRecording keeps RecordingState in step, and the
 * disposed flag lets status updates that are still queued be skipped once the view model is
 * disposed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Spark.Client.Sdk;
using log4net;
using Spark.Client.Sdk.Players;
using System.Media;
using System.Windows.Threading;
using Topics.Radical;
using Topics.Radical.ComponentModel.Messaging;
using Spark.DAL;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.Linq;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class RecordedStreamViewModel : StreamViewModel
    {
        private bool disposed = false;

        #region Initialization, constructor

        public RecordedStreamViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // The flag starts false; Dispose sets it, and the queued status updates test it.
            this.disposed = false;
            this.SetInitialPropertyValue(() => RecordedStream, () => { return null; });
            this.SetInitialPropertyValue(() => SourceVideoStreamTags, new List<VideoStreamTags>());
            this.SetInitialPropertyValue(() => IsInRecording, false);
            this.SetInitialPropertyValue(() => IsInManualRecording, false);
            // Strings.Stop matches the initial false value of IsInRecording; from then on the
            // change handler below rewrites the text.
            this.SetInitialPropertyValue(() => RecordingState, Strings.Stop);

            // Every change of IsInRecording, whether it comes from Initialize or from a status
            // event, swaps RecordingState between Strings.Recording and Strings.Stop, so the text
            // never has to be set directly.
            this.GetPropertyMetadata(() => IsInRecording).OnChanged(pvc =>
                {
                    if (pvc.NewValue)
                    {
                        this.RecordingState = Strings.Recording;
                    }
                    else
                    {
                        this.RecordingState = Strings.Stop;
                    }
                });
        }

        public override void Initialize(IStream stream, IFrameBufferPlayer player)
        {
            base.Initialize(stream, player);
            // The base class has stored the stream by this point; the as cast gives null for a
            // stream that is not recorded, and that selects the else branch.
            this.RecordedStream = this.Stream as IRecordedStream;

            #region RecordedStream dependent

            if (this.RecordedStream != null)
            {
                this.IsInRecording = this.RecordedStream.IsRecording;
                this.IsInManualRecording = this.RecordedStream.IsManualRecording;

                // Tags from all source video streams are flattened into a single new list; for
                // example, two sources with 2 and 3 tags give a list of 5 tags.
                this.SourceVideoStreamTags = new List<VideoStreamTags>(this.RecordedStream.SourceVideoStreams.SelectMany(vs => vs.Tags));
            }
            else
            {
                // The reset for a stream that is not recorded keeps a reused view model from
                // showing the previous stream's recording state or tags.
                this.SourceVideoStreamTags = new List<VideoStreamTags>();
                this.IsInRecording = false;
                this.IsInManualRecording = false;
            }
            #endregion //RecordedStream dependent
        }

        public IRecordedStream RecordedStream
        {
            get { return this.GetPropertyValue(() => RecordedStream); }
            protected set
            {
                this.SetPropertyValue(() => RecordedStream, value);
            }
        }

        public List<VideoStreamTags> SourceVideoStreamTags
        {
            get { return this.GetPropertyValue(() => SourceVideoStreamTags); }
            protected set
            {
                this.SetPropertyValue(() => SourceVideoStreamTags, value);
            }
        }

        public bool IsInRecording
        {
            get { return this.GetPropertyValue(() => IsInRecording); }
            protected set
            {
                this.SetPropertyValue(() => IsInRecording, value);
            }
        }

        public bool IsInManualRecording
        {
            get { return this.GetPropertyValue(() => IsInManualRecording); }
            protected set
            {
                this.SetPropertyValue(() => IsInManualRecording, value);
            }
        }

        public string RecordingState
        {
            get { return this.GetPropertyValue(() => RecordingState); }
            set
            {
                this.SetPropertyValue(() => RecordingState, value);
            }
        }

        #endregion //Initialization, constructor

        #region attach / detacht

        /// <summary>
        /// Subscribes only when the stream is an IRecordedStream. The handlers are named methods,
        /// so the matching -= in DetachStreamEventHandlers removes exactly these subscriptions, and
        /// the two methods must be changed together.
        /// </summary>
        protected override void AttachStreamEventHandlers(IStream stream)
        {
            base.AttachStreamEventHandlers(stream);

            IRecordedStream recordedStream = stream as IRecordedStream;
            if (recordedStream != null)
            {
                recordedStream.OnRecordingStatusChanged += RecordedStream_OnRecordingStatusChanged;
                recordedStream.OnManualRecordingStatusChanged += RecordedStream_OnManualRecordingStatusChanged;
            }
        }

        protected override void DetachStreamEventHandlers(IStream stream)
        {
            base.DetachStreamEventHandlers(stream);

            IRecordedStream recordedStream = stream as IRecordedStream;
            if (recordedStream != null)
            {
                recordedStream.OnRecordingStatusChanged -= RecordedStream_OnRecordingStatusChanged;
                recordedStream.OnManualRecordingStatusChanged -= RecordedStream_OnManualRecordingStatusChanged;
            }
        }

        #endregion // attach / detacht

        #region event handlers

        /// <summary>
        /// The stream may raise this on any thread, so the new value is applied on the dispatcher.
        /// The update is queued together with a check that returns false once Dispose has run.
        /// </summary>
        protected virtual void RecordedStream_OnRecordingStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                this.IsInRecording = e.NewValue;
            }, () => !this.disposed);
        }

        protected virtual void RecordedStream_OnManualRecordingStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                this.IsInManualRecording = e.NewValue;
            }, () => !this.disposed);
        }

        #endregion // event handlers

        /// <summary>
        /// The flag is set before the base class disposes, so status updates still queued on the
        /// dispatcher see it; base.Dispose runs on every call, even a repeated one.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
