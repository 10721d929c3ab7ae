/*
 * Maps the label's protocol element onto typed properties: each getter reads a child value as text
 * through GetElementValue, passing a default text, and converts it with an SDK extension such as
 * ToSdkUInt16 or ToSdkColor. Each setter turns the value back into text with ToSdkString and
 * writes it through SetElementValue. The lambda passed to both calls picks out the property, which
 * carries its ElementName.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System.Windows;
    using System.Windows.Media;
    using Attributes;
    using Spark.Protocol.Interop.Common;
    using Spark.Client.Sdk.Extensions;
    using Spark.Media;

    [ElementName("label")]
    class MapLabel : ComplexElement, IMapLabel
    {
        public MapLabel() { }
        /// <summary>
        /// Passes the resource and protocol element to ComplexElement, so the properties read and
        /// write that element.
        /// </summary>
        public MapLabel(Resource resource, Element protocolElement)
            : base(resource, protocolElement) { }

        [ElementName("alias")]
        public string Alias
        {
            get { return GetElementValue(() => Alias, ""); }
            set { SetElementValue(() => Alias, value); }
        }

        [ElementName("text")]
        public string Text
        {
            get { return GetElementValue(() => Text, ""); }
            set { SetElementValue(() => Text, value); }
        }

        [ElementName("rotation")]
        public short RotationAngle
        {
            // The default text "0" gives a rotation of 0 after ToSdkInt16, and the signed short
            // type allows negative angles.
            get { return GetElementValue(() => RotationAngle, "0").ToSdkInt16(); }
            set { SetElementValue(() => RotationAngle, value.ToSdkString()); }
        }

        [ElementName("fontfamily")]
        public string FontFamilyName
        {
            // The default family name is "Arial".
            get { return GetElementValue(() => FontFamilyName, "Arial"); }
            set { SetElementValue(() => FontFamilyName, value); }
        }

[ElementName("bold")]
        public bool Bold
        {
            get { return GetElementValue(() => Bold, "false").ToSdkBool(); }
            set { SetElementValue(() => Bold, value.ToSdkString()); }
        }

        [ElementName("italic")]
        public bool Italic
        {
            get { return GetElementValue(() => Italic, "false").ToSdkBool(); }
            set { SetElementValue(() => Italic, value.ToSdkString()); }
        }

        [ElementName("underlined")]
        public bool Underlined
        {
            get { return GetElementValue(() => Underlined, "false").ToSdkBool(); }
            set { SetElementValue(() => Underlined, value.ToSdkString()); }
        }

        [ElementName("outlined")]
        public bool Outlined
        {
            get { return GetElementValue(() => Outlined, "false").ToSdkBool(); }
            set { SetElementValue(() => Outlined, value.ToSdkString()); }
        }

        [ElementName("pensize")]
        public ushort FontSize
        {
            // The value comes from the element named pensize, not a font-named one, and is read as
            // an unsigned 16-bit value with default 0.
            get { return GetElementValue(() => FontSize, "0").ToSdkUInt16(); }
            set { SetElementValue(() => FontSize, value.ToSdkString()); }
        }

        [ElementName("pencolor")]
        public Color ForegroundColor
        {
            // The default is the colour name "Black", which ToSdkColor turns into a Color.
            get { return GetElementValue(() => ForegroundColor, "Black").ToSdkColor(); }
            set { SetElementValue(() => ForegroundColor, value.ToSdkString()); }
        }

        /// <summary>
        /// This property has no ElementName of its own, because X and Y are kept in two separate
        /// elements, positionx and positiony, addressed by string name.
        /// </summary>
        public Point Position
        {
            get
            {
                // Each coordinate is read with ToSdkInt16 and widened to Point's doubles, so
                // positionx "12" and positiony "40" give Point(12, 40).
                var x = GetElementValue("positionx", "0").ToSdkInt16();
                var y = GetElementValue("positiony", "0").ToSdkInt16();
                return new Point(x, y);
            }
            set
            {
                // Both coordinates are written, one after the other, as text made by ToSdkString.
                SetElementValue("positionx", value.X.ToSdkString());
                SetElementValue("positiony", value.Y.ToSdkString());
            }
        }

        [ElementName("angsize")]
        public ushort AngularSize
        {
            get { return GetElementValue(() => AngularSize, "0").ToSdkUInt16(); }
            set { SetElementValue(() => AngularSize, value.ToSdkString()); }
        }

        [ElementName("gripsize")]
        public ushort GripSize
        {
            get { return GetElementValue(() => GripSize, "0").ToSdkUInt16(); }
            set { SetElementValue(() => GripSize, value.ToSdkString()); }
        }        
    }
}
