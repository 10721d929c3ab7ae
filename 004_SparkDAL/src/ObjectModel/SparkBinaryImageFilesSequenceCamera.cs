/*
 * Resolves stream URLs for binary image-sequence encoders only, combining relative paths with the
 * folder inherited from SparkImageFilesSequenceCamera. Setting FolderPath re-resolves every
 * BinaryImageFileSeq encoder, and setEncoderUri leaves encoders of other protocols untouched.
 */
using System.IO;
using System.Linq;
using Spark.Interop.MediaData;

namespace Spark.DAL.ObjectModel
{
    public class SparkBinaryImageFilesSequenceCamera : SparkImageFilesSequenceCamera
    {
        public SparkBinaryImageFilesSequenceCamera()
        {
        }

        public override string FolderPath
        {
            get { return folderPath; }
            set
            {
                // Assigned first so the recompute below sees the new folder.
                folderPath = value;
                Encoders.Where(enc => enc.AcquisitionParameters.MainMediaSourceParameters.Protocol == StreamProtocol.BinaryImageFileSeq).ToList()
                    .ForEach(enc => setEncoderUri(enc));
            }
        }

        protected override void setEncoderUri(MediaSourceEncoder encoder)
        {
            // Encoders of any other protocol keep whatever Url they already have.
            if (encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol == StreamProtocol.BinaryImageFileSeq)
            {
                System.Uri uri;
                // An absolute path such as C:\seq\b parses as a file URI and is kept verbatim; a
                // relative one such as b becomes folderPath joined with b.
                if (System.Uri.TryCreate(encoder.AcquisitionParameters.MainMediaSourceParameters.Path, System.UriKind.RelativeOrAbsolute, out uri))
                {
                    if (uri.IsAbsoluteUri)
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
                    // Paths that fail URI parsing still get the folder prefix.
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url = Path.Combine(folderPath, encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                }
            }
        }
    }
}
