/*
 * Defines an exception that carries the VideoCodecIds value of the rejected codec in its CodecId
 * property. The constructors all pass through the four-argument one, which hands the message and
 * the inner exception to Exception and stores the codec id. Binary serialization keeps the codec
 * id: GetObjectData writes it under the name "CodecId", and the protected deserialization
 * constructor reads it back under the same name. Both of these methods demand the serialization
 * formatter permission.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Permissions;
using Spark.Interop.MediaData;

namespace Spark.Interop.MediaData.Exceptions
{
    /// <summary>
    /// The exception that is thrown when the video codec is <see cref="Spark.Interop.MediaData.VideoCodecIds.None"/> or other unsopported codecs.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1032:ImplementStandardExceptionConstructors", Justification="This exception is designed to retrieve the video codecId.")]
    [Serializable()]
    public class VideoCodecNotSupportedException : Exception, System.Runtime.Serialization.ISerializable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VideoCodecNotSupportedException"/> with the video codec id.
        /// </summary>
        /// <param name="codecId">The video codec identifiers.</param>
        public VideoCodecNotSupportedException(VideoCodecIds codecId) : this(codecId, null, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoCodecNotSupportedException"/> with the video codec id and an inner exception.
        /// </summary>
        /// <param name="codecId">The video codec identifiers.</param>
        /// <param name="innerException">The inner exception.</param>
        public VideoCodecNotSupportedException(VideoCodecIds codecId, Exception innerException) : this(codecId, null, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoCodecNotSupportedException"/> with the video codec id and a message.
        /// </summary>
        /// <param name="codecId">The video codec identifiers.</param>
        /// <param name="message">The exception message.</param>
        public VideoCodecNotSupportedException(VideoCodecIds codecId, String message) : this(codecId, message, null)
        {
            CodecId = codecId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoCodecNotSupportedException"/> with the video codec id, a message and an inner exception.
        /// </summary>
        /// <param name="codecId">The video codec identifiers.</param>
        /// <param name="message">The exception message.</param>
        /// <param name="innerException">The inner exception.</param>
        public VideoCodecNotSupportedException(VideoCodecIds codecId, String message, Exception innerException) : base(message, innerException)
        {
            // Every public constructor reaches this line, so CodecId is always set. When the
            // message is null, Exception supplies its own default text.
            CodecId = codecId;
        }

        #region ISerializable interface

        /// <summary>
        /// Initializes a new instance of the <see cref="VideoCodecNotSupportedException"/> class with deserialized data.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo">SerializationInfo</see> that holds the serialized object data about the exception being thrown.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext">StreamingContext</see> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">If the info parameter is a null reference </exception>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        protected VideoCodecNotSupportedException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base (info, context)
        {
            // Reset the property value using the GetValue method.
            CodecId = (VideoCodecIds)info.GetValue("CodecId", typeof(VideoCodecIds));
        }

        /// <summary>
        /// Gets the <see cref="Spark.Interop.MediaData.VideoCodecIds"/> associated with the current instance.
        /// </summary>
        public VideoCodecIds CodecId { get; private set; }

        /// <summary>
        /// Sets the <see cref="System.Runtime.Serialization.SerializationInfo"/> with information about the exception.
        /// </summary>
        /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo">SerializationInfo</see> that holds the serialized object data.</param>
        /// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext">StreamingContext</see> that contains contextual information about the source or destination.</param>
        /// <exception cref="ArgumentNullException">If the info parameter is a null reference </exception>
        [SecurityPermissionAttribute(SecurityAction.Demand, SerializationFormatter = true)]
        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            if (info is null)
            {
                throw new ArgumentNullException("info");
            }

            // Stored under "CodecId", the name the deserialization constructor reads. Renaming it
            // on one side only makes GetValue throw SerializationException during deserialization.
            info.AddValue("CodecId", CodecId);

            // The base class then adds the message, the inner exception and the other standard
            // exception data to the same SerializationInfo.
            base.GetObjectData(info, context);
        }
        #endregion
    }
}
