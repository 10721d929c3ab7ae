/*
 * A network camera: its Ip, HTTP and RTSP ports and the credentials the camera asks for. Setting Ip
 * rebuilds every encoder's Url, and each port setter, when the port changes, rebuilds the encoders
 * of its own protocol: Http gives http://ip:httpPort/path and Rtsp gives rtsp://ip:rtspPort/path;
 * encoders of other protocols keep their Url here (subclasses handle more protocols).
 */
using System;
using Spark.Interop.MediaData;

namespace Spark.DAL.ObjectModel
{
    public class Camera : BaseCamera
    {
        private string ip;
        private int httpPort;
        private int rtspPort;

        public Camera()
            : base()
        {
            ip = string.Empty;
            Username = string.Empty;
            Password = string.Empty;
            AuthenticationRequired = false;
            HttpPort = 80;
            RtspPort = 554;
        }

        public string Ip
        {
            get { return ip; }
            set
            {
                ip = value;
                Encoders.ForEach((e) => setEncoderUri(e));
            }
        }

        public int HttpPort
        {
            get { return httpPort; }
            set
            {
                if (httpPort != value)
                {
                    httpPort = value;
                    Encoders.ForEach(
                        (e) =>
                        {
                            if (e.AcquisitionParameters.MainMediaSourceParameters.Protocol == StreamProtocol.Http) setEncoderUri(e);
                        });
                }
            }
        }

        public int RtspPort
        {
            get { return rtspPort; }
            set
            {
                if (rtspPort != value)
                {
                    rtspPort = value;
                    Encoders.ForEach(
                        (e) =>
                        {
                            if (e.AcquisitionParameters.MainMediaSourceParameters.Protocol == StreamProtocol.Rtsp) setEncoderUri(e);
                        });
                }
            }
        }

        public string Username { get; set; }

        public string Password { get; set; }

        public bool AuthenticationRequired { get; set; }

        protected override void setEncoderUri(MediaSourceEncoder encoder)
        {
            var parameters = encoder.AcquisitionParameters.MainMediaSourceParameters;
            switch (parameters.Protocol)
            {
                case StreamProtocol.Http:
                    parameters.Url = String.Format("{0}://{1}:{2}/{3}", "http", Ip, HttpPort, parameters.Path);
                    break;
                case StreamProtocol.Rtsp:
                    parameters.Url = String.Format("{0}://{1}:{2}/{3}", "rtsp", Ip, RtspPort, parameters.Path);
                    break;
            }
        }

        public override string ToString()
        {
            return String.Format("{0} - Ip: {1} - HttpPort: {2} - RtspPort: {3}", base.ToString(), Ip, HttpPort, RtspPort);
        }
    }
}
