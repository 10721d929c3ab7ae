using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Spark.Utils.Extensions;
using Xunit;

namespace Spark.Tests.Utils
{
    public class DirectoryInfoExtensionsTests : IDisposable
    {
        private readonly DirectoryInfo root;

        public DirectoryInfoExtensionsTests()
        {
            root = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spark-dirext-" + Guid.NewGuid().ToString("N")));
        }

        public void Dispose()
        {
            if (System.IO.Directory.Exists(root.FullName))
            {
                System.IO.Directory.Delete(root.FullName, true);
            }
        }

        private string Make(string relativePath)
        {
            var path = Path.Combine(root.FullName, relativePath);
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, relativePath);
            return path;
        }

        /// <summary>
        /// A directory symbolic link (ln -s) under Mono, a junction (mklink /J) on Windows.
        /// </summary>
        private void Link(string relativeLink, string relativeTarget)
        {
            var link = Path.Combine(root.FullName, relativeLink);
            var target = Path.Combine(root.FullName, relativeTarget);
            System.IO.Directory.CreateDirectory(Path.GetDirectoryName(link));
            var startInfo = Environment.OSVersion.Platform == PlatformID.Unix
                ? new ProcessStartInfo("ln", string.Format("-s \"{0}\" \"{1}\"", target, link))
                : new ProcessStartInfo("cmd", string.Format("/c mklink /J \"{0}\" \"{1}\"", link, target));
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            using (var process = Process.Start(startInfo))
            {
                process.WaitForExit();
                Assert.Equal(0, process.ExitCode);
            }
        }

        private string[] Remaining()
        {
            return System.IO.Directory.EnumerateFileSystemEntries(root.FullName, "*", SearchOption.AllDirectories)
                .Select(p => p.Substring(root.FullName.Length + 1).Replace('\\', '/'))
                .OrderBy(p => p, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void DeleteFiles_honours_pattern_recursion_and_age_cutoff()
        {
            Make("old.tmp");
            Make("old.log");
            Make("sub/old.tmp");
            Thread.Sleep(1100);
            var cutoff = DateTime.UtcNow;
            Thread.Sleep(1100);
            Make("new.tmp");
            Make("sub/new.tmp");

            var flat = root.DeleteFiles("*.tmp", false, cutoff, CancellationToken.None);
            Assert.True(flat.IsCompleted);
            Assert.Equal(new[] { "new.tmp", "old.log", "sub", "sub/new.tmp", "sub/old.tmp" }, Remaining());

            var deep = root.DeleteFiles("*.tmp", true, cutoff, CancellationToken.None);
            Assert.True(deep.IsCompleted);
            Assert.Equal(new[] { "new.tmp", "old.log", "sub", "sub/new.tmp" }, Remaining());
        }

        [Fact]
        public void DeleteContent_empties_the_tree_and_keeps_the_root()
        {
            Make("a.txt");
            Make("x/y/b.txt");
            Make("x/c.txt");

            var result = root.DeleteContent(CancellationToken.None);

            Assert.True(result.IsCompleted);
            Assert.True(root.Exists);
            Assert.Empty(Remaining());
        }

        [Fact]
        public void Deleting_a_tree_removes_a_link_in_it_but_not_the_folder_it_points_to()
        {
            Make("outside/keep.txt");
            Make("tree/sub/a.txt");
            Link("tree/sub/link", "outside");
            var tree = new DirectoryInfo(Path.Combine(root.FullName, "tree"));

            Assert.True(tree.DeleteContent(CancellationToken.None).IsCompleted);
            Assert.Equal(new[] { "outside", "outside/keep.txt", "tree" }, Remaining());

            Link("tree/link", "outside");
            Assert.True(DirectoryInfoExtensions.RecursiveDelete(tree));
            Assert.Equal(new[] { "outside", "outside/keep.txt" }, Remaining());
        }

        [Fact]
        public void DeleteEmptySubDirectories_removes_only_empty_folders()
        {
            System.IO.Directory.CreateDirectory(Path.Combine(root.FullName, "empty/inner"));
            Make("full/keep.txt");
            System.IO.Directory.CreateDirectory(Path.Combine(root.FullName, "full/emptychild"));

            Assert.True(root.DeleteEmptySubDirectories("*", true, CancellationToken.None).IsCompleted);

            Assert.Equal(new[] { "full", "full/keep.txt" }, Remaining());
            Assert.False(root.IsEmpty());
        }

        [Fact]
        public void Cancelled_clean_stops_and_leaves_the_files()
        {
            Make("a.tmp");
            var cts = new CancellationTokenSource();
            cts.Cancel();

            Assert.ThrowsAny<OperationCanceledException>(() => root.DeleteFiles("*.tmp", true, cts.Token));
            Assert.Equal(new[] { "a.tmp" }, Remaining());
        }

        [Fact]
        public void GetFreeSpace_reports_the_volume()
        {
            var space = root.GetFreeSpace();

            Assert.True(space.TotalNumberOfBytes > 0);
            Assert.InRange(space.FreeBytesAvailable, 1UL, space.TotalNumberOfBytes);
            Assert.Throws<System.ComponentModel.Win32Exception>(() => new DirectoryInfo(Path.Combine(root.FullName, "missing")).GetFreeSpace());
        }
    }
}
