/*
 * Extends Camera with a second network address, Ip4k, and its own HTTP and RTSP ports, and
 * rebuilds each encoder's stream Url when these change. setEncoderUri picks the host and port per
 * encoder: encoders whose StreamId converts to 3 or more use the Ip4k endpoint, and the rest use
 * the base Ip and ports. Setting Ip4k rebuilds every encoder, while each port setter acts only
 * when its value changes and only on encoders of its own protocol.
 */
using Spark.Interop.MediaData;
using System;
using System.Linq;

namespace Spark.DAL.ObjectModel
{
    public class SparkCamera : Camera
    {
        private string ip4k;
        private int httpPort4k;
        private int rtspPort4k;

        public SparkCamera()
            : base()
        {
            // These assignments go through the setters, so the encoder loop already runs during
            // construction; the values are the usual HTTP and RTSP ports.
            HttpPort4k = 80;
            RtspPort4k = 554;
        }

        // object model serialization/deserialization
        public string Ip4k 
        {
            get { return ip4k; }
            // Rebuilds on every assignment, even of an unchanged value, and for every encoder
            // whatever its protocol; setEncoderUri leaves alone the protocols it does not build.
            set 
            { 
                ip4k = value;
                Encoders.ForEach((e) => setEncoderUri(e));
            }
        }
        
        public int HttpPort4k 
        {
            get { return httpPort4k; }
            set 
            {
                // The equality check skips the rebuild when the same port is assigned again.
                if (httpPort4k != value)
                {
                    httpPort4k = value;
                    Encoders.ForEach(
                        (e) =>
                        {
                            if (e.AcquisitionParameters.MainMediaSourceParameters.Protocol ==
                                StreamProtocol.Http) setEncoderUri(e);
                        });
                }
            }
        }

        public int RtspPort4k 
        {
            get { return rtspPort4k; }
            set 
            { 
                if (rtspPort4k != value)
                {
                    rtspPort4k = value;
                    Encoders.ForEach(
                        (e) =>
                        {
                            if (e.AcquisitionParameters.MainMediaSourceParameters.Protocol ==
                                StreamProtocol.Rtsp) setEncoderUri(e);
                        });
                }
            }
        }

        protected override void setEncoderUri(MediaSourceEncoder encoder)
        {
            StreamProtocol? protocol = encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol;

            switch(protocol)
            {
                case StreamProtocol.Http:
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url = 
                        String.Format("{0}://{1}:{2}/{3}", 
                            encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol.ToString().ToLower(), 
                            IsEncoderRelatedTo4kLanPort(encoder.Uid) ? Ip4k : Ip, 
                            IsEncoderRelatedTo4kLanPort(encoder.Uid) ? HttpPort4k : HttpPort, 
                            encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    break;
                case StreamProtocol.Rawudp:
                // Rawudp and Udptsfilter encoders get the rtsp scheme and the RTSP port, the same
                // as Rtsp.
                case StreamProtocol.Rtsp:
                case StreamProtocol.Udptsfilter:
                    encoder.AcquisitionParameters.MainMediaSourceParameters.Url =
                        String.Format("{0}://{1}:{2}/{3}",
                            "rtsp",
                            IsEncoderRelatedTo4kLanPort(encoder.Uid) ? Ip4k : Ip,
                            IsEncoderRelatedTo4kLanPort(encoder.Uid) ? RtspPort4k : RtspPort,
                            encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                    break;
                // Recorded encoders use their Path unchanged as the Url, with no host or port.
                case StreamProtocol.Recorded:
                        encoder.AcquisitionParameters.MainMediaSourceParameters.Url =
                            String.Format("{0}", encoder.AcquisitionParameters.MainMediaSourceParameters.Path);
                        break;
                // These protocols keep whatever Url they already have.
                case StreamProtocol.None:
                case StreamProtocol.File:
                case StreamProtocol.Image:
                case StreamProtocol.Video:
                case StreamProtocol.Test:
                    break;
                    // Any other value throws, including a null protocol, because a null nullable
                    // falls through to default.
                    default:
                    throw new NotImplementedException("Failed to set Uri string for protocol: " +
                                                      encoder.AcquisitionParameters.MainMediaSourceParameters.Protocol);
            }
        }

        /// <summary>
        /// Returns false when no encoder of this camera has the given Uid. Otherwise
        /// Convert.ToUInt16 reads StreamId: 3 or more gives true and 0 to 2 gives false, while a
        /// value that is not a number or lies outside 0 to 65535 throws, and the empty catch turns
        /// that into false.
        /// </summary>
        public bool IsEncoderRelatedTo4kLanPort(Guid encoderId)
        {
            var encoder = Encoders.FirstOrDefault(enc => enc.Uid == encoderId);
            if (encoder != null)
            {
                try
                {
                    return (Convert.ToUInt16(encoder.StreamId) >= 3);
                }
                catch (Exception) {}
            }
            
            return false;
        }

        public override string ToString()
        {
            // Appends the 4k address and ports to the base text.
            return String.Format("{0} - Ip4k: {1} - HttpPort4K: {2} - RtspPort4K: {3}", base.ToString(), Ip4k, HttpPort4k, RtspPort4k);
        }
    }
}
