using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Spark.Cameras.Export;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.Interop.MediaData;
using Spark.Interop.MediaData.Services;
using Spark.Media;
using Spark.Tests.UserControls;
using Xunit;

namespace Spark.Tests.Cameras
{
    public class ExportProcessTests
    {
        [Fact]
        public void Export_to_a_network_share_is_created_scheduled()
        {
            var process = new ExportProcess(new ExportProcessParameters { Name = "Case1", DestinationFolder = @"\\nas\exports" });

            Assert.Equal(ExportStatus.Scheduled, process.Status);
        }

        /// <summary>
        /// One export task of an MP4 export (the task class is the library's own), started against a recorded stream that has
        /// footage in the range; each attempt gets a new export player, whose events the test raises as a player would.
        /// </summary>
        private class ExportTaskRun
        {
            private static readonly Type TaskType = typeof(ExportProcess).Assembly.GetType("Spark.Cameras.Export.ExportTask");
            private readonly Dictionary<string, Delegate> handlers = new Dictionary<string, Delegate>();
            private readonly object task = Activator.CreateInstance(TaskType);
            private int players;

            public ExportTaskRun(ushort retryAttemptsOnFailure, FormatsType format = FormatsType.MP4, string filename = "/tmp/export/out.mp4")
            {
                Func<string, Func<object[], object>> keep = name => a => { handlers[name] = (Delegate)a[0]; return null; };
                var player = Fakes.Fake<IExportPlayer>(new Dictionary<string, Func<object[], object>>
                {
                    { "add_OnStart", keep("OnStart") }, { "add_OnStop", keep("OnStop") }, { "add_OnStatusChanged", keep("OnStatusChanged") },
                    { "add_OnDownloadStatisticsUpdated", keep("OnDownloadStatisticsUpdated") },
                    // the last handler the task attaches to each attempt's player
                    { "add_OnDownloadError", a => { Interlocked.Increment(ref players); return null; } },
                });
                var stream = Fakes.Fake<IRecordedStream>(new Dictionary<string, Func<object[], object>>
                {
                    { "GetRecordingTimestamps", a => Task.FromResult(RecordingTimeStampsResult.FromAnswer(TimeSpan.Zero, (DateTime)a[0], (DateTime)a[1], new[] { Tuple.Create((DateTime)a[0], (DateTime)a[1]) })) },
                    { "CreateExportPlayer", a => player },
                });
                Parameters = new ExportTaskParameters
                {
                    TaskId = "task", Device = Fakes.Fake<IDevice>(new Dictionary<string, Func<object[], object>>()), RecordedStream = stream,
                    RetryAttemptsOnFailure = retryAttemptsOnFailure, RetryInterval = TimeSpan.FromSeconds(10), StartTime = At(0), StopTime = At(10),
                    DownloadParameters = new DownloadParametersFactory(new FormatParametersFactory(), new VideoEncoderParametersFactory()).Create(format, VideoCodecIds.COPY, filename),
                };
                TaskType.GetMethod("Initialize").Invoke(task, new object[] { new ExportProcess(new ExportProcessParameters { Name = "Case1" }), Parameters });
            }

            public ExportTaskParameters Parameters { get; private set; }

            public ExportStatus Status { get { return (ExportStatus)TaskType.GetProperty("Status").GetValue(task); } }

            public ExportStatistics Statistics { get { return (ExportStatistics)TaskType.GetProperty("Statistics").GetValue(task); } }

            public static DateTime At(int minute) { return new DateTime(2026, 12, 18, 10, minute, 0, DateTimeKind.Utc); }

            /// <summary>Start, or Retry once the task is Retrying; returns once the attempt's player has started.</summary>
            public void Run(string method)
            {
                var created = players;
                TaskType.GetMethod(method).Invoke(task, null);
                Assert.True(SpinWait.SpinUntil(() => players == created + 1, 5000));
                handlers["OnStart"].DynamicInvoke(null, EventArgs.Empty);
            }

            /// <summary>The attempt's own figures: its percentage, the minutes it wrote and the minute of its last frame.</summary>
            public void Progress(double percentage, int minutes, int lastFrameMinute)
            {
                handlers["OnDownloadStatisticsUpdated"].DynamicInvoke(null, new DownloadStatisticsArgs(0, 0, 0, percentage, TimeSpan.FromMinutes(minutes), null, 0, At(lastFrameMinute)));
            }

            /// <summary>The player turns Faulted and stops; returns the status the task settles in.</summary>
            public ExportStatus Fail()
            {
                handlers["OnStatusChanged"].DynamicInvoke(null, new StatusArgs(MediaSourceStatus.Playing, MediaSourceStatus.Faulted));
                handlers["OnStop"].DynamicInvoke(null, EventArgs.Empty);
                Assert.True(SpinWait.SpinUntil(() => Status == ExportStatus.Retrying || Status == ExportStatus.Failed, 5000));
                return Status;
            }
        }

        [Fact]
        public void Export_task_fails_once_its_retries_are_used_up_by_a_fault_that_keeps_coming_back()
        {
            var run = new ExportTaskRun(retryAttemptsOnFailure: 1);
            run.Run("Start");
            Assert.Equal(ExportStatus.Retrying, run.Fail());

            run.Run("Retry");

            Assert.Equal(ExportStatus.Failed, run.Fail());
            Assert.Equal(1, run.Statistics.RetryAttempt);
        }

        [Fact]
        public void Export_task_resumed_after_a_retry_reports_the_progress_saved_before_it_plus_its_own()
        {
            var run = new ExportTaskRun(retryAttemptsOnFailure: 1);
            run.Run("Start");
            run.Progress(40, 4, 4);
            Assert.Equal(ExportStatus.Retrying, run.Fail());

            run.Run("Retry");
            run.Progress(50, 3, 7);

            // the new attempt exports the six minutes left from 10:04; half of them is 70 % of the whole
            Assert.Equal(70.0, run.Statistics.Percentage, 6);
            Assert.Equal(TimeSpan.FromMinutes(7), run.Statistics.StreamDuration);
        }

        [Fact]
        public void Export_task_in_the_native_format_resumes_on_retry_and_keeps_what_the_camera_folder_holds()
        {
            // the native format's tasks of one camera all write into the camera's folder; an earlier task's output lies there
            var cameraFolder = System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "spark-export-" + Guid.NewGuid().ToString("N"))).FullName;
            var earlierTask = System.IO.Path.Combine(cameraFolder, "earlier-range.dat");
            System.IO.File.WriteAllText(earlierTask, "footage");
            var run = new ExportTaskRun(1, FormatsType.Spark, cameraFolder);
            run.Run("Start");
            run.Progress(40, 4, 4);
            Assert.Equal(ExportStatus.Retrying, run.Fail());

            run.Run("Retry");

            Assert.True(System.IO.File.Exists(earlierTask));
            Assert.Equal(ExportTaskRun.At(4), run.Parameters.StartTime);
            System.IO.Directory.Delete(cameraFolder, true);
        }
    }
}
