/*
 * Reference points and movement methods for DoMoveTo and DoMove. MoveToMethod and MoveMethod share
 * "instant" and "linear" but are separate types, so one cannot be passed where the other is
 * expected.
 */
using System.Xml.Serialization;
namespace Spark.Sdk.Cameras.VirtualPtz
{
    public enum Reference
    {
        [XmlEnum("topleft")]    TopLeft,
        [XmlEnum("center")]     Center,
        [XmlEnum("relativetostream")] RelativeToStream,
    }
    public enum MoveToMethod
    {
        [XmlEnum("instant")]    Instant,
        [XmlEnum("linear")]     Linear,
        [XmlEnum("quadratic")]  Quadratic,
        [XmlEnum("abrupt")]     Abrupt,
    }
    public enum MoveMethod
    {
        [XmlEnum("instant")]    Instant,
        [XmlEnum("linear")]     Linear,
        [XmlEnum("relative")]   Relative,
    }
}
