using System.Threading;
using Spark.Utils.ProcessPerformanceMonitor;
using Xunit;

namespace Spark.Tests.Utils
{
    public class ProcessPerformanceMonitorTests
    {
        [Fact]
        public void Start_samples_the_available_categories_and_Stop_ends_the_run()
        {
            // Here dxgi/gdi32 are absent: the GPU category is left out and the others still run.
            using (var monitor = new ProcessPerformanceMonitor(ProcessPerformanceMonitor.MIN_UPDATE_INTERVAL_IN_MILLISECONDS))
            {
                var started = new ManualResetEvent(false);
                var updatedTwice = new ManualResetEvent(false);
                var stopped = new ManualResetEvent(false);
                int updates = 0;
                monitor.OnStart += (s, e) => started.Set();
                monitor.OnStatisticsUpdated += (s, e) => { if (Interlocked.Increment(ref updates) == 2) updatedTwice.Set(); };
                monitor.OnStop += (s, e) => stopped.Set();

                monitor.Start();
                Assert.True(monitor.IsRunning);
                Assert.True(started.WaitOne(5000));
                Assert.True(updatedTwice.WaitOne(10000));

                Assert.Empty(monitor.GpuAdapterStatisticsCollection);
                Assert.True(monitor.MemoryStatistics.TotalInstalledMemoryInBytes > 0);

                monitor.Stop();
                Assert.True(stopped.WaitOne(5000));
                Assert.False(monitor.IsRunning);
                Assert.True(monitor.StopTimeUtc >= monitor.StartTimeUtc);
            }
        }

        [Fact]
        public void CpuStatistics_ClearValues_zeroes_the_process_count_with_the_other_samples()
        {
            var statistics = new CpuStatistics(1, 4, 8);
            statistics.TotalThreadsNumber.Value = 2100;
            statistics.TotalProcessesNumber.Value = 180;

            statistics.ClearValues();

            Assert.Equal(0, statistics.TotalThreadsNumber.Value);
            Assert.Equal(0, statistics.TotalProcessesNumber.Value);
        }
    }
}
