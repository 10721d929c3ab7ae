using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Spark.Client.Presentation.ComponentModel;
using Spark.Client.Sdk;
using Spark.DAL.Properties;
using Spark.Tests.UserControls;
using Spark.Utils.Settings;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.Client
{
    public class DeviceExportTests
    {
        /// <summary>
        /// A device of the batch export checks its recordings again whenever the range changes. When the start and then the stop
        /// time change quickly, the first check may answer after the second: the device stays busy until both have answered and
        /// ends with the status of the latest range.
        /// </summary>
        [Fact]
        public void OverlappingRecordingsChecksEndWithTheLatestRangeAndStayBusyUntilBothAnswer()
        {
            var calls = 0;
            var firstChangeAnswer = new TaskCompletionSource<RecordingTimeStampsResult>();
            var node = Fakes.Fake<INode>(new Dictionary<string, Func<object[], object>> { { "get_IsConnected", a => true }, { "get_Name", a => "Recorder" } });
            var recordedStream = Fakes.Fake<IRecordedStream>(new Dictionary<string, Func<object[], object>>
            {
                { "get_Node", a => node },
                { "get_Enabled", a => true },
                { "get_IsExportPrivilegeAcquired", a => true },
                { "get_SourceVideoStreams", a => new[] { Fakes.Fake<IVideoStream>(new Dictionary<string, Func<object[], object>>()) } },
                // the check of Initialize and the one of the stop time find nothing; the one of the start time finds the whole range, late
                { "GetRecordingTimestamps", a => Interlocked.Increment(ref calls) == 2 ? firstChangeAnswer.Task
                    : Task.FromResult(RecordingTimeStampsResult.FromAnswer(TimeSpan.Zero, (DateTime)a[0], (DateTime)a[1], new Tuple<DateTime, DateTime>[0])) },
            });
            var videoStream = Fakes.Fake<IVideoStream>(new Dictionary<string, Func<object[], object>> { { "SelectBestRecordedStream", a => recordedStream } });
            var videoInput = Fakes.Fake<IVideoInput>(new Dictionary<string, Func<object[], object>>
            {
                { "get_VideoStreams", a => new[] { videoStream } },
                { "get_AllAnalyticsStreams", a => new IAnalyticsStream[0] },
            });
            var deviceIp = Fakes.Fake<IDeviceIp>(new Dictionary<string, Func<object[], object>> { { "get_IpAddress", a => "127.0.0.1" } });
            var device = Fakes.Fake<IDevice>(new Dictionary<string, Func<object[], object>> { { "get_Name", a => "Entrance" }, { "get_Ip", a => deviceIp } });
            var clientSdk = Fakes.Fake<IClientSdk>(new Dictionary<string, Func<object[], object>>());
            var factory = Fakes.Fake<IClientSdkFactory>(new Dictionary<string, Func<object[], object>> { { "Create", a => clientSdk } });

            // the view model reads Settings.Default, whose default file path comes through WPF's Application: a file of its own (never saved)
            Settings.Default.Context[XmlSettingsProvider.XML_FILENAME_KEY] = Path.Combine(Path.GetTempPath(), "spark-device-export-" + Guid.NewGuid().ToString("N"), "Spark.DAL.config");
            var vm = new DeviceExportViewModel(new MessageBroker(null), new InlineDispatcher(), null, factory, null);
            var start = new DateTime(2026, 12, 18, 10, 0, 0, DateTimeKind.Utc);
            vm.Initialize(device, videoInput, TimeZoneInfo.Utc, start, start.AddMinutes(30), null, null);
            Assert.True(SpinWait.SpinUntil(() => calls == 1 && !vm.IamBusy, 5000));

            vm.ExportStartTime = start.AddMinutes(-30);
            Assert.True(SpinWait.SpinUntil(() => calls == 2, 5000));
            vm.ExportStopTime = start.AddMinutes(60);

            // the start time's check has not answered yet
            Assert.False(SpinWait.SpinUntil(() => !vm.IamBusy, 500));

            firstChangeAnswer.SetResult(RecordingTimeStampsResult.FromAnswer(TimeSpan.Zero, start.AddMinutes(-30), start.AddMinutes(30),
                new[] { Tuple.Create(start.AddMinutes(-30), start.AddMinutes(30)) }));
            Assert.True(SpinWait.SpinUntil(() => calls == 3 && !vm.IamBusy, 5000));
            Assert.Equal(DeviceExportStatus.NoRecordingsAvailable, vm.Status);
        }
    }
}
