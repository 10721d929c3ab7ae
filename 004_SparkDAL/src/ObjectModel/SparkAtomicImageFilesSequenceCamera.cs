/*
 * Builds each encoder's stream URL for an image-sequence camera from its protocol, the camera's
 * network settings and a folder. Setting FolderPath re-runs setEncoderUri on every AIFileSeq
 * encoder, so relative sequence paths follow the folder. Network protocols instead combine a
 * scheme, Ip or Ip4k, a port and the encoder's Path.
 */
using System.IO;
using System.Linq;
using Spark.Interop.MediaData;

namespace Spark.DAL.ObjectModel
{
    public class SparkAtomicImageFilesSequenceCamera : SparkCamera
    {
        /// <summary>
        /// Base folder against which relative AIFileSeq paths are combined; it starts empty.
        /// </summary>
        private string folderPath;

        public SparkAtomicImageFilesSequenceCamera()
        {
            folderPath = string.Empty;
        }

        public string FolderPath
        {
            get { return folderPath; }
            set
            {
                // Stored before the recompute below, because setEncoderUri reads folderPath.
                folderPath = value;
                // ToList is needed to reach ForEach; only AIFileSeq encoders depend on the folder,
                // so the others keep their URLs.
                Encoders.Where(enc => enc.AcquisitionParameters.MainMediaSourceParameters.Protocol == StreamProtocol.AIFileSeq).ToList()
                    .ForEach(enc => setEncoderUri(enc));
            }
        }

        protected override void setEncoderUri(MediaSourceEncoder encoder)
        {
            switch (encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol)
            {
                case StreamProtocol.Http:
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url =
                        string.Format("{0}://{1}:{2}/{3}", encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol.ToString().ToLower(), IsEncoderRelatedTo4kLanPort(encoder.Uid) ? Ip4k : Ip, HttpPort, encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    break;
                case StreamProtocol.Rtsp:
                case StreamProtocol.IdemaLayer3:
                case StreamProtocol.H323:
                    // All three protocols share the rtsp scheme and RtspPort, and Ip4k replaces Ip
                    // when IsEncoderRelatedTo4kLanPort holds for the encoder.
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url =
                        string.Format("{0}://{1}:{2}/{3}", "rtsp", IsEncoderRelatedTo4kLanPort(encoder.Uid) ? Ip4k : Ip, RtspPort, encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    break;
                case StreamProtocol.File:
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url =
                        string.Format("{0}", encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    break;
                case StreamProtocol.AIFileSeq:
                    System.Uri uri;
                    // Example: Path C:\frames\a parses as an absolute file URI and is used as is,
                    // while Path seq1 with folder D:\data becomes D:\data\seq1.
                    if (System.Uri.TryCreate(encoder.AcquisitionParameters.MainMediaSourceParameters.Path, System.UriKind.RelativeOrAbsolute, out uri))
                    {
                        if (uri.IsAbsoluteUri)
                        {
                            encoder.AcquisitionParameters.MainMediaSourceParameters.Url = encoder.AcquisitionParameters.MainMediaSourceParameters.Path;
                        }
                        else
                        {
                            encoder.AcquisitionParameters.MainMediaSourceParameters.Url = System.IO.Path.Combine(folderPath, encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                        }
                    }
                    else
                    {
                        // A path that cannot parse as a URI is still combined with the folder.
                        encoder.AcquisitionParameters.MainMediaSourceParameters.Url = System.IO.Path.Combine(folderPath, encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    }
                    break;
                default:
                    // Any other protocol throws rather than leaving the previous URL.
                    throw new System.NotImplementedException("Failed to set Uri string for protocol: " + encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol);
            }
        }
    }
}
