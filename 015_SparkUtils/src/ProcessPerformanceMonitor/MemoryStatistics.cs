/*
 * Holds system-wide and current-process memory figures against an installed-memory total fixed at
 * construction. That total has a private setter and no method here changes it. The five
 * StatisticValue members are created fresh for each instance and filled through their own objects.
 * ClearValues empties them for reuse, and Clone yields a copy that shares none of them.
 */
using System;

namespace Spark.Utils.ProcessPerformanceMonitor
{
    public class MemoryStatistics : ICloneable
    {
        /// <summary>
        /// The installed total is the only figure passed in; every StatisticValue starts as a new,
        /// separate instance.
        /// </summary>
        public MemoryStatistics(double totalInstalledMemoryInBytes)
        {
            this.TotalInstalledMemoryInBytes = totalInstalledMemoryInBytes;

            this.TotalAllocatedMemoryInBytes = new StatisticValue();
            this.TotalAvailableMemoryInBytes = new StatisticValue();
            this.TotalUsagePercentage = new StatisticValue();

            this.CurrentProcessAllocatedMemoryInBytes = new StatisticValue();
            this.CurrentProcessUsagePercentage = new StatisticValue();
        }

        public double TotalInstalledMemoryInBytes { get; private set; }

        public StatisticValue TotalAllocatedMemoryInBytes { get; private set; }
        public StatisticValue TotalAvailableMemoryInBytes { get; private set; }
        public StatisticValue TotalUsagePercentage { get; private set; }

        public StatisticValue CurrentProcessAllocatedMemoryInBytes { get; private set; }
        public StatisticValue CurrentProcessUsagePercentage { get; private set; }

        /// <summary>
        /// TotalInstalledMemoryInBytes is not reset here, unlike the GPU limits, because it is
        /// fixed at construction. Each StatisticValue is cleared in place rather than replaced.
        /// </summary>
        public void ClearValues()
        {
            this.TotalAllocatedMemoryInBytes.Clear();
            this.TotalAvailableMemoryInBytes.Clear();
            this.TotalUsagePercentage.Clear();

            this.CurrentProcessAllocatedMemoryInBytes.Clear();
            this.CurrentProcessUsagePercentage.Clear();
        }

        #region ICloneable Members

        public object Clone()
        {
            // Passing the installed total through the constructor is the only way to set it,
            // because its setter is private. The initializer then swaps the constructor's fresh
            // StatisticValue objects for clones of this instance's.
            return new MemoryStatistics(this.TotalInstalledMemoryInBytes)
            {
                TotalAllocatedMemoryInBytes = this.TotalAllocatedMemoryInBytes.Clone() as StatisticValue,
                TotalAvailableMemoryInBytes = this.TotalAvailableMemoryInBytes.Clone() as StatisticValue,
                TotalUsagePercentage = this.TotalUsagePercentage.Clone() as StatisticValue,

                CurrentProcessAllocatedMemoryInBytes = this.CurrentProcessAllocatedMemoryInBytes.Clone() as StatisticValue,
                CurrentProcessUsagePercentage = this.CurrentProcessUsagePercentage.Clone() as StatisticValue
            };
        }
        #endregion
    }
}
