using System;
using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.Sys.Info
{
    /// <summary>
    /// Everything the camera tells about itself.
    /// </summary>
    [XmlRoot("info")]
    public class Info
    {
        [XmlElement("version")]
        public Version Version { get; set; }

        [XmlElement("sensor")]
        public Sensor Sensor { get; set; }

        [XmlElement("optics")]
        public Optics Optics { get; set; }

        [XmlElement("eth")]
        public Ethernet Ethernet { get; set; }

        [XmlElement("storage")]
        public Storage Storage { get; set; }

        [XmlArray("streams")]
        [XmlArrayItem("stream")]
        public Stream[] Streams { get; set; }
    }

    /// <summary>
    /// Identity of the camera and of its firmware.
    /// </summary>
    [XmlRoot("version")]
    public class Version
    {
        [XmlElement("api")]
        public string Api { get; set; }

        [XmlElement("firmware")]
        public string Firmware { get; set; }

        [XmlElement("model")]
        public string Model { get; set; }

        [XmlElement("productid")]
        public string ProductId { get; set; }

        [XmlElement("serial")]
        public string Serial { get; set; }

        [XmlElement("brand")]
        public string Brand { get; set; }

        /// <summary>
        /// Date of the firmware.
        /// </summary>
        [XmlElement("date", DataType = "date")]
        public DateTime Date { get; set; }
    }

    [XmlRoot("sensor")]
    public class Sensor
    {
        [XmlElement("shape")]
        public SensorFormFactor Shape { get; set; }

        [XmlElement("size")]
        public Size Size { get; set; }

        [XmlElement("resolution")]
        public Resolution Resolution { get; set; }
    }

    /// <summary>
    /// Physical size of the sensor.
    /// </summary>
    public class Size
    {
        [XmlAttribute("width")]
        public double Width { get; set; }

        [XmlAttribute("height")]
        public double Height { get; set; }
    }

    /// <summary>
    /// A resolution in pixels, with the bounds of the floating window where the camera has one.
    /// </summary>
    public class Resolution
    {
        [XmlAttribute("width")]
        public int Width { get; set; }

        [XmlAttribute("height")]
        public int Height { get; set; }

        [XmlElement("floatingwnd")]
        public FloatingWnd FloatingWnd { get; set; }
    }

    public class FloatingWnd
    {
        [XmlAttribute("minwidth")]
        public int MinWidth { get; set; }

        [XmlAttribute("maxwidth")]
        public int MaxWidth { get; set; }

        [XmlAttribute("minheight")]
        public int MinHeight { get; set; }

        [XmlAttribute("maxheight")]
        public int MaxHeight { get; set; }
    }

    [XmlRoot("optics")]
    public class Optics
    {
        [XmlElement("diaphragm")]
        public double Diaphragm { get; set; }

        [XmlElement("focallength")]
        public FocalLength FocalLength { get; set; }

        [XmlElement("angleofview")]
        public AngleOfView AngleOfView { get; set; }
    }

    public class FocalLength
    {
        [XmlAttribute("min")]
        public double Min { get; set; }

        [XmlAttribute("max")]
        public double Max { get; set; }
    }

    public class AngleOfView
    {
        [XmlElement("horizontal")]
        public Horizontal Horizontal { get; set; }

        [XmlElement("vertical")]
        public Vertical Vertical { get; set; }
    }

    public class Horizontal
    {
        [XmlAttribute("min")]
        public double Min { get; set; }

        [XmlAttribute("max")]
        public double Max { get; set; }
    }

    public class Vertical
    {
        [XmlAttribute("min")]
        public double Min { get; set; }

        [XmlAttribute("max")]
        public double Max { get; set; }
    }

    /// <summary>
    /// The camera's network adapters: their MAC addresses and the addresses they hold now.
    /// </summary>
    [XmlRoot("eth")]
    public class Ethernet
    {
        public Ethernet()
        {
            PrimaryNetworkAdapterStatus = new NetworkAdapterStatus();
            SecondaryNetworkAdapterStatus = new NetworkAdapterStatus();
        }

        [XmlElement("mac")]
        public string PrimaryMacAddress { get; set; }

        [XmlElement("mac2")]
        public string SecondaryMacAddress { get; set; }

        [XmlElement("primary")]
        public NetworkAdapterStatus PrimaryNetworkAdapterStatus { get; set; }

        [XmlElement("secondary")]
        public NetworkAdapterStatus SecondaryNetworkAdapterStatus { get; set; }
    }

    /// <summary>
    /// The addresses a network adapter holds now.
    /// </summary>
    public class NetworkAdapterStatus
    {
        [XmlElement("ip")]
        public string Ip { get; set; }

        [XmlElement("mask")]
        public string Mask { get; set; }

        [XmlElement("gateway")]
        public string Gateway { get; set; }

        [XmlElement("dns")]
        public string Dns { get; set; }
    }

    [XmlRoot("storage")]
    public class Storage
    {
        [XmlElement("type")]
        public StorageType Type { get; set; }

        /// <summary>
        /// Capacity in GB.
        /// </summary>
        [XmlElement("capacity")]
        public long Capacity { get; set; }
    }

    /// <summary>
    /// A stream the camera offers and the network adapter it goes out on.
    /// </summary>
    public class Stream
    {
        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlAttribute("type")]
        public StreamType Type { get; set; }

        [XmlAttribute("eth")]
        public int Ethernet { get; set; }
    }
}
