/*
 * Describes one disk by name and fixed total size. It has four rate and usage slots that start
 * empty, plus free and used space slots seeded from the sizes given at construction. ClearValues
 * resets only the four rate and usage slots. Clone rebuilds an instance from each slot's Clone.
 */
using System;

namespace Spark.Utils.ProcessPerformanceMonitor
{
    public class DiskStatistics : ICloneable
    {
        public DiskStatistics(string name, double totalSizeInBytes, double freeSpaceInBytes)
        {
			Name = name;

			TotalSizeInBytes = totalSizeInBytes;

			TotalBytesPerSecond = new StatisticValue();

			ReadBytesPerSecond = new StatisticValue();

			WriteBytesPerSecond = new StatisticValue();

			UsagePercentage = new StatisticValue();

			FreeSpaceInBytes = new StatisticValue(freeSpaceInBytes);

            // Used space is total minus free, floored at zero: total 500 and free 200 give 300,
            // while free 600 against total 500 gives 0.
            UsedSpaceInBytes = new StatisticValue((totalSizeInBytes > freeSpaceInBytes) ? (totalSizeInBytes - freeSpaceInBytes) : 0);
        }

		public string Name { get; set; }

		public double TotalSizeInBytes { get; private set; }
        
		public StatisticValue TotalBytesPerSecond { get; private set; }

		public StatisticValue ReadBytesPerSecond { get; private set; }

		public StatisticValue WriteBytesPerSecond { get; private set; }

		public StatisticValue UsagePercentage { get; private set; }

		public StatisticValue FreeSpaceInBytes { get; private set; }

		public StatisticValue UsedSpaceInBytes { get; private set; }

		public void ClearValues()
		{
			TotalBytesPerSecond.Clear();

			ReadBytesPerSecond.Clear();

			WriteBytesPerSecond.Clear();

			UsagePercentage.Clear();
		}

		public object Clone()
		{
			// Passing FreeSpaceInBytes.Value lets the constructor recompute used space, but the
			// initializer then replaces both space slots with clones of this instance's slots.
			return new DiskStatistics(Name, TotalSizeInBytes, FreeSpaceInBytes.Value)
			{
				TotalBytesPerSecond = TotalBytesPerSecond.Clone() as StatisticValue,

				ReadBytesPerSecond = ReadBytesPerSecond.Clone() as StatisticValue,

				WriteBytesPerSecond = WriteBytesPerSecond.Clone() as StatisticValue,

				UsagePercentage = UsagePercentage.Clone() as StatisticValue,

				FreeSpaceInBytes = FreeSpaceInBytes.Clone() as StatisticValue,

				UsedSpaceInBytes = UsedSpaceInBytes.Clone() as StatisticValue
			};
		}
    }
}
