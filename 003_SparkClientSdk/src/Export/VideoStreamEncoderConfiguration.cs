/*
 * Exposes a video encoder's bitrate, constant-bitrate switch and quality as typed properties. Each
 * is stored as text in a child element of the backing XML element through the SDK string
 * conversions.
 */
using System;

namespace Spark.Client.Sdk.Export
{
    using Attributes;
    using Extensions;

    class VideoStreamEncoderConfiguration : ComplexElement, IVideoStreamEncoderConfiguration
    {
        public VideoStreamEncoderConfiguration() : base() { }

        #region Element properties

        [ElementName("bitrate")]
        public Int32 Bitrate
        {
            // An absent element reads as 0 for Bitrate and Quality and as false for
            // ConstantBitrate. A default therefore cannot be told apart from an explicit zero or
            // false.
            get { return GetElementValue(() => Bitrate, "0").ToSdkInt32(); }
            set { SetElementValue(() => Bitrate, value.ToSdkString()); }
        }

        [ElementName("constant_bitrate")]
        public bool ConstantBitrate
        {
            get { return GetElementValue(() => ConstantBitrate, "false").ToSdkBool(); }
            set { SetElementValue(() => ConstantBitrate, value.ToSdkString()); }
        }

        [ElementName("quality")]
        public Int32 Quality
        {
            get { return GetElementValue(() => Quality, "0").ToSdkInt32(); }
            set { SetElementValue(() => Quality, value.ToSdkString()); }
        }

        #endregion // Element properties

    }
}
