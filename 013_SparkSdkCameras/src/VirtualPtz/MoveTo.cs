using System.Xml.Serialization;

namespace Spark.Sdk.Cameras.VirtualPtz
{
    [XmlRoot("response")]
    [XmlInclude(typeof(MoveTo))]
    public class MoveToResponse : BaseResponse
    {
        public MoveToResponse()
        {
            MoveTo = new MoveTo();
        }

        [XmlElement("moveto")]
        public MoveTo MoveTo { get; set; }
    }

    /// <summary>
    /// The window of the virtual PTZ within the full image: its size and the position of its reference point.
    /// </summary>
    [XmlRoot("moveto")]
    public class MoveTo
    {
        public MoveTo()
        {
            Size = new Size();
            Position = new Position();
        }

        [XmlAttribute("id")]
        public string Id { get; set; }

        [XmlElement("size")]
        public Size Size { get; set; }

        [XmlElement("position")]
        public Position Position { get; set; }
    }

    public class Size
    {
        [XmlAttribute("w")]
        public int Width { get; set; }

        [XmlAttribute("h")]
        public int Height { get; set; }
    }

    public class Position
    {
        [XmlAttribute("x")]
        public int X { get; set; }

        [XmlAttribute("y")]
        public int Y { get; set; }

        [XmlAttribute("ref")]
        public Reference Reference { get; set; }
    }
}
