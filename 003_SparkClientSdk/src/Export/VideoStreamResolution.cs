/*
 * Holds a video width and height as child elements of an XML element and converts them to and from
 * text of the form 1920x1080.
 */
using System;

namespace Spark.Client.Sdk.Export
{
    using Attributes;
    using Extensions;

    class VideoStreamResolution : ComplexElement, IVideoStreamResolution
    {
        public VideoStreamResolution() : base() { }

        #region Element properties

        [ElementName("height")]
        public uint Height
        {
            get { return GetElementValue(() => Height, "0").ToSdkUInt32(); }
            set { SetElementValue(() => Height, value.ToSdkString()); }
        }

        [ElementName("width")]
        public uint Width
        {
            get { return GetElementValue(() => Width, "0").ToSdkUInt32(); }
            set { SetElementValue(() => Width, value.ToSdkString()); }
        }

        #endregion // Element properties

        /// <summary>
        /// Both numbers are parsed before either property is set, so on failure nothing changes and
        /// false is returned. Null input, a missing x, and non-numeric or negative parts all end
        /// that way. Text after a second x is ignored, so 640x480x2 sets 640 and 480.
        /// </summary>
        public bool FromString(string resolution)
        {
            try
            {
                var wh = resolution.Split('x');

                var width = uint.Parse(wh[0]);
                var height = uint.Parse(wh[1]);

                Width = width;
                Height = height;

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public override string ToString()
        {
            return string.Format("{0}x{1}", Width, Height);
        }
    }
}
