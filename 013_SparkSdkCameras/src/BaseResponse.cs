using System.Xml.Serialization;

namespace Spark.Sdk.Cameras
{
    /// <summary>
    /// Common part of every camera answer: the camera's status code (200000 when the request succeeded) and its message.
    /// </summary>
    public abstract class BaseResponse
    {
        [XmlAttribute("code")]
        public int Code { get; set; }

        [XmlAttribute("message")]
        public string Message { get; set; }
    }

    /// <summary>
    /// A camera answer that carries no data besides its status (also the error body of a failed request).
    /// </summary>
    [XmlRoot("response")]
    public class Response : BaseResponse
    {
    }

    /// <summary>
    /// A camera answer given as plain text.
    /// </summary>
    public class TextPlainResponse : BaseResponse
    {
        public string Text { get; set; }
    }
}
