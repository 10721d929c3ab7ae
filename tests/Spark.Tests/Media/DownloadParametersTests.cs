using System;
using Spark.Interop.MediaData;
using Spark.Interop.MediaData.Services;
using Xunit;

namespace Spark.Tests.Media
{
    public class DownloadParametersTests
    {
        private static DownloadParametersFactory Factory()
        {
            return new DownloadParametersFactory(new FormatParametersFactory(), new VideoEncoderParametersFactory());
        }

        [Theory]
        [InlineData(FormatsType.SparkArchive, VideoCodecIds.H264)]
        [InlineData(FormatsType.SparkSingleImageFile, VideoCodecIds.MJPG)]
        [InlineData(FormatsType.SparkImageFilesSequence, VideoCodecIds.MJPG)]
        [InlineData(FormatsType.SparkBinaryImageFilesSequence, VideoCodecIds.MJPG)]
        [InlineData(FormatsType.Mp4, VideoCodecIds.MPEG4)]
        [InlineData(FormatsType.Matroska, VideoCodecIds.COPY)]
        [InlineData(FormatsType.Mov, VideoCodecIds.H264)]
        public void Xml_round_trip_keeps_each_format_and_encoder(FormatsType format, VideoCodecIds codec)
        {
            DownloadParameters parameters = Factory().Create(Guid.NewGuid(), format, codec, "/tmp/export/out");
            parameters.FormatParameters.MinFreeBytesToLeaveOnDisk = 1UL << 33;
            parameters.FormatParameters.FormatQueueSize = 500;
            parameters.VideoEncoderParameters.OutputWidth = 320;
            parameters.VideoEncoderParameters.OutputHeight = 240;

            DownloadParameters back = DownloadParameters.Deserialize(parameters.Serialize());

            Assert.IsType(parameters.FormatParameters.GetType(), back.FormatParameters);
            Assert.IsType(parameters.VideoEncoderParameters.GetType(), back.VideoEncoderParameters);
            Assert.Equal(format, back.FormatParameters.FormatType);
            Assert.Equal(parameters.DownloadId, back.DownloadId);
            Assert.Equal(parameters.VideoEncoderParameters, back.VideoEncoderParameters);
            Assert.Equal(parameters.FormatParameters, back.FormatParameters);
            Assert.Equal(parameters.NumberOfFramesToProbeFps, back.NumberOfFramesToProbeFps);
        }

        // the formats the export options and the batch export offer, and what InternalExportProcess builds for each
        [Theory]
        [InlineData(VideoExportFormatsType.SparkFormat, FormatsType.Spark)]
        [InlineData(VideoExportFormatsType.StillFrames, FormatsType.SparkSingleImageFiles)]
        [InlineData(VideoExportFormatsType.StandardFormat, FormatsType.MP4)]
        [InlineData(VideoExportFormatsType.MOV, FormatsType.QuicktimeMov)]
        public void Offered_format_converts_to_the_built_one_and_gets_its_download_parameters(VideoExportFormatsType offered, FormatsType built)
        {
            var format = offered.ConvertToFormatType();

            Assert.Equal(built, format);
            Assert.Equal(built, Factory().Create(format, VideoCodecIds.H264).FormatParameters.FormatType);
        }

        [Fact]
        public void Xml_round_trip_keeps_format_specific_settings()
        {
            DownloadParameters parameters = Factory().Create(FormatsType.SparkArchive, VideoCodecIds.H264, "/tmp/archive");
            var archive = (SparkArchiveFormatParameters)parameters.FormatParameters;
            archive.PathDepth = 3;
            archive.DataFileSize = 64 * 1024 * 1024;
            archive.PreallocateSpace = true;

            var back = (SparkArchiveFormatParameters)DownloadParameters.Deserialize(parameters.Serialize()).FormatParameters;

            Assert.Equal(3u, back.PathDepth);
            Assert.Equal(64u * 1024 * 1024, back.DataFileSize);
            Assert.True(back.PreallocateSpace);
        }

        [Fact]
        public void Formats_differing_only_in_a_specific_setting_are_not_equal()
        {
            var a = new SparkImageFilesSequenceFormatParameters { Filename = "x" };
            var b = new SparkImageFilesSequenceFormatParameters { Filename = "x" };
            Assert.Equal(a, b);

            b.SingleImageFilenamePattern = "%08u.jpg";

            Assert.NotEqual(a, b);
        }
    }
}
