/*
 * Extends StreamViewModel with video-specific details (id, tags, frame rate and resolution) copied
 * from the stream when it is an IVideoStream. Initialize lets the base class take the stream and
 * player first, then casts. When the stream is not a video stream or is null, the fields are reset
 * to the same empty defaults the constructor seeds. The setters are protected, so only this class
 * and subclasses can change these values.
 */
using System.Collections.Generic;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class VideoStreamViewModel : StreamViewModel
    {
        public VideoStreamViewModel(IMessageBroker broker, 
                                    ISmartDispatcher dispatcher, 
                                    ISystemTouchSupported systemTouchSupported, 
                                    ICommonSettingsFactory commonSettingsFactory) :
            base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue( () => VideoStream, () => null );
            SetInitialPropertyValue( () => Id, string.Empty );
            SetInitialPropertyValue( () => Tags, new List<VideoStreamTags>());
            SetInitialPropertyValue( () => Resolution, () => null );
            SetInitialPropertyValue( () => Fps, 0u );
        }

        /// <summary>
        /// Overrides the base initialization and always calls it first, so the shared stream state
        /// is in place before the video fields are filled.
        /// </summary>
        public override void Initialize(IStream stream, IFrameBufferPlayer player)
        {
            base.Initialize(stream, player);

            // The "as" cast yields null for a stream that is not a video stream, which selects the
            // reset branch below.
            VideoStream = stream as IVideoStream;

            if (VideoStream != null)
            {
                Id = VideoStream.Id;
                // The tags are copied into a new list, so the view model's list is separate from
                // the stream's collection.
                Tags = new List<VideoStreamTags>(VideoStream.Tags);
                Fps = VideoStream.Fps;
                Resolution = VideoStream.Resolution;
            }
            else
            {
                Id = string.Empty;
                Tags = new List<VideoStreamTags>();
                Fps = 0u;
                // The reset values match the constructor's initial values, so re-initializing with
                // a non-video stream clears details left over from an earlier video stream.
                Resolution = null;
            }
        }

        public IVideoStream VideoStream
        {
            get { return GetPropertyValue(() => VideoStream); }
            protected set { SetPropertyValue(() => VideoStream, value); }
        }

        public string Id
        {
            get { return GetPropertyValue(() => Id); }
            protected set { SetPropertyValue(() => Id, value); }
        }

        public List<VideoStreamTags> Tags
        {
            get { return GetPropertyValue(() => Tags); }
            protected set { SetPropertyValue(() => Tags , value); }
        }

        public IVideoStreamResolution Resolution
        {
            get { return GetPropertyValue(() => Resolution); }
            protected set { SetPropertyValue(()=> Resolution, value); }
        }

        public uint Fps
        {
            get { return GetPropertyValue(() => Fps); }
            protected set { SetPropertyValue(() => Fps, value); }
        }
    }
}
