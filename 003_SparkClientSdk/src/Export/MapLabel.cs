/*
 * Map label element holding text with font, style, colour, rotation, position and size settings,
 * each kept as a child value of the label's XML element. Numbers, booleans and colours are stored
 * as text and converted with the Sdk extension methods when read or written. Position is the one
 * property split over two elements instead of being named by an attribute.
 */
using System;
using System.Linq.Expressions;
using System.Xml;
using System.Windows;
using System.Windows.Media;

using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Export
{
    [ElementName("label")]
    internal class MapLabel : ComplexElement, IMapLabel
    {
        #region Constructors

        public MapLabel()
        {
        }

        /// <summary>
        /// Wraps an existing XML element and the resource it belongs to.
        /// </summary>
        public MapLabel(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }

        #endregion

        #region Properties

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
        public Int16 RotationAngle
        {
            // Signed Int16, so negative angles can be kept. The default is 0.
            get { return GetElementValue(() => RotationAngle, "0").ToSdkInt16(); }
            set { SetElementValue(() => RotationAngle, value.ToSdkString()); }
        }

        [ElementName("fontfamily")]
        public string FontFamilyName
        {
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

        /// <summary>
        /// Stored under "pensize" even though it is exposed as a font size. The default text "0"
        /// gives a size of 0.
        /// </summary>
        [ElementName("pensize")]
        public UInt16 FontSize
        {
            get { return GetElementValue(() => FontSize, "0").ToSdkUInt16(); }
            set { SetElementValue(() => FontSize, value.ToSdkString()); }
        }

        [ElementName("pencolor")]
        public Color ForegroundColor
        {
            // Colour goes through the "pencolor" element, and the default text "Black" is
            // converted with ToSdkColor.
            get { return GetElementValue(() => ForegroundColor, "Black").ToSdkColor(); }
            set { SetElementValue(() => ForegroundColor, value.ToSdkString()); }
        }

        /// <summary>
        /// Uses literal element names because one Point maps to two values. The getter parses each
        /// value as Int16, so a stored coordinate must fit -32768..32767, and puts the results into
        /// the double X and Y of the WPF Point. The setter writes X and Y through ToSdkString.
        /// </summary>
        public Point Position
        {
            get
            {
                return new Point
                {
                    X = GetElementValue("positionx", "0").ToSdkInt16(),
                    Y = GetElementValue("positiony", "0").ToSdkInt16()
                };
            }
            set
            {
                SetElementValue("positionx", value.X.ToSdkString());
                SetElementValue("positiony", value.Y.ToSdkString());
            }
        }

        /// <summary>
        /// AngularSize and GripSize both use the UInt16 range and default to 0.
        /// </summary>
        [ElementName("angsize")]
        public UInt16 AngularSize
        {
            get { return GetElementValue(() => AngularSize, "0").ToSdkUInt16(); }
            set { SetElementValue(() => AngularSize, value.ToSdkString()); }
        }

        [ElementName("gripsize")]
        public UInt16 GripSize
        {
            get { return GetElementValue(() => GripSize, "0").ToSdkUInt16(); }
            set { SetElementValue(() => GripSize, value.ToSdkString()); }
        }
        #endregion
    }
}
