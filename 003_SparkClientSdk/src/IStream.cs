/*
 * Describes a stream resource by its connection state, receiving state and receiving frame rate,
 * and each has its own change event.
 */
namespace Spark.Client.Sdk
{
    public interface IStream : IResource
    {
        // statuses

        bool IsStreamConnected { get; }
        bool IsStreamReceiving { get; }
        /// <summary>
        /// The frame rate is a signed long, so its change event uses SignedStatusEventHandler.
        /// </summary>
        long StreamReceivingFps { get; }

        // status events

        event BooleanStatusEventHandler OnStreamConnectedStatusChanged;
        event BooleanStatusEventHandler OnStreamReceivingStatusChanged;
        event SignedStatusEventHandler OnStreamReceivingFpsStatusChanged;
    }
}
