/*
 * Base of the camera descriptions (network cameras and file-based cameras): a Name, a Description,
 * the CameraModelId that picks the camera's classes, and its Encoders. Each subclass says in
 * setEncoderUri how an encoder's Url is built from the camera's own values. == compares the
 * values held here, encoders in order by Uid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Utils;

namespace Spark.DAL.ObjectModel
{
    public abstract class BaseCamera
    {
        protected BaseCamera()
        {
            Name = string.Empty;
            Description = string.Empty;
            CameraModelId = Guid.Empty;
            Encoders = new List<MediaSourceEncoder>();
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public Guid CameraModelId { get; set; }

        public List<MediaSourceEncoder> Encoders { get; set; }

        /// <summary>
        /// Builds the encoder's AcquisitionParameters.MainMediaSourceParameters.Url from this
        /// camera's values.
        /// </summary>
        protected abstract void setEncoderUri(MediaSourceEncoder encoder);

        public override string ToString()
        {
            return String.Format("Name: {0} - Description: {1} - CameraModelId: {2} - Encoders: {3}", Name, Description, CameraModelId, Encoders.Count);
        }

        #region Overloads of operator ==
        public static bool operator ==(BaseCamera a, BaseCamera b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.Name == b.Name &&
                   a.Description == b.Description &&
                   a.CameraModelId == b.CameraModelId &&
                   a.Encoders.Select(e => e.Uid).SequenceEqual(b.Encoders.Select(e => e.Uid));
        }

        public static bool operator !=(BaseCamera a, BaseCamera b)
        {
            return !(a == b);
        }
        #endregion

        #region Overrides
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
                return false;

            return this == (BaseCamera)obj;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(Name, Description, CameraModelId);
        }
        #endregion
    }
}
