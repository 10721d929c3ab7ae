/*
 * Holds one GPU adapter's figures, identified by its name and LUID: two plain byte limits plus six
 * StatisticValue objects, split between adapter-wide totals and the current process's share. The
 * constructor starts the limits at zero and gives each StatisticValue its own new instance. Those
 * properties have private setters, so callers update them through the objects themselves.
 * ClearValues resets the figures but keeps Name and Luid, so one instance can be reused. Clone
 * returns a copy whose StatisticValue members are separate clones, not shared references.
 */
using System;
using Spark.Utils.Win32;

namespace Spark.Utils.ProcessPerformanceMonitor
{
    public class GpuAdapterStatistics : ICloneable
    {
        /// <summary>
        /// Each StatisticValue gets its own instance here, so no two properties and no two adapters
        /// share one object.
        /// </summary>
        public GpuAdapterStatistics(string name, LUID luid)
        {
            this.Name = name;
            this.Luid = luid;
            this.TotalDedicatedVramLimitInBytes = 0.0;
            this.TotalSystemVramLimitInBytes = 0.0;

            this.TotalDedicatedVramAllocatedInBytes = new StatisticValue();
            this.TotalSystemVramAllocatedInBytes = new StatisticValue();
            this.TotalUsagePercentage = new StatisticValue();

            this.CurrentProcessDedicatedVramAllocatedInBytes = new StatisticValue();
            this.CurrentProcessSystemVramAllocatedInBytes = new StatisticValue();
            this.CurrentProcessUsagePercentage = new StatisticValue();
        }

        /// <summary>
        /// Name and Luid stay publicly settable and ClearValues leaves them alone, because they
        /// identify the adapter rather than hold a measurement.
        /// </summary>
        public string Name { get; set; }
        public LUID Luid { get; set; }

        /// <summary>
        /// The limits are plain doubles rather than StatisticValue, so callers assign them
        /// directly; they read zero after construction and after ClearValues.
        /// </summary>
        public double TotalDedicatedVramLimitInBytes { get; set; }
        public double TotalSystemVramLimitInBytes { get; set; }

        public StatisticValue TotalDedicatedVramAllocatedInBytes { get; private set; }
        public StatisticValue TotalSystemVramAllocatedInBytes { get; private set; }
        public StatisticValue TotalUsagePercentage { get; private set; }

        public StatisticValue CurrentProcessDedicatedVramAllocatedInBytes { get; private set; }
        public StatisticValue CurrentProcessSystemVramAllocatedInBytes { get; private set; }
        public StatisticValue CurrentProcessUsagePercentage { get; private set; }

        /// <summary>
        /// Unlike MemoryStatistics, this also resets the limits to zero. Each StatisticValue is
        /// cleared in place rather than replaced, so any reference held elsewhere sees the cleared
        /// state.
        /// </summary>
        public void ClearValues()
        {
            this.TotalDedicatedVramLimitInBytes = 0.0;
            this.TotalSystemVramLimitInBytes = 0.0;

            this.TotalDedicatedVramAllocatedInBytes.Clear();
            this.TotalSystemVramAllocatedInBytes.Clear();
            this.TotalUsagePercentage.Clear();

            this.CurrentProcessDedicatedVramAllocatedInBytes.Clear();
            this.CurrentProcessSystemVramAllocatedInBytes.Clear();
            this.CurrentProcessUsagePercentage.Clear();
        }

        #region ICloneable Members

        public object Clone()
        {
            // The object initializer runs after the constructor and replaces its fresh
            // StatisticValue instances with clones of this object's. Because it sits inside the
            // class, it may use the private setters.
            return new GpuAdapterStatistics(this.Name, this.Luid)
            {
                TotalDedicatedVramLimitInBytes = this.TotalDedicatedVramLimitInBytes,
                TotalSystemVramLimitInBytes = this.TotalSystemVramLimitInBytes,

                TotalDedicatedVramAllocatedInBytes = this.TotalDedicatedVramAllocatedInBytes.Clone() as StatisticValue,
                TotalSystemVramAllocatedInBytes = this.TotalSystemVramAllocatedInBytes.Clone() as StatisticValue,
                TotalUsagePercentage = this.TotalUsagePercentage.Clone() as StatisticValue,

                CurrentProcessDedicatedVramAllocatedInBytes = this.CurrentProcessDedicatedVramAllocatedInBytes.Clone() as StatisticValue,
                CurrentProcessSystemVramAllocatedInBytes = this.CurrentProcessSystemVramAllocatedInBytes.Clone() as StatisticValue,
                CurrentProcessUsagePercentage = this.CurrentProcessUsagePercentage.Clone() as StatisticValue
            };
        }
        #endregion
    }
}
