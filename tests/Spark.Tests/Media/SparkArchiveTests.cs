using System;
using System.Collections.Generic;
using System.IO;
using Spark.Archive;
using Xunit;

namespace Spark.Tests.Media
{
    public class SparkArchiveTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "spark-archive-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (System.IO.Directory.Exists(folder))
            {
                System.IO.Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Mount_reports_progress_then_mounted_and_unmount_clears_it()
        {
            var percentages = new List<ushort>();
            int mounted = 0;
            using (var archive = new SparkArchive(folder))
            {
                archive.OnArchiveMountPercentage += (s, e) => percentages.Add(e.Percentage);
                archive.OnArchiveMountedAndEnabled += (s, e) => mounted++;
                Assert.False(archive.IsArchiveMounted);

                archive.MountArchive(0, 32 * 1024 * 1024, 0, 1024, false);

                Assert.True(archive.IsArchiveMounted);
                Assert.False(archive.IsArchiveMounting);
                Assert.Equal(1, mounted);
                Assert.Equal(100, percentages[percentages.Count - 1]);

                archive.UnmountArchive();
                Assert.False(archive.IsArchiveMounted);
            }
        }

        [Fact]
        public void A_disposed_archive_no_longer_hears_mount_events()
        {
            int mounted = 0;
            var first = new SparkArchive(folder);
            first.OnArchiveMountedAndEnabled += (s, e) => mounted++;
            first.Dispose();

            using (var second = new SparkArchive(folder))
            {
                second.MountArchive(0, 32 * 1024 * 1024, 0, 1024, false);
                Assert.True(second.IsArchiveMounted);
            }

            Assert.Equal(0, mounted);
        }

        [Fact]
        public void Mount_fails_when_the_disk_cannot_leave_the_free_bytes_asked()
        {
            using (var archive = new SparkArchive(folder))
            {
                Assert.Throws<InvalidOperationException>(() => archive.MountArchive(ulong.MaxValue, 32 * 1024 * 1024, 0, 1024, false));
                Assert.False(archive.IsArchiveMounted);
            }
        }

        [Fact]
        public void Path_is_stored_full_and_without_trailing_backslashes()
        {
            using (var archive = new SparkArchive(folder + "\\"))
            {
                Assert.Equal(Path.GetFullPath(folder), archive.ArchivePath);
            }
        }
    }
}
