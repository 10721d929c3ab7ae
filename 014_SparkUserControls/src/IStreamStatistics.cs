using System;
using System.Windows;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.Utils.Entity;

namespace Spark.UserControls
{
    /// <summary>
    /// The statistics of the stream a video tile shows: its device, stream and player, the rates measured
    /// and the frame size, with the changes the statistics panel follows.
    /// </summary>
    public interface IStreamStatistics
    {
        IDevice Device { get; }

        IStream CurrentStream { get; }

        IFrameBufferPlayer Player { get; }

        double Bandwidth { get; }

        double StreamFps { get; }

        double AcquisitionFps { get; }

        double DecodingFps { get; }

        Size FrameSize { get; }

        event StreamParametersChangedEventHandler StreamParametersChanged;

        event Action<PropertyValueChangedArgs<Size>> FrameSizeChanged;

        event Action<PropertyValueChangedArgs<IStream>> CurrentStreamChanged;

        event Action<PropertyValueChangedArgs<IFrameBufferPlayer>> PlayerChanged;
    }

    public delegate void StreamParametersChangedEventHandler(object sender, StreamParametersChangedEventHandlerArgs args);

    /// <summary>The stream's rates were measured again.</summary>
    public class StreamParametersChangedEventHandlerArgs : EventArgs
    {
    }
}
