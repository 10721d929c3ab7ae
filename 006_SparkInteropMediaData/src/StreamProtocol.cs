using System;
namespace Spark.Interop.MediaData
{
    /// <summary>
    /// Types of protocol supported.
    /// </summary>
    [Serializable()]
    public enum StreamProtocol
    {
        /// <summary>
        /// The user datagram protocol.
        /// </summary>
        Udp,
        
        /// <summary>
        /// The Tcp protocol.
        /// </summary>
        Tcp,

        /// <summary>
        /// The HTTP protocol.
        /// </summary>
        Http,

        /// <summary>
        /// The RTSP message type messages.
        /// </summary>
        Rtsp,

        /// <summary>
        /// The type assigned to the RTSP messages send over HTTP.
        /// </summary>
        RtspOverHttp,

        /// <summary>
        /// The type assigned to the RTSP messages send over TCP.
        /// </summary>
        RtspOverTcp,
        
        /// <summary>
        /// Read a sequence of images memory mapped files.
        /// </summary>
        SparkImageFilesSequence,

        /// <summary>
        /// Read a sequence of images binary files.
        /// </summary>
        SparkBinaryImageFilesSequence,

        /// <summary>
        /// Read images stored in a Spark Archive.
        /// </summary>
        SparkArchive,

        /// <summary>
        /// Read fake jpeg images.
        /// </summary>
        FakeJpeg,

        /// <summary>
        /// Il protocollo nativo di Spark Interop utilizzato per inviare un bufff come VideoFrameBuffer e MetadataBuffer.
        /// </summary>
        SparkProtocol,

        File,

        Local,

        Image,

        HttpJpg,

        HttpJpegStream,

        HttpSingleImageJpg,

        Amqp,

        Mqtt,

        Kafka,

        Fake,

        AIFileSeq,

        BinaryImageFileSeq,

        DVR,

        H323,

        IdemaLayer3,

        None,

        Rawudp,

        Recorded,

        Single,

        SparkVideoTubeArchive,

        TcpFileDownload,

        Test,

        Udptsfilter,

        Undefined,

        Video,

        WebCam,

        RTSP = Rtsp,

        SPARK_ARCHIVE = SparkArchive,
    }
}
