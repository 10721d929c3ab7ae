using System;
using System.Threading;
using System.Windows;
using System.Windows.Threading;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.Media;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils.Entity;

namespace Spark.UserControls
{
    /// <summary>
    /// The video tile as the statistics of the stream it shows: the player's statistics (bandwidth and acquisition
    /// rate), the rate of the frames the tile received and the size of the last one.
    /// </summary>
    public abstract partial class AbstractSingleVideoInputDeviceViewModel
    {
        private int framesSinceLastStatistics;
        private DateTime lastStatisticsUtc = DateTime.UtcNow;
        private Size frameSize = Size.Empty;

        public event StreamParametersChangedEventHandler StreamParametersChanged;

        public event Action<PropertyValueChangedArgs<Size>> FrameSizeChanged;

        public event Action<PropertyValueChangedArgs<IStream>> CurrentStreamChanged;

        public event Action<PropertyValueChangedArgs<IFrameBufferPlayer>> PlayerChanged;

        public IStream CurrentStream
        {
            get { return SelectedStream != null ? SelectedStream.Stream : null; }
        }

        public double Bandwidth { get; private set; }

        public double StreamFps { get; private set; }

        public double AcquisitionFps { get; private set; }

        public double DecodingFps { get; private set; }

        public Size FrameSize
        {
            get { return this.frameSize; }
            private set
            {
                var oldValue = this.frameSize;
                this.frameSize = value;
                if (oldValue != value)
                {
                    FrameSizeChanged?.Invoke(new PropertyValueChangedArgs<Size>(oldValue, value));
                }
            }
        }

        /// <summary>The statistics come from the acquisition: its rate is the stream's; the decoded rate is the frames received since.</summary>
        private void Player_OnStatisticsUpdated(object sender, StatisticsArgs e)
        {
            var now = DateTime.UtcNow;
            var seconds = (now - this.lastStatisticsUtc).TotalSeconds;
            var frames = Interlocked.Exchange(ref this.framesSinceLastStatistics, 0);
            this.lastStatisticsUtc = now;

            this.dispatcher.SafeAccessAsync(DispatcherPriority.Render, () =>
            {
                Bandwidth = e.Bandwidth;
                StreamFps = e.StreamFps;
                AcquisitionFps = e.StreamFps;
                DecodingFps = seconds > 0 ? frames / seconds : 0;
                StreamParametersChanged?.Invoke(this, new StreamParametersChangedEventHandlerArgs());
            }, () => !this.disposed);
        }

        private void OnCurrentStreamChanged(StreamViewModel oldValue, StreamViewModel newValue)
        {
            CurrentStreamChanged?.Invoke(new PropertyValueChangedArgs<IStream>(oldValue != null ? oldValue.Stream : null, newValue != null ? newValue.Stream : null));
        }

        private void OnPlayerChanged(IFrameBufferPlayer oldValue, IFrameBufferPlayer newValue)
        {
            PlayerChanged?.Invoke(new PropertyValueChangedArgs<IFrameBufferPlayer>(oldValue, newValue));
        }
    }
}
