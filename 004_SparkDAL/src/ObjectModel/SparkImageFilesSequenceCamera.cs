/*
 * A file-based camera whose Image-protocol encoders read image sequences from a shared folder.
 * Setting FolderPath rebuilds the Url of every Image encoder; setEncoderUri keeps an absolute Path
 * as the Url and otherwise joins it onto FolderPath. == and Equals hand the final comparison to
 * the BaseCamera view of both objects.
 */
using Spark.Interop.MediaData;
using Spark.Utils;
using System;
using System.IO;
using System.Linq;

namespace Spark.DAL.ObjectModel
{
    public class SparkImageFilesSequenceCamera : FileBaseCamera 
    {
        /// <summary>
        /// Starting empty means that until FolderPath is set, a relative Path becomes the Url
        /// unchanged, because Path.Combine with an empty first part returns the second.
        /// </summary>
        protected string folderPath = string.Empty;

        public SparkImageFilesSequenceCamera()
            : base()
        {}

        /// <summary>
        /// Specifies the folder where all image file sequences are located:
        /// for instance, "C:\\images_sequence_folder\\"
        /// If the image sequence folder has not been set and Camera.Encoder[] has been filled with ImageSequencePath properties,
        /// then Camera.Encoder[] ImageSequencePath properties will be overwritten
        /// </summary>
        public virtual string FolderPath
        {
            get { return folderPath; }
            set 
            {
                // A null value makes Path.Combine throw for any Image encoder whose Path is
                // relative or cannot be parsed.
                folderPath = value;
                // ToList is needed because ForEach is defined on List, not on the sequence that
                // Where returns.
                Encoders.Where(enc => enc.AcquisitionParameters.MainMediaSourceParameters.Protocol == StreamProtocol.Image).
                    ToList().ForEach(enc => setEncoderUri(enc));
            }
        }

        /// <summary>
        /// Creates a complete image sequences folder path from the given folder and image sequences files name
        /// </summary>
        /// <param name="encoder">Encoder whose image file sequence name should be appended to the FolderPath</param>
        protected override void setEncoderUri(MediaSourceEncoder encoder)
        {
            if (encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol == StreamProtocol.Image)
            {
                Uri pathUri;

                // Example: with FolderPath "C:\\images\\", a Path of "cam1" is relative and
                // becomes "C:\\images\\cam1", while "D:\\seq" parses as an absolute Uri and is
                // kept as it is.
                if (Uri.TryCreate(encoder.AcquisitionParameters.MainMediaSourceParameters.Path, UriKind.RelativeOrAbsolute, out pathUri))
                {
                    if (pathUri.IsAbsoluteUri)
                    {
                        encoder.AcquisitionParameters.MainMediaSourceParameters.Url = encoder.AcquisitionParameters.MainMediaSourceParameters.Path;   
                    }
                    else
                    {
                        encoder.AcquisitionParameters.MainMediaSourceParameters.Url = Path.Combine(folderPath, encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    }
                }
            else
                {
                    // A Path that Uri cannot parse at all is joined to the folder just like a
                    // relative one.
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url = Path.Combine(folderPath, encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                }
            }
        }

        public override string ToString()
        {
            // Returns only the Name, without the base camera details.
            return Name;
        }

        #region Overloads of operator ==
        public static bool operator ==(SparkImageFilesSequenceCamera a, SparkImageFilesSequenceCamera b)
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

            // Holding the objects as BaseCamera makes the final == bind to the operator that
            // applies to BaseCamera, since operators are chosen by compile-time type; comparing a
            // and b directly would call this operator again and recurse.
            BaseCamera aCamera = a;
            BaseCamera bCamera = b;
            if (aCamera == null || bCamera == null) return false;

            return (aCamera == bCamera);
        }

        public static bool operator !=(SparkImageFilesSequenceCamera a, SparkImageFilesSequenceCamera b)
        {
            return !(a == b);
        }
        #endregion

        #region Overrides

        public override bool Equals(object obj)
        {
            // As in User, the runtime types must match exactly, so a subclass instance never
            // counts as equal.
            if (obj == null || GetType() != obj.GetType()) 
                return false;

            var p = (SparkImageFilesSequenceCamera) obj;
            return this == p;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

    }
}
