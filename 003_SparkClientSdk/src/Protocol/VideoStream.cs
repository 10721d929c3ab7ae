/*
 * Exposes a videostream resource as typed properties over named elements. Simple values are read
 * through GetElementValue with a fallback and converted with the Sdk string helpers, and writes go
 * back as strings through SetElementValue. Nested parts come from GetComplexElement. The related
 * device is found through the parent video input. Tags are kept as strings in one element, which
 * AddTag and RemoveTag edit in place and the Tags getter turns back into enum values on each read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Protocol.Interop.Common;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Implements resource 'videostream'.
    /// </summary>
    [ResourceType("videostream")]
    class VideoStream : Protocol.LiveStream, IVideoStream
    {
        public VideoStream(ResourcesFactory resourcesFactory, PlayersFactory playersFactory)
            : base(resourcesFactory, playersFactory) { }

        public override Guid RelatedDeviceUid
        {
            get 
            {
                // The parent is read once into a local, and a missing parent or one that is not a
                // VideoInput yields Guid.Empty.
                var parentVideoInput = ParentVideoInput;
                if (parentVideoInput != null)
                    return parentVideoInput.ParentUid;
                return Guid.Empty;
            }
        }

        public override IDevice RelatedDevice
        {
            get
            {
                // Uses the same lookup as RelatedDeviceUid, so without a VideoInput parent the
                // device is null.
                var parentVideoInput = ParentVideoInput;
                if (parentVideoInput != null)
                    return parentVideoInput.ParentDevice;
                return null;
            }
        }

        /// <summary>
        /// Because of the as-cast, a parent of any other type is reported as null instead of
        /// throwing.
        /// </summary>
        public IVideoInput ParentVideoInput { get { return Parent as VideoInput; } }

        [ElementName("id")]
        public string Id { get { return GetElementValue<string>(() => Id, string.Empty); } }

        [ElementName("description")]
        public string Description
        {
            get { return GetElementValue<string>(() => Description, string.Empty); }
            set { SetElementValue(() => Description, value); }
        }

        [ElementName("alwaysconnected")]
        public bool AlwaysConnected
        {
            // The fallback is true, so a stream counts as always connected when the element is
            // absent.
            get { return GetElementValue<bool>(() => AlwaysConnected, true.ToSdkString()).ToSdkBool(); }
            set { SetElementValue(() => AlwaysConnected, value.ToSdkString()); }
        }

        [ElementName("protocol")]
        public string Protocol
        {
            get { return GetElementValue<string>(() => Protocol, string.Empty); }
            set { SetElementValue(() => Protocol, value); }
        }

        [ElementName("url")]
        public string Url
        {
            get { return GetElementValue<string>(() => Url, string.Empty); }
            set { SetElementValue(() => Url, value); }
        }

        [ElementName("resolution")]
        public VideoStreamResolution Resolution { get { return GetComplexElement(() => Resolution); } }
        IVideoStreamResolution IVideoStream.Resolution { get { return Resolution; } }

        [ElementName("encoder_configuration")]
        public VideoStreamEncoderConfiguration EncoderConfiguration { get { return GetComplexElement(() => EncoderConfiguration); } }
        IVideoStreamEncoderConfiguration IVideoStream.EncoderConfiguration { get { return EncoderConfiguration; } }

        [ElementName("encoding")]
        public string Encoding
        {
            get { return GetElementValue<string>(() => Encoding, string.Empty); }
            set { SetElementValue(() => Encoding, value); }
        }

        [ElementName("ips")]
        public uint Fps
        {
            // Fps and Slices fall back to "0" when absent, and their values are stored as Sdk
            // strings.
            get { return GetElementValue<uint>(() => Fps, "0").ToSdkUInt32(); }
            set { SetElementValue(() => Fps, value.ToSdkString()); }
        }

        [ElementName("slices")]
        public UInt16 Slices
        {
            get { return GetElementValue<ushort>(() => Slices, "0").ToSdkUInt16(); }
            set { SetElementValue(() => Slices, value.ToSdkString()); }
        }

        [ElementName("removed_from_device")]
        public bool IsRemovedFromDevice
        {
            get { return GetElementValue<bool>(() => IsRemovedFromDevice, "false").ToSdkBool(); }
            set { SetElementValue(() => IsRemovedFromDevice, value.ToSdkString()); }
        }

        [ElementName("tags")]
        public IEnumerable<VideoStreamTags> Tags
        {
            get 
            {
                // A fresh set is built on every read, so duplicate stored strings collapse to one
                // tag, and changes to the result do not reach the stored list; with no tags
                // element the set is empty.
                var result = new HashSet<VideoStreamTags>();
                var tagsElement = GetElement(() => Tags);
                if (tagsElement != null)
                    tagsElement.Values.ForEach(v => result.Add(v.ToSdkVideoStreamTag()));
                return result; 
            }
        }

        public bool AddTag(VideoStreamTags tag)
        {
            var tagsElement = GetElement(() => Tags);
            if (tagsElement != null)
            {
                var str = tag.ToSdkVideoStreamTagsString();
                // The check compares string forms, so a tag already present is not added again and
                // the call returns false. It also returns false when there is no tags element,
                // which this method never creates.
                if (!tagsElement.Values.Contains(str))
                {
                    tagsElement.Values.Add(str);
                    return true;
                }
            }
            return false;
        }

        public bool RemoveTag(VideoStreamTags tag)
        {
            var tagsElement = GetElement(() => Tags);
            if (tagsElement != null)
            {
                var str = tag.ToSdkVideoStreamTagsString();
                // Returns what Remove reports, which is false when the string form is not stored.
                return tagsElement.Values.Remove(str);
            }
            return false;
        }

        public IEnumerable<IAnalyticsStreamPerimeter> AnalyticsStreamPerimeters
        {
            // The perimeters are not stored on the stream; they are fetched through client on
            // every access, keyed by this stream's Uid.
            get { return client.GetInnerAnalyticsStreamPerimetersFor(Uid); }
        }
    }
}
