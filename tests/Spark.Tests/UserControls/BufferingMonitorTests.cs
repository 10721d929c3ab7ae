using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Spark.DAL;
using Spark.DAL.Properties;
using Spark.UserControls.Messaging;
using Spark.UserControls.Services;
using Spark.Utils.Settings;
using Topics.Radical.Messaging;
using Xunit;

namespace Spark.Tests.UserControls
{
    public class BufferingMonitorTests : IDisposable
    {
        private readonly string root;
        private readonly string bufferingPath;
        private readonly IAppConfiguration configuration;

        public BufferingMonitorTests()
        {
            root = System.IO.Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "spark-buffering-" + Guid.NewGuid().ToString("N"))).FullName;
            bufferingPath = Path.Combine(root, "Buffering");
            configuration = Fakes.Fake<IAppConfiguration>(new Dictionary<string, Func<object[], object>> { { "get_BufferingDownloadPath", a => bufferingPath } });

            // the monitor reads Settings.Default, whose default file path comes through WPF's Application: a file of its own (never saved)
            Settings.Default.Context[XmlSettingsProvider.XML_FILENAME_KEY] = Path.Combine(root, "Spark.DAL.config");
        }

        public void Dispose()
        {
            System.IO.Directory.Delete(root, true);
        }

        private void Buffer()
        {
            System.IO.Directory.CreateDirectory(bufferingPath);
            File.WriteAllText(Path.Combine(bufferingPath, "segment.dat"), "footage");
        }

        [Fact]
        public void A_buffering_folder_created_after_the_start_is_seen_with_its_content()
        {
            using (var monitor = new BufferingMonitor(new MessageBroker(null), null, configuration))
            {
                Assert.True(monitor.IsBufferingCacheEmpty);

                Buffer();

                Assert.False(monitor.IsBufferingCacheEmpty);
            }
        }

        [Fact]
        public void A_cleaning_aborted_before_its_task_runs_ends_as_aborted()
        {
            Buffer();
            var broker = new MessageBroker(null);
            var ended = new List<BufferingCacheCleanEnded>();
            var endedEvent = new ManualResetEventSlim();
            broker.Subscribe<BufferingCacheCleanEnded>(this, (s, m) => { ended.Add(m); endedEvent.Set(); });

            using (var monitor = new BufferingMonitor(broker, null, configuration))
            {
                // started and aborted in a task of an exclusive scheduler: the cleaning task, queued on
                // the same scheduler, can only run once the abort is done
                Task.Factory.StartNew(() =>
                {
                    monitor.StartCleaningBufferingCache();
                    monitor.AbortCleaningBufferingCache();
                }, CancellationToken.None, TaskCreationOptions.None, new ConcurrentExclusiveSchedulerPair().ExclusiveScheduler).Wait();

                Assert.True(endedEvent.Wait(30000));
                Assert.True(Assert.Single(ended).Aborted);
                Assert.False(monitor.IsCleaningBufferingCache);
            }
        }
    }
}
