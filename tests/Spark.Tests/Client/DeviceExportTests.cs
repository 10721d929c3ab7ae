using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Castle.DynamicProxy;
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
        /// <summary>Answers an interface's members from a table (member name → value); the others return their default.</summary>
        private class Answers : IInterceptor
        {
            private readonly Dictionary<string, Func<object[], object>> answers;
            public Answers(Dictionary<string, Func<object[], object>> answers) { this.answers = answers; }
            public void Intercept(IInvocation invocation)
            {
                Func<object[], object> answer;
                if (this.answers.TryGetValue(invocation.Method.Name, out answer))
                    invocation.ReturnValue = answer(invocation.Arguments);
                else if (invocation.Method.ReturnType.IsValueType && invocation.Method.ReturnType != typeof(void))
                    invocation.ReturnValue = Activator.CreateInstance(invocation.Method.ReturnType);
            }
        }

        private static readonly ProxyGenerator proxies = new ProxyGenerator();

        private static T Fake<T>(Dictionary<string, Func<object[], object>> answers) where T : class
        {
            return proxies.CreateInterfaceProxyWithoutTarget<T>(new Answers(answers));
        }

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
            var node = Fake<INode>(new Dictionary<string, Func<object[], object>> { { "get_IsConnected", a => true }, { "get_Name", a => "Recorder" } });
            var recordedStream = Fake<IRecordedStream>(new Dictionary<string, Func<object[], object>>
            {
                { "get_Node", a => node },
                { "get_Enabled", a => true },
                { "get_IsExportPrivilegeAcquired", a => true },
                { "get_SourceVideoStreams", a => new[] { Fake<IVideoStream>(new Dictionary<string, Func<object[], object>>()) } },
                // the check of Initialize and the one of the stop time find nothing; the one of the start time finds the whole range, late
                { "GetRecordingTimestamps", a => Interlocked.Increment(ref calls) == 2 ? firstChangeAnswer.Task
                    : Task.FromResult(RecordingTimeStampsResult.FromAnswer(TimeSpan.Zero, (DateTime)a[0], (DateTime)a[1], new Tuple<DateTime, DateTime>[0])) },
            });
            var videoStream = Fake<IVideoStream>(new Dictionary<string, Func<object[], object>> { { "SelectBestRecordedStream", a => recordedStream } });
            var videoInput = Fake<IVideoInput>(new Dictionary<string, Func<object[], object>>
            {
                { "get_VideoStreams", a => new[] { videoStream } },
                { "get_AllAnalyticsStreams", a => new IAnalyticsStream[0] },
            });
            var deviceIp = Fake<IDeviceIp>(new Dictionary<string, Func<object[], object>> { { "get_IpAddress", a => "127.0.0.1" } });
            var device = Fake<IDevice>(new Dictionary<string, Func<object[], object>> { { "get_Name", a => "Entrance" }, { "get_Ip", a => deviceIp } });
            var clientSdk = Fake<IClientSdk>(new Dictionary<string, Func<object[], object>>());
            var factory = Fake<IClientSdkFactory>(new Dictionary<string, Func<object[], object>> { { "Create", a => clientSdk } });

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
