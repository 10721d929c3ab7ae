/*
 * Enumerates info categories and the XML names for stream, storage and sensor kinds. The XmlEnum
 * text is what must match exactly when XML is read.
 */
using System;
using System.Xml.Serialization;
namespace Spark.Sdk.Cameras.Sys.Info
{
    /// <summary>
    /// Unlike the other enums in this file, DataType has no XmlEnum attributes, so any serialized
    /// form is the member name itself, such as "Eth".
    /// </summary>
    public enum DataType
    {
        Version,
        Sensor,
        Optics,
        Eth,
        Storage,
        Streams
    }

    public enum StreamType
    {
        [XmlEnum("floating")]       Floating,
        [XmlEnum("live")]           Live,
        [XmlEnum("rec")]            Rec,
        [XmlEnum("thumbnails")]     Thumbnails,
    }

    /// <summary>
    /// Several XML names contain spaces; for example, the text "hdd part of array" maps to
    /// HddPartOfArray.
    /// </summary>
    public enum StorageType
    {
        [XmlEnum("hdd")]                                    Hdd,
        [XmlEnum("ssd")]                                    Ssd,
        [XmlEnum("hdd stand-alone")]                        HddStandAlone,
        [XmlEnum("ssd stand-alone")]                        SsdStandAlone,
        [XmlEnum("hdd part of array")]                      HddPartOfArray,
        [XmlEnum("ssd part of array")]                      SsdPartOfArray,
        [XmlEnum("linear array")]                           LinearArray,
        [XmlEnum("raid0 array")]                            Raid0Array,
        [XmlEnum("raid1 array")]                            Raid1Array,
        [XmlEnum("raid10 array")]                           Raid10Array,
    }

    public enum SensorFormFactor
    {
        /// <summary>
        /// Member names cannot contain a colon, so the XML "4:3" and "16:9" map to FormFactor4_3
        /// and FormFactor16_9.
        /// </summary>
        [XmlEnum("4:3")]                                    FormFactor4_3,
        [XmlEnum("16:9")]                                   FormFactor16_9,
    }
}
