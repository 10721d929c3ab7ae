/*
 * Maps a video stream's settings onto XML child elements of the underlying resource. Each property
 * reads its element through GetElementValue or GetComplexElement, with a default when the element
 * is absent, and writes it back as an SDK-formatted string. Tags live in one element whose text is
 * a '|'-separated list: Tags parses that text into a fresh set, and AddTag and RemoveTag rebuild
 * the whole text. CopyPropertiesFrom uses these setters to mirror another IVideoStream after the
 * base class has copied its own state. The related device comes from the Parent input, and
 * analytics perimeters are fetched from the client by Uid on every access.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    ///     Represents the sdk export's video stream.
    /// </summary>
    [ResourceType("videostream")]
    internal class VideoStream: LiveStream, IVideoStream
    {

        /// <summary>
        /// Passes both factories straight to LiveStream; the class declares no fields, so all of
        /// its values are read from and written to the XML elements.
        /// </summary>
        public VideoStream(ResourcesFactory resourcesFactory, PlayersFactory playersFactory) : base(resourcesFactory, playersFactory)
        {
        }

        /// <summary>
        /// Ensures that this instance of the entity reflects the same values of the original.
        /// </summary>
        /// <param name="originalEntity">The original entity.</param>
        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            // The as-cast makes a null argument and any entity that is not an IVideoStream fail
            // the same way, with ArgumentException.
            var videoStreamOrg = originalEntity as IVideoStream;
            if (videoStreamOrg == null)
            {
                throw new ArgumentException("Cannot initialize videostream from entity if the entity is not an IVideoStream.");
            }

            // Base properties are copied first, and the assignments below then overwrite only this
            // class's elements.
            base.CopyPropertiesFrom(originalEntity);
            
            Id = videoStreamOrg.Id;
            Description = videoStreamOrg.Description;
            AlwaysConnected = videoStreamOrg.AlwaysConnected;
            Protocol = videoStreamOrg.Protocol;
            Url = videoStreamOrg.Url;
            // Resolution and EncoderConfiguration have no setters, so their fields are copied one
            // by one into this stream's own complex elements rather than sharing the original's
            // objects.
            Resolution.Width = videoStreamOrg.Resolution.Width;
            Resolution.Height = videoStreamOrg.Resolution.Height;
            EncoderConfiguration.ConstantBitrate = videoStreamOrg.EncoderConfiguration.ConstantBitrate;
            EncoderConfiguration.Bitrate = videoStreamOrg.EncoderConfiguration.Bitrate;
            EncoderConfiguration.Quality = videoStreamOrg.EncoderConfiguration.Quality;
            Encoding = videoStreamOrg.Encoding;
            Fps = videoStreamOrg.Fps;
            Slices = videoStreamOrg.Slices;
            IsRemovedFromDevice = videoStreamOrg.IsRemovedFromDevice;

            // Tags builds a new set from the XML on each call, so removing tags while iterating it
            // is allowed. Clearing first and then adding the original's tags leaves exactly the
            // original's set: own {A,B} with original {B,C} gives {B,C}. A missing tags element is
            // created empty by the first read of Tags.
            Tags.ForEach(t => RemoveTag(t));
            videoStreamOrg.Tags.ForEach(t => AddTag(t));
        }
        /// <summary>
        /// Gets the uid of the device the parent video input belongs to, or an empty guid if there is no parent video input.
        /// </summary>
        public override Guid RelatedDeviceUid
        {
            get
            {
                // This is null when Parent is absent or is not a VideoInput, and then Guid.Empty
                // is returned.
                var pInput = ParentVideoInput;
                if (pInput != null)
                {
                    return pInput.ParentUid;
                }
                return Guid.Empty;
            }
        }
        /// <summary>
        /// Gets the device the parent video input belongs to, or null if there is no parent video input.
        /// </summary>
        public override IDevice RelatedDevice
        {
            get
            {
                var pInput = ParentVideoInput;
                if (pInput != null)
                {
                    return pInput.ParentDevice;
                }
                return null;
            }
        }
        #region Element properties
        /// <summary>
        ///     Gets the id.
        /// </summary>
        [ElementName("id")]
        public string Id
        {
            get { return GetElementValue(() => Id, string.Empty); }
            // Only code in this assembly can assign Id.
            internal set { SetElementValue(() => Id, value); }
        }
        /// <summary>
        ///     Gets the description.
        /// </summary>
        [ElementName("description")]
        public string Description
        {
            get { return GetElementValue(() => Description, string.Empty); }
            set { SetElementValue(() => Description, value); }
        }
        
        /// <summary>
        ///     Gets the parent videoinput.
        /// </summary>
        public IVideoInput ParentVideoInput
        {
            // Casting to the concrete VideoInput means a parent of any other type reads as no
            // parent input.
            get { return Parent as VideoInput; }
        }
        /// <summary>
        ///     Gets a value indicating whether this <see cref="VideoStream" /> should always be connected.
        /// </summary>
        [ElementName("alwaysconnected")]
        public bool AlwaysConnected
        {
            // A missing element defaults to true, written in SDK string form so that it
            // round-trips through ToSdkBool. A stream with no alwaysconnected element therefore
            // reports that it is always connected.
            get { return GetElementValue(() => AlwaysConnected, SdkStringToTypesExtensions.ToSdkString(true)).ToSdkBool(); }
            set { SetElementValue(() => AlwaysConnected, value.ToSdkString()); }
        }
        /// <summary>
        ///     Gets the protocol.
        /// </summary>
        [ElementName("protocol")]
        public string Protocol
        {
            get { return GetElementValue(() => Protocol, string.Empty); }
            set { SetElementValue(() => Protocol, value); }
        }
        /// <summary>
        ///     Gets the url of stream.
        /// </summary>
        [ElementName("url")]
        public string Url
        {
            get { return GetElementValue(() => Url, string.Empty); }
            set { SetElementValue(() => Url, value); }
        }
        /// <summary>
        ///     Gets the resolution.
        /// </summary>
        [ElementName("resolution")]
        public VideoStreamResolution Resolution
        {
            get { return GetComplexElement(() => Resolution); }
        }

        /// <summary>
        /// This explicit implementation returns the same complex element. Callers that use
        /// IVideoStream see the interface type, while callers that use the class get the concrete
        /// one.
        /// </summary>
        IVideoStreamResolution IVideoStream.Resolution
        {
            get { return Resolution; }
        }
        /// <summary>
        ///     Gets the encoder configuration.
        /// </summary>
        [ElementName("encoder_configuration")]
        public VideoStreamEncoderConfiguration EncoderConfiguration
        {
            get { return GetComplexElement(() => EncoderConfiguration); }
        }
        IVideoStreamEncoderConfiguration IVideoStream.EncoderConfiguration
        {
            get
            {
                return EncoderConfiguration;
            }
        }
        /// <summary>
        ///     Gets the stream encoding.
        /// </summary>
        [ElementName("encoding")]
        public string Encoding
        {
            get { return GetElementValue(() => Encoding, string.Empty); }
            set { SetElementValue(() => Encoding, value); }
        }
        /// <summary>
        ///     Gets the fps value.
        /// </summary>
        [ElementName("ips")]
        public uint Fps
        {
            // The value is stored under the element name ips, and a missing element reads as 0.
            get { return GetElementValue(() => Fps, "0").ToSdkUInt32(); }
            set { SetElementValue(() => Fps, value.ToSdkString()); }
        }
        /// <summary>
        ///     Gets the number of slices in a frame.
        /// </summary>
        [ElementName("slices")]
        public ushort Slices
        {
            get { return GetElementValue(() => Slices, "0").ToSdkUInt16(); }
            set { SetElementValue(() => Slices, value.ToSdkString()); }
        }
        /// <summary>
        ///     Gets a value indicating whether the stream has been removed from the device.
        /// </summary>
        [ElementName("removed_from_device")]
        public bool IsRemovedFromDevice
        {
            // A missing element reads as not removed.
            get { return GetElementValue(() => IsRemovedFromDevice, "false").ToSdkBool(); }
            set { SetElementValue(() => IsRemovedFromDevice, value.ToSdkString()); }
        }
        /// <summary>
        ///     Gets the feed tags.
        /// </summary>
        [ElementName("tags")]
        public IEnumerable<VideoStreamTags> Tags
        {
            get
            {
                // A new set is built on each call, so duplicates in the text collapse. Changes
                // made to the returned set never reach the XML, which is why AddTag and RemoveTag
                // write the node text themselves.
                var tags = new HashSet<VideoStreamTags>();
                var node = GetXmlChildNode(() => Tags);
                if (node != null)
                {
                    var tagsStr = node.InnerText;
                    // Empty or whitespace text gives an empty set, just as a missing node does;
                    // otherwise text such as "A|B" yields two tags.
                    if (!string.IsNullOrWhiteSpace(tagsStr))
                    {
                        tagsStr.Split('|').ForEach(t => tags.Add(t.ToSdkVideoStreamTag()));
                    }
                }
                return tags;
            }
        }
        /// <summary>
        /// Adds a tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Always false.</returns>
        public bool AddTag(VideoStreamTags tag)
        {
            // If the tags element does not exist, GetXmlChildNode creates it empty and the tag is
            // stored there. The method returns false in every case.
            var node = GetXmlChildNode(() => Tags);
            if (node != null)
            {
                // Tags returns a HashSet, so this cast succeeds; the set is a private copy used
                // only to rebuild the text.
                var hash = Tags as HashSet<VideoStreamTags>;
                if (hash != null && !hash.Contains(tag))
                {
                    hash.Add(tag);
                    var tagsStr = string.Empty;
                    // Rebuilds the whole text in set enumeration order, putting '|' before every
                    // tag except the first: a set {A, B} becomes "A|B".
                    hash.ForEach(t =>
                                {
                                    if (t != hash.First())
                                    {
                                        tagsStr += "|";
                                    }
                                    tagsStr += t.ToSdkVideoStreamTagsString();
                                });
                    node.InnerText = tagsStr;
                }
            }
            return false;
        }
        /// <summary>
        /// Removes the tag.
        /// </summary>
        /// <param name="tag">The tag.</param>
        /// <returns>Always false.</returns>
        public bool RemoveTag(VideoStreamTags tag)
        {
            // Works the same way as AddTag: a tag that is not present leaves the tags text unchanged
            // (a missing tags element is created empty).
            var node = GetXmlChildNode(() => Tags);
            if (node != null)
            {
                var hash = Tags as HashSet<VideoStreamTags>;
                if (hash != null && hash.Contains(tag))
                {
                    hash.Remove(tag);
                    var tagsStr = string.Empty;
                    hash.ForEach(t =>
                                {
                                    if (t != hash.First())
                                    {
                                        tagsStr += "|";
                                    }
                                    tagsStr += t.ToSdkVideoStreamTagsString();
                                });
                    // Removing the last tag writes empty text, which Tags reads back as an empty
                    // set.
                    node.InnerText = tagsStr;
                }
            }
            return false;
        }
        /// <summary>
        ///     Gets the analytics stream perimeters.
        /// </summary>
        public IEnumerable<IAnalyticsStreamPerimeter> AnalyticsStreamPerimeters
        {
            get
            {
                // The result is not cached: each read asks the client for the perimeters that
                // match this stream's Uid.
                return client.GetInnerAnalyticsStreamPerimetersFor(this.Uid);
            }
        }
        #endregion
    }
}
