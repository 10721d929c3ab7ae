/*
 * Defines XML-serializable responses, each mapping a root element named response onto one child
 * payload: info, eth, optics, sensor, storage or a list of streams. Every constructor fills its
 * payload with an empty instance. Because the serializer runs the parameterless constructor before
 * setting the elements it finds, a document lacking the payload element still yields a non-null
 * value.
 */
using System.Net.Security;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Xml.Serialization;
using System.Xml;

namespace Spark.Sdk.Cameras.Sys.Info
{
  [XmlRootAttribute(ElementName = "response")]
  [XmlIncludeAttribute(typeof(Info))]
  public class InfoResponse : BaseResponse
  {
    public InfoResponse()
    {
      this.Info = new Info();
    }

    /// <summary>
    /// Binds the child element named info to this property, so the XML name and the property name
    /// can differ.
    /// </summary>
    [XmlElement(ElementName = "info")]
    public Info Info {
      get;
      set;
    }
  }

  [XmlRootAttribute(ElementName = "response")]
  [XmlIncludeAttribute(typeof(Ethernet))]
  public class EthernetResponse : BaseResponse
  {
    public EthernetResponse()
    {
      this.Ethernet = new Ethernet();
    }

    /// <summary>
    /// The element name eth differs from the property name, so this attribute is what links them.
    /// </summary>
    [XmlElement(ElementName = "eth")]
    public Ethernet Ethernet {
      get;
      set;
    }
  }

  [XmlRootAttribute(ElementName = "response")]
  [XmlIncludeAttribute(typeof(Optics))]
  public class OpticsResponse : BaseResponse
  {
    public  OpticsResponse() {
      this.Optics = new Optics();
    }

    [XmlElement(ElementName="optics")]
    public Optics Optics {
      get;
      set;
    }
  }

  [XmlRootAttribute(ElementName = "response")]
  [XmlIncludeAttribute(typeof(Sensor))]
  public class SensorResponse : BaseResponse
  {
    public SensorResponse() {
      this.Sensor = new Sensor();
    }

    [XmlElement(ElementName = "sensor")]
    public Sensor Sensor
    {
          get;
          set;
    }
  }

  [XmlRootAttribute(ElementName = "response")]
  [XmlIncludeAttribute(typeof(Storage))]
  public class StorageResponse : BaseResponse
  {
    public StorageResponse()
    {
      this.Storage = new Storage();
    }

    [XmlElement(ElementName = "storage")]
    public Storage Storage
    {
          get;
          set;
    }
  }

  [XmlRootAttribute(ElementName = "response")]
  [XmlIncludeAttribute(typeof(Stream))]
  public class StreamsResponse : BaseResponse
  {
    public StreamsResponse()
    {
      // An empty array lets callers loop over Streams without a null check when no streams element
      // arrives.
      this.Streams = new Stream[0];
    }

    /// <summary>
    /// Reads a streams wrapper element whose children are each named stream; for example, two
    /// stream children give a two-element array.
    /// </summary>
    [XmlArray(ElementName = "streams")]
    [XmlArrayItem(ElementName = "stream")]
    public Stream[] Streams {
      get;
      set;
    }
  }
}
