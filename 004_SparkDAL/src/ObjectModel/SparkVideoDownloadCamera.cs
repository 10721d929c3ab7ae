/*
 * Builds stream URLs for a camera that serves video over network protocols and TCP file download.
 * Changing TcpPort re-resolves only TcpFileDownload encoders. setEncoderUri composes the scheme,
 * Ip or Ip4k, the matching port and the encoder's Path.
 */
using Spark.Interop.MediaData;

namespace Spark.DAL.ObjectModel
{
    public class SparkVideoDownloadCamera : SparkCamera
    {
        private int tcpPort;

        public SparkVideoDownloadCamera()
        {
            // This goes through the setter: the field starts at 0, so the assignment always counts
            // as a change and walks Encoders, which must already exist at this point.
            TcpPort = 8000;
        }

        public int TcpPort
        {
            get { return tcpPort; }
            set
            {
                // Setting the same port again skips the recompute.
                if (tcpPort != value)
                {
                    tcpPort = value;
                    Encoders.ForEach(e =>
                        {
                            if (e.AcquisitionParameters.MainMediaSourceParameters.Protocol == StreamProtocol.TcpFileDownload)
                            {
                                setEncoderUri(e);
                            }
                        });
                }
            }
        }

        protected override void setEncoderUri(MediaSourceEncoder encoder)
        {
            switch (encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol)
            {
                case StreamProtocol.Http:
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url =
                        string.Format("{0}://{1}:{2}/{3}", encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol.ToString().ToLower(), IsEncoderRelatedTo4kLanPort(encoder.Uid) ? Ip4k : Ip, HttpPort,
                        encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    break;
                case StreamProtocol.Rtsp:
                case StreamProtocol.H323:
                case StreamProtocol.IdemaLayer3:
                    // Rtsp, H323 and IdemaLayer3 all use the rtsp scheme with RtspPort.
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url =
                        string.Format("{0}://{1}:{2}/{3}", "rtsp", IsEncoderRelatedTo4kLanPort(encoder.Uid) ? Ip4k : Ip, RtspPort,
                        encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    break;
                case StreamProtocol.TcpFileDownload:
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url =
                        string.Format("{0}://{1}:{2}{3}", "tcp", IsEncoderRelatedTo4kLanPort(encoder.Uid) ? Ip4k : Ip, TcpPort, encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    break;
                case StreamProtocol.File:
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url =
                        string.Format("{0}", encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    break;
                // These protocols leave Url unchanged rather than throwing.
                case StreamProtocol.AIFileSeq:
                case StreamProtocol.BinaryImageFileSeq:
                case StreamProtocol.Undefined:
                    break;
                default:
                    // Any protocol not listed above throws.
                    throw new System.NotImplementedException("Failed to set Uri string for protocol: " + encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol);
            }
        }
    }
}
