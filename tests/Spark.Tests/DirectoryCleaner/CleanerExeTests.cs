using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Spark.Directory.Cleaner;
using Spark.Directory.Cleaner.Services;
using Spark.Utils.Extensions;
using Xunit;

namespace Spark.Tests.DirectoryCleaner
{
    /// <summary>
    /// Spark.Directory.Cleaner.exe started as a process (under Mono here) on temporary trees.
    /// </summary>
    public class CleanerExeTests : IDisposable
    {
        private static readonly string CleanerExe = typeof(DirectoryCleanerService).Assembly.Location;
        private readonly string root;

        public CleanerExeTests()
        {
            root = Path.Combine(Path.GetTempPath(), "spark-cleaner-" + Guid.NewGuid().ToString("N"));
            System.IO.Directory.CreateDirectory(root);
        }

        public void Dispose()
        {
            if (System.IO.Directory.Exists(root))
            {
                System.IO.Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// The exit code as the process reports it: POSIX keeps only its low 8 bits.
        /// </summary>
        private static int Expected(DirectoryCleanerExitCode code)
        {
            return Environment.OSVersion.Platform == PlatformID.Unix ? (int)code & 0xFF : (int)code;
        }

        private static int Run(string arguments, out string output)
        {
            var startInfo = new ProcessStartInfo(CleanerExe, arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                CreateNoWindow = true,
                WorkingDirectory = Path.GetDirectoryName(CleanerExe)
            };
            using (var process = Process.Start(startInfo))
            {
                output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000), "cleaner did not exit");
                return process.ExitCode;
            }
        }

        private static int Run(string arguments)
        {
            string output;
            return Run(arguments, out output);
        }

        private void Make(params string[] relativePaths)
        {
            foreach (var relativePath in relativePaths)
            {
                var path = Path.Combine(root, relativePath);
                if (relativePath.EndsWith("/"))
                {
                    System.IO.Directory.CreateDirectory(path);
                    continue;
                }
                System.IO.Directory.CreateDirectory(Path.GetDirectoryName(path));
                File.WriteAllText(path, relativePath);
            }
        }

        private string[] Remaining()
        {
            return System.IO.Directory.EnumerateFileSystemEntries(root, "*", SearchOption.AllDirectories)
                .Select(p => p.Substring(root.Length + 1).Replace('\\', '/'))
                .OrderBy(p => p, StringComparer.Ordinal).ToArray();
        }

        [Fact]
        public void DeleteFiles_with_pattern_and_age_cutoff()
        {
            Make("old.tmp", "old.txt", "sub/old.tmp");
            Thread.Sleep(1100);
            var cutoff = DateTime.UtcNow.ToISO8601InvariantString();
            Thread.Sleep(1100);
            Make("new.tmp", "sub/new.tmp");

            Assert.Equal(0, Run(string.Format("/d:{0} /a:DeleteFiles /p:*.tmp /r+ /o:{1}", root, cutoff)));

            Assert.Equal(new[] { "new.tmp", "old.txt", "sub", "sub/new.tmp" }, Remaining());
        }

        [Fact]
        public void DeleteEmptySubDirectories_keeps_folders_with_files()
        {
            Make("empty/inner/", "full/keep.txt", "full/emptychild/", "top.txt");

            Assert.Equal(0, Run(string.Format("/d:{0} /a:DeleteEmptySubDirectories /r+", root)));

            Assert.Equal(new[] { "full", "full/keep.txt", "top.txt" }, Remaining());
        }

        [Fact]
        public void DeleteDirectoryContent_empties_the_directory()
        {
            Make("a.txt", "x/y/b.txt", "x/c.txt", "z/");

            Assert.Equal(0, Run(string.Format("-d {0} -a DeleteDirectoryContent", root)));

            Assert.True(System.IO.Directory.Exists(root));
            Assert.Empty(Remaining());
        }

        [Fact]
        public void DeleteSubDirectoriesContent_keeps_top_level_files()
        {
            Make("top.txt", "x/y/b.txt", "x/c.txt", "z/");

            Assert.Equal(0, Run(string.Format("/directory:{0} /action:DeleteSubDirectoriesContent /r+", root)));

            Assert.Equal(new[] { "top.txt" }, Remaining());
        }

        [Fact]
        public void DeleteDirectory_removes_the_tree()
        {
            Make("a.txt", "x/b.txt");

            Assert.Equal(0, Run(string.Format("/d:{0} /a:DeleteDirectory /r+", root)));

            Assert.False(System.IO.Directory.Exists(root));
        }

        [Fact]
        public void Argument_errors_give_their_exit_codes()
        {
            Make("a.tmp");
            string usage;

            Assert.Equal(Expected(DirectoryCleanerExitCode.HelpShown), Run("/h", out usage));
            Assert.Contains("/directory, /d", usage);
            Assert.Equal(Expected(DirectoryCleanerExitCode.ParameterDirectoryIsMissing), Run("/a:DeleteFiles"));
            Assert.Equal(Expected(DirectoryCleanerExitCode.ParameterDirectoryDoesNotExist), Run(string.Format("/d:{0} /a:DeleteFiles", Path.Combine(root, "missing"))));
            Assert.Equal(Expected(DirectoryCleanerExitCode.ParameterActionIsMissing), Run(string.Format("/d:{0} /a:Shred", root)));
            Assert.Equal(Expected(DirectoryCleanerExitCode.ParameterOlderThanTimeSpanStringParseError), Run(string.Format("/d:{0} /a:DeleteFiles /o:2024-01-01T00:00:00Z", root)));
            Assert.Equal(new[] { "a.tmp" }, Remaining());
        }

        [Fact]
        public void DirectoryCleanerService_cleans_through_the_child_process()
        {
            Make("a.tmp", "b.txt", "sub/c.tmp");
            var service = new DirectoryCleanerService();
            var stopped = new ManualResetEventSlim();
            CleanOperation stoppedOperation = null;
            service.OnCleanOperationStopped += (s, e) => { stoppedOperation = e.CleanOperation; stopped.Set(); };

            var operation = service.DeleteFiles(root, "*.tmp", true);

            Assert.True(stopped.Wait(60000), "clean operation did not stop");
            Assert.Same(operation, stoppedOperation);
            Assert.Equal(CleanOperationStatus.Completed, operation.Status);
            Assert.Contains("/a:DeleteFiles", operation.CommandLine);
            Assert.Equal(new[] { "b.txt", "sub" }, Remaining());
        }
    }
}
