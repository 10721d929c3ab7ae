using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Spark.Cameras.Export;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.ComponentModel;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class VideoExportOptionsTests
    {
        private readonly List<ExportProcessParameters> enqueued = new List<ExportProcessParameters>();
        private readonly IDevice device;
        private readonly IRecordedStream recordedStream;
        private readonly VideoExportOptionsViewModel options;

        public VideoExportOptionsTests()
        {
            var broker = new MessageBroker(null);
            var dispatcher = new InlineDispatcher();
            var streamUid = Guid.NewGuid();
            this.device = Fakes.Fake<IDevice>(new Dictionary<string, Func<object[], object>> { { "get_Name", a => "Entrance" } });
            this.recordedStream = Fakes.Fake<IRecordedStream>(new Dictionary<string, Func<object[], object>>
            {
                { "get_Uid", a => streamUid },
                { "get_Name", a => "Entrance HD" },
                { "get_IsExportPrivilegeAcquired", a => true },
                { "GetRecordingTimestamps", a => Task.FromResult(RecordingTimeStampsResult.FromAnswer(TimeSpan.Zero, (DateTime)a[0], (DateTime)a[1],
                    new[] { Tuple.Create((DateTime)a[0], (DateTime)a[1]) })) },
            });
            var manager = Fakes.Fake<IExportProcessManager>(new Dictionary<string, Func<object[], object>>
            {
                { "EnqueueExportProcess", a => { this.enqueued.Add((ExportProcessParameters)a[0]); return null; } },
                { "get_ExportProcesses", a => new ExportProcess[0] },
            });
            var configuration = Fakes.Fake<IAppConfiguration>(new Dictionary<string, Func<object[], object>> { { "get_BlitterFontCacheFilePath", a => "fonts.cache" } });
            var resolver = new DelegateViewModelResolver(() => new VideoExportOptionsRecordedStreamViewModel(broker, dispatcher, null, null));

            var managerFactory = Fakes.Fake<IExportProcessManagerFactory>(new Dictionary<string, Func<object[], object>> { { "Create", a => manager } });

            this.options = new VideoExportOptionsViewModel(broker, dispatcher, null, null, managerFactory, configuration, resolver);
        }

        // Starting the export (StartExport) cannot run here: the method names the in-window message box's WPF
        // MessageBoxButton/MessageBoxImage, and Mono has no PresentationFramework to load them from.

        [Fact]
        public void Export_needs_a_non_empty_range_and_a_destination()
        {
            var start = new DateTime(2026, 12, 18, 10, 0, 0, DateTimeKind.Utc);
            options.Initialize(device, null, recordedStream, start, start.AddMinutes(5));

            Assert.Same(recordedStream, options.SelectedRecordedStream.RecordedStream);
            // the recordings of the range are asked to the stream in the background
            System.Threading.SpinWait.SpinUntil(() => options.SelectedRecordedStream.Status != VideoExportOptionsRecordedStreamStatus.Unknown, 5000);
            Assert.Equal(VideoExportOptionsRecordedStreamStatus.RecordingsAvailable, options.SelectedRecordedStream.Status);
            Assert.False(options.CanStartExport);

            options.DestinationFolder = Path.GetTempPath();
            Assert.True(options.CanStartExport);

            options.Initialize(device, null, recordedStream, start, start);
            Assert.False(options.CanStartExport);
            Assert.Empty(enqueued);
        }

        /// <summary>
        /// The details of an export opened after the export has warned and failed show both its warnings and its errors
        /// (the process takes its messages from its running task; here they are added as the task adds them).
        /// </summary>
        [Fact]
        public void Export_details_show_the_warnings_and_errors_the_process_already_holds()
        {
            var process = new ExportProcess(new ExportProcessParameters { Name = "Case1", DestinationFolder = Path.GetTempPath() });
            var addMessage = typeof(ExportProcess).GetMethod("AddMessage", BindingFlags.Instance | BindingFlags.NonPublic);
            addMessage.Invoke(process, new object[] { new ExportMessage(ExportMessageType.Warning, DateTime.UtcNow, "Frames missing") });
            addMessage.Invoke(process, new object[] { new ExportMessage(ExportMessageType.Error, DateTime.UtcNow, "Disk full") });
            var details = new VideoExportDetailsViewModel(new MessageBroker(null), new InlineDispatcher(), null, null);

            details.Initialize(process);

            Assert.Equal(new[] { "Frames missing" }, details.WarningMessages.Select(m => m.Message));
            Assert.True(details.IsWarningsInExport);
            Assert.Equal(new[] { "Disk full" }, details.ErrorMessages.Select(m => m.Message));
            Assert.True(details.IsErrorsInExport);
        }

        /// <summary>The details of a completed export let the user open the folder that holds its files.</summary>
        [Fact]
        public void Export_details_of_a_completed_export_let_the_user_open_its_folder()
        {
            var process = new ExportProcess(new ExportProcessParameters { Name = "Case1", DestinationFolder = Path.GetTempPath() });
            typeof(ExportProcess).GetProperty("Status").SetValue(process, ExportStatus.Completed);
            var details = new VideoExportDetailsViewModel(new MessageBroker(null), new InlineDispatcher(), null, null);

            details.Initialize(process);

            Assert.True(details.CanOpenDirectory);
        }
    }
}
