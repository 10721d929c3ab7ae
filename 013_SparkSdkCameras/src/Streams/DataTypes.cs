/*
 * Names the XML text for each encoder and render mode. MasterEncoder has no XmlEnum attribute, so
 * XmlSerializer writes it under its member name.
 */
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Streams
{
    public enum VideoEncoder
    {
        [XmlEnum("mjpeg")]      Mjpeg,
        [XmlEnum("h264")]       H264,
        [XmlEnum("none")]       None,
        [XmlEnum("mpeg4")]      Mpeg4,
        MasterEncoder,
    }

    public enum Render
    {
        [XmlEnum("stretch")]    Stretch,
        [XmlEnum("crop")]       Crop,
        [XmlEnum("normal")]     Normal,
    }

    public enum AudioEncoder
    {
        [XmlEnum("aac")]        Aac,
        [XmlEnum("none")]       None,
        [XmlEnum("pcmu")]       PCMU,
    }
}
