using System;
using System.IO;
using System.Linq;
using System.Text;
using Spark.Sdk.Cameras.ImageFilesSequence;
using Spark.Sdk.Cameras.Streams;
using Xunit;

namespace Spark.Tests.SdkCameras
{
    public class ImageFilesSequenceSdkTests
    {
        private static readonly DateTime T0 = new DateTime(2024, 5, 6, 10, 0, 0, DateTimeKind.Utc);

        private static string Recording(string root, string resolution, string name, string indexFile, byte[] content)
        {
            string folder = Path.Combine(root, resolution, name);
            System.IO.Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, indexFile), content);
            return Path.Combine(folder, indexFile);
        }

        private static string NewRoot()
        {
            string root = Path.Combine(Path.GetTempPath(), "spark-seq-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(root);
            return root;
        }

        [Fact]
        public void Csv_indexed_folder_is_listed_as_a_stream_with_its_recordings()
        {
            string root = NewRoot();
            string first = Recording(root, "HighRes", "a", "SparkIndexFile.csv", Encoding.ASCII.GetBytes("H264,1920,1080,25,2024/05/06 10:00:00.000000,2024/05/06 10:10:00.000000,0,0\n"));
            Recording(root, "HighRes", "b", "SparkIndexFile.csv", Encoding.ASCII.GetBytes("MJPG;640;480;12.5;2024/05/06 11:00:00.000000;2024/05/06 11:05:00.000000;0;0\n"));
            Recording(root, "HighRes", "c", "SparkIndexFile.csv", Encoding.ASCII.GetBytes("XVID,1,1,1,2024/05/06 12:00:00.000000,2024/05/06 12:05:00.000000,0,0\n"));
            var sdk = new ImageFilesSequenceSdk(root);

            var stream = sdk.GetArchive("4");

            Assert.Equal("4", stream.Id);
            Assert.Equal(2, stream.Recordings.Length);
            Assert.Equal(first, stream.Recordings[0].Id);
            Assert.Equal(VideoEncoder.H264, stream.Recordings[0].Video);
            Assert.Equal(1920, stream.Recordings[0].Resolution.Width);
            Assert.Equal(T0, stream.Recordings[0].StartTime);
            Assert.Equal(T0.AddMinutes(10), stream.Recordings[0].StopTime);
            Assert.Equal(12.5, stream.Recordings[1].Fps);
            Assert.Equal(VideoEncoder.Mjpeg, stream.Recordings[1].Video);
            Assert.Single(sdk.GetArchive("4", T0.AddMinutes(30), T0.AddMinutes(90)).Recordings);
            Assert.Single(sdk.GetArchiveLast("4", 1).Recordings);
            Assert.Empty(sdk.GetArchive("5").Recordings);
        }

        [Fact]
        public void Binary_indexed_folder_is_listed_as_a_stream_with_its_recordings()
        {
            string root = NewRoot();
            var index = new MemoryStream();
            using (var writer = new BinaryWriter(index))
            {
                writer.Write((ulong)T0.AddMinutes(5).Ticks);
                writer.Write(0u);
                writer.Write(Encoding.ASCII.GetBytes("MJPG").Select(b => (byte)~b).ToArray());
                writer.Write(800u);
                writer.Write(600u);
                writer.Write(10.0);
                writer.Write((ulong)T0.Ticks);
            }
            Recording(root, "LowRes", "a", "SparkIndexFile.spkidx", index.ToArray());
            var sdk = new BinaryImageFilesSequenceSdk(root);

            var stream = sdk.GetArchive().Single(s => s.Id == "5");

            var recording = stream.Recordings.Single();
            Assert.Equal(VideoEncoder.Mjpeg, recording.Video);
            Assert.Equal(800, recording.Resolution.Width);
            Assert.Equal(600, recording.Resolution.Height);
            Assert.Equal(10.0, recording.Fps);
            Assert.Equal(T0, recording.StartTime);
            Assert.Equal(T0.AddMinutes(5), recording.StopTime);
        }
    }
}
