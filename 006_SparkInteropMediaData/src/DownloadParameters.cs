/*
 * Holds everything one download needs: an id, the chosen encoder parameters, the output format
 * parameters, how many frames to probe for the frame rate, and overlay settings. It converts all
 * of that to and from XML text or a stream. Serialization and both deserialization paths build the
 * same XmlSerializer with the same attribute overrides. That keeps the element names written for
 * polymorphic encoder and format members equal to the ones expected on reading. Value equality
 * compares every member, including the id.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using Spark.Utils;

namespace Spark.Interop.MediaData
{
    [XmlInclude(typeof(MJpegVideoEncoderParameters))]
    [XmlInclude(typeof(CopyVideoEncoderParameters))]
    [XmlInclude(typeof(H264VideoEncoderParameters))]
    [XmlInclude(typeof(MPEG4VideoEncoderParameters))]
    [XmlInclude(typeof(SparkImageFilesSequenceFormatParameters))]
    [XmlInclude(typeof(SparkBinaryImageFilesSequenceFormatParameters))]
    [XmlInclude(typeof(SparkArchiveFormatParameters))]
    [XmlInclude(typeof(MP4FormatParameters))]
    [XmlInclude(typeof(MKVFormatParameters))]
    [XmlInclude(typeof(MOVFormatParameters))]
    [XmlInclude(typeof(VideoOverlayParameters))]
    [global::System.Serializable]
    public class DownloadParameters
    {
        /// <summary>
        /// The probe count is clamped to the range 0 to 10 by the NumberOfFramesToProbeFps setter.
        /// New instances start at 5.
        /// </summary>
        public static readonly ushort MIN_NUMBER_OF_FRAMES_TO_PROBE_FPS = 0;
        public static readonly ushort MAX_NUMBER_OF_FRAMES_TO_PROBE_FPS = 10;
        public static readonly ushort DEFAULT_NUMBER_OF_FRAMES_TO_PROBE_FPS = 5;

        public static readonly ushort MIN_NUMBER_OF_FRAMES_TO_SUCCESFULLY_PROBE_FPS = 2;

        private ushort numberOfFramesToProbeFps;

        /// <summary>
        /// Each instance gets a fresh Guid, so two separately constructed instances never compare
        /// equal until one id is copied to the other. On deserialization XmlSerializer runs this
        /// constructor first and then overwrites the id and the other properties with the values
        /// from the XML.
        /// </summary>
        public DownloadParameters()
        {
            DownloadId = Guid.NewGuid();

            VideoEncoderParameters = null;

            FormatParameters = null;

            NumberOfFramesToProbeFps = DEFAULT_NUMBER_OF_FRAMES_TO_PROBE_FPS;

            // An overlay object is always created, while the encoder and format parameters stay
            // null until a caller assigns them.
            VideoOverlayParameters = new VideoOverlayParameters();
        }

        public Guid DownloadId { get; set; }

        public VideoEncoderParameters VideoEncoderParameters { get; set; }

        public FormatParameters FormatParameters { get; set; }

        public ushort NumberOfFramesToProbeFps
        {
            get
            {
                return numberOfFramesToProbeFps;
            }

            // Out-of-range values are clamped rather than rejected: assigning 25 stores 10, and
            // assigning 3 stores 3.
            set
            {
                if (value < MIN_NUMBER_OF_FRAMES_TO_PROBE_FPS)
                {
                    numberOfFramesToProbeFps = MIN_NUMBER_OF_FRAMES_TO_PROBE_FPS;
                    return;
                }

                if (value > MAX_NUMBER_OF_FRAMES_TO_PROBE_FPS)
                {
                    numberOfFramesToProbeFps = MAX_NUMBER_OF_FRAMES_TO_PROBE_FPS;
                    return;
                }

                numberOfFramesToProbeFps = value;
            }
        }

        public VideoOverlayParameters VideoOverlayParameters { get; set; }

        /// <summary>
        /// Encoder and format parameters are compared with object.Equals, which handles nulls and
        /// then dispatches to the runtime type's Equals override. The overlay is compared with ==,
        /// which resolves to the operator of its declared type.
        /// </summary>
        public static bool operator ==(DownloadParameters a, DownloadParameters b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Return true if the fields match:
            return a.DownloadId == b.DownloadId
                && object.Equals(a.VideoEncoderParameters, b.VideoEncoderParameters)
                && object.Equals(a.FormatParameters, b.FormatParameters)
                && a.NumberOfFramesToProbeFps == b.NumberOfFramesToProbeFps
                && a.VideoOverlayParameters == b.VideoOverlayParameters
                ;
        }

        public static bool operator !=(DownloadParameters a, DownloadParameters b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Only objects of exactly the same runtime type can be equal. A derived instance is
        /// rejected before the operator runs.
        /// </summary>
        public override bool Equals(object obj)
        {
            if ((obj == null) || (GetType() != obj.GetType()))
            {
                return false;
            }

            DownloadParameters allParams = obj as DownloadParameters;
            return this == allParams;
        }

        public override int GetHashCode()
        {
            // Combines the same five members that == compares, so equal instances produce the same
            // hash.
            return HashCodeHelper.GetHashCode(DownloadId, VideoEncoderParameters != null ? VideoEncoderParameters.GetHashCode() : 0, FormatParameters != null ? FormatParameters.GetHashCode() : 0, NumberOfFramesToProbeFps, VideoOverlayParameters.GetHashCode());
        }

        /// <summary>
        /// Builds the overrides that map each concrete encoder or format class to its own XML
        /// element name. A property declared with a base type can then be written and read back as
        /// its real subclass. Renaming an element here stops previously saved XML from loading.
        /// </summary>
        public static XmlAttributeOverrides GetCustomXmlAttributeOverrides()
        {
            XmlAttributeOverrides downloadParametersOverrides = new XmlAttributeOverrides();
            {
                // Each entry pairs an element name with a class. For example, an
                // H264VideoEncoderParameters value is written as an H264VideoEncoderParameters
                // element, and reading that element creates the same class.
                XmlAttributes encoderOverrides = new XmlAttributes();
                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "MJpegVideoEncoderParameters";
                    attr.Type = typeof(MJpegVideoEncoderParameters);
                    encoderOverrides.XmlElements.Add(attr);
                }

                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "CopyVideoEncoderParameters";
                    attr.Type = typeof(CopyVideoEncoderParameters);
                    encoderOverrides.XmlElements.Add(attr);
                }

                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "H264VideoEncoderParameters";
                    attr.Type = typeof(H264VideoEncoderParameters);
                    encoderOverrides.XmlElements.Add(attr);
                }

                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "MPEG4VideoEncoderParameters";
                    attr.Type = typeof(MPEG4VideoEncoderParameters);
                    encoderOverrides.XmlElements.Add(attr);
                }

                // These encoder mappings are attached to the VideoEncoderParameters member of
                // DownloadParameters.
                downloadParametersOverrides.Add(typeof(DownloadParameters), "VideoEncoderParameters", encoderOverrides);
            }

            {
                XmlAttributes formatFilesOverrides = new XmlAttributes();
                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "SparkSingleImageFilesFormatParameters";
                    attr.Type = typeof(SparkSingleImageFilesFormatParameters);
                    formatFilesOverrides.XmlElements.Add(attr);
                }

                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "SparkImageFilesSequenceFormatParameters";
                    attr.Type = typeof(SparkImageFilesSequenceFormatParameters);
                    formatFilesOverrides.XmlElements.Add(attr);
                }

                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "SparkBinaryImageFilesSequenceFormatParameters";
                    attr.Type = typeof(SparkBinaryImageFilesSequenceFormatParameters);
                    formatFilesOverrides.XmlElements.Add(attr);
                }

                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "SparkArchiveFormatParameters";
                    attr.Type = typeof(SparkArchiveFormatParameters);
                    formatFilesOverrides.XmlElements.Add(attr);
                }

                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "MP4FormatParameters";
                    attr.Type = typeof(MP4FormatParameters);
                    formatFilesOverrides.XmlElements.Add(attr);
                }

                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "MKVFormatParameters";
                    attr.Type = typeof(MKVFormatParameters);
                    formatFilesOverrides.XmlElements.Add(attr);
                }

                {
                    XmlElementAttribute attr = new XmlElementAttribute();
                    attr.ElementName = "MOVFormatParameters";
                    attr.Type = typeof(MOVFormatParameters);
                    formatFilesOverrides.XmlElements.Add(attr);
                }
                // The format mappings are registered under the FormatParameters type and the
                // member name FormatParameters, not under DownloadParameters as the encoder
                // mappings are.
                downloadParametersOverrides.Add(typeof(FormatParameters), "FormatParameters", formatFilesOverrides);
            }

            return downloadParametersOverrides;
        }

        /// <summary>
        /// Produces the XML as a string by serializing into a memory stream and decoding all of its
        /// bytes as UTF-8. The temporary stream is disposed when the method returns.
        /// </summary>
        public string Serialize()
        {
            string serializedString = string.Empty;

            try
            {
                using (Stream tempMemoryStream = SerializeIntoStream())
                {
                    // sets memory stream to position 0
                    byte[] buffer = new byte[tempMemoryStream.Length];

                    // SerializeIntoStream leaves the position at the end of the written data, so
                    // the stream is rewound before the whole content is read.
                    tempMemoryStream.Seek(0, SeekOrigin.Begin);
                    tempMemoryStream.Read(buffer, 0, (int)tempMemoryStream.Length);

                    serializedString = Encoding.UTF8.GetString(buffer);
                }
            }
            catch (Exception e)
            {
                // Every failure, including one from SerializeIntoStream that is already wrapped,
                // is rethrown as InvalidOperationException with the cause kept as InnerException.
                throw new InvalidOperationException("An error occurred during serialization. The original exception is available using the InnerException property.", e);
            }

            return serializedString;
        }

        /// <summary>
        /// Returns a new MemoryStream that the caller owns and must dispose. Its position is left
        /// at the end of the XML, so a reader has to seek to 0 first, as DeserializeFromStream does
        /// itself.
        /// </summary>
        public Stream SerializeIntoStream()
        {
            try
            {
                // Any exception from building the serializer or writing the XML, for example a
                // member whose type has no mapping, surfaces as InvalidOperationException.
                XmlSerializer xmlSr = new XmlSerializer(typeof(DownloadParameters), GetCustomXmlAttributeOverrides());

                MemoryStream memoryStream = new MemoryStream();

                xmlSr.Serialize(memoryStream, this);

                return memoryStream;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("An error occurred during serialization. The original exception is available using the InnerException property.", e);
            }
        }

        /// <summary>
        /// Accepts any seekable stream holding the XML, including one returned by
        /// SerializeIntoStream. The position is reset to 0 before reading, so the caller's current
        /// position is ignored.
        /// </summary>
        public static DownloadParameters DeserializeFromStream(Stream serializedObjectStream)
        {
            if (serializedObjectStream == null)
            {
                throw new ArgumentNullException("Serialized Stream containing DownloadParameters to deserialized is null.");
            }

            // Both the null check and the empty-stream check throw before the try block, so they
            // reach the caller as ArgumentNullException and are not wrapped.
            if (serializedObjectStream.Length == 0)
            {
                throw new ArgumentNullException("Serialized Stream containing DownloadParameters to deserialized is empty.");
            }

            try
            {
                XmlSerializer xmlSr = new XmlSerializer(typeof(DownloadParameters), GetCustomXmlAttributeOverrides());

                serializedObjectStream.Seek(0, SeekOrigin.Begin);
                DownloadParameters deserializedObject = (DownloadParameters)xmlSr.Deserialize(serializedObjectStream);

                return deserializedObject;
            }
            catch (Exception e)
            {
                // Malformed XML, an unknown element, or a stream that cannot seek is reported as
                // InvalidOperationException with the original exception inside.
                throw new InvalidOperationException("An error occurred during serialization. The original exception is available using the InnerException property.", e);
            }
        }

        /// <summary>
        /// Reverses Serialize: the string is encoded as UTF-8, written into a temporary memory
        /// stream, rewound, and read with the same override-based serializer.
        /// </summary>
        public static DownloadParameters Deserialize(string serializedObjectString)
        {
            // Null, empty and whitespace-only strings are rejected with ArgumentNullException
            // before any parsing.
            if (string.IsNullOrEmpty(serializedObjectString) || string.IsNullOrWhiteSpace(serializedObjectString))
            {
                throw new ArgumentNullException("Serialized string containing DownloadParameters to deserialized is null.");
            }

            try
            {
                XmlSerializer xmlSr = new XmlSerializer(typeof(DownloadParameters), GetCustomXmlAttributeOverrides());

                DownloadParameters deserializedObject;

                using (Stream tempMemoryStream = new MemoryStream())
                {
                    byte[] serializedBytes = Encoding.UTF8.GetBytes(serializedObjectString);
                    tempMemoryStream.Write(serializedBytes, 0, serializedBytes.Length);
                    tempMemoryStream.Seek(0, SeekOrigin.Begin);
                    deserializedObject = (DownloadParameters)xmlSr.Deserialize(tempMemoryStream);
                }

                return deserializedObject;
            }
            catch (Exception e)
            {
                throw new InvalidOperationException("An error occurred during deserialization. The original exception is available using the InnerException property.", e);
            }
        }
    };
}
