using System;
using Spark.UserControls.Presentation.ComponentModel;

namespace Spark.UserControls
{
    /// <summary>
    /// The buffering commands the legacy camera playback tile queues to its buffering command thread, which runs
    /// them one after the other through the tile's own start/stop methods.
    /// </summary>
    public abstract partial class AbstractCameraPlaybackViewModel
    {
        protected interface IBufferingCommand
        {
            void Execute();
        }

        private abstract class BufferingCommand : IBufferingCommand
        {
            protected readonly AbstractCameraPlaybackViewModel owner;

            protected BufferingCommand(AbstractCameraPlaybackViewModel owner)
            {
                this.owner = owner;
            }

            public abstract void Execute();

            public override string ToString()
            {
                return GetType().Name;
            }
        }

        /// <summary>Starts buffering a recording, or the recording of an encoder at a time.</summary>
        private class StartBufferingCommand : BufferingCommand
        {
            public StartBufferingCommand(AbstractCameraPlaybackViewModel owner) : base(owner) { }

            public RecordingViewModel RecordingViewModel { get; set; }

            public Guid EncoderUid { get; set; }

            public DateTime StartTime { get; set; }

            public DateTime? StopTime { get; set; }

            public override void Execute()
            {
                if (RecordingViewModel != null)
                {
                    this.owner.InternalStartBuffering(RecordingViewModel, StartTime, StopTime);
                }
                else
                {
                    this.owner.InternalStartBuffering(EncoderUid, StartTime, StopTime);
                }
            }

            public override string ToString()
            {
                return string.Format("{0} ({1} - {2})", base.ToString(), StartTime, StopTime);
            }
        }

        /// <summary>Aborts what is queued and starts buffering again.</summary>
        private class AbortAndStartBufferingCommand : StartBufferingCommand
        {
            public AbortAndStartBufferingCommand(AbstractCameraPlaybackViewModel owner) : base(owner) { }
        }

        private class StopBufferingCommand : BufferingCommand
        {
            public StopBufferingCommand(AbstractCameraPlaybackViewModel owner) : base(owner) { }

            public override void Execute()
            {
                this.owner.InternalStopBuffering();
            }
        }

        private class WaitForStopBufferingCommand : BufferingCommand
        {
            public WaitForStopBufferingCommand(AbstractCameraPlaybackViewModel owner) : base(owner) { }

            public override void Execute()
            {
                this.owner.InternalWaitForStopBuffering();
            }
        }

        /// <summary>Stops buffering and the buffered playback and resets the buffering state, then runs the given action.</summary>
        private class StopBufferingStopBufferedPlaybackAndResetBufferingPropertiesCommand : BufferingCommand
        {
            private readonly Action afterCommandAction;
            private readonly Boolean executeActionOnDispatcherThread;

            public StopBufferingStopBufferedPlaybackAndResetBufferingPropertiesCommand(AbstractCameraPlaybackViewModel owner, Action afterCommandAction, Boolean executeActionOnDispatcherThread)
                : base(owner)
            {
                this.afterCommandAction = afterCommandAction;
                this.executeActionOnDispatcherThread = executeActionOnDispatcherThread;
            }

            public override void Execute()
            {
                this.owner.InternalStopBufferingStopBufferedPlaybackAndResetBufferingProperties();

                if (this.afterCommandAction != null)
                {
                    if (this.executeActionOnDispatcherThread)
                    {
                        this.owner.dispatcher.SafeAccess(this.afterCommandAction, () => !this.owner.disposed);
                    }
                    else
                    {
                        this.afterCommandAction();
                    }
                }
            }
        }
    }
}
