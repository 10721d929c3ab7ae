/*
 * Wraps a live video stream for the encoder view model. The constructor seeds Id with an empty
 * string and VideoStream with null. Initialize runs the base setup first, then reads the stream's
 * Id and tags. Both properties store their values through the base class's property store, so
 * outside code can read them but only this class or subclasses can set them.
 */
using System.Collections.Generic;
using System.Linq.Expressions;

using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;

using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.ComponentModel
{
	public class LiveMediaSourceEncoderViewModel : MediaSourceEncoderViewModel
	{
		public LiveMediaSourceEncoderViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			SetInitialPropertyValue(() => Id, string.Empty);
			SetInitialPropertyValue(() => VideoStream, () => null);
		}

		public override void Initialize(IStream stream)
		{
			base.Initialize(stream);
			// The stream passed in must implement IVideoStream, because Id and Tags are read from
			// the result of this cast.
			VideoStream = stream as IVideoStream;
			Id = VideoStream.Id;
			// The tags are copied into a new list, so adding or removing entries here leaves the
			// stream's own collection unchanged.
			Tags = new List<VideoStreamTags>(VideoStream.Tags);
		}
		#region Public Properties
		public string Id
		{
			get { return GetPropertyValue(() => Id); }
			protected set { SetPropertyValue(() => Id, value); }
		}
		public IVideoStream VideoStream
		{
			get { return GetPropertyValue(() => VideoStream); }
			protected set { SetPropertyValue(() => VideoStream, value); }
		}
		#endregion Public Properties
	}
}
