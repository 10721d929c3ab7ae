/*
 * Holds one snapshot of CPU and process figures: three processor counts set at construction, and
 * seven StatisticValue slots for machine-wide and current-process CPU, thread, handle and process
 * numbers. The slots start empty and ClearValues resets them together. Clone builds a new instance
 * from the same counts and from each slot's own Clone, so a snapshot can be handed on while this
 * instance keeps being updated.
 */
using System;

namespace Spark.Utils.ProcessPerformanceMonitor
{
    public class CpuStatistics : ICloneable
    {
        /// <summary>
        /// The three counts have no public setter, so they keep these values. Every StatisticValue
        /// slot is created fresh here, so each one starts non-null.
        /// </summary>
        public  CpuStatistics(int physicalProcessorsNumber, int coresNumber, int logicalProcessorsNumber)
        {
			PhysicalProcessorsNumber = physicalProcessorsNumber;

			CoresNumber = coresNumber;

			LogicalProcessorsNumber = logicalProcessorsNumber;

			TotalCpuPercentage = new StatisticValue();

			TotalThreadsNumber = new StatisticValue();

			TotalHandlesNumber = new StatisticValue();

			TotalProcessesNumber = new StatisticValue();

			CurrentProcessCpuPercentage = new StatisticValue();

			CurrentProcessThreadsNumber = new StatisticValue();

			CurrentProcessHandlesNumber = new StatisticValue();
        }

		public int PhysicalProcessorsNumber { get; private set; }

		public int CoresNumber { get; private set; }

		public int LogicalProcessorsNumber { get; private set; }

		public StatisticValue TotalCpuPercentage { get; private set; }

		public StatisticValue TotalThreadsNumber { get; private set; }

		public StatisticValue TotalHandlesNumber { get; private set; }

		public StatisticValue TotalProcessesNumber { get; private set; }

		public StatisticValue CurrentProcessCpuPercentage { get; private set; }

		public StatisticValue CurrentProcessThreadsNumber { get; private set; }

		public StatisticValue CurrentProcessHandlesNumber { get; private set; }

		/// <summary>
		/// Resets the seven StatisticValue slots and leaves the three processor counts unchanged.
		/// </summary>
		public void ClearValues()
		{
			TotalCpuPercentage.Clear();

			TotalThreadsNumber.Clear();

			TotalHandlesNumber.Clear();

			TotalProcessesNumber.Clear();

			CurrentProcessCpuPercentage.Clear();

			CurrentProcessThreadsNumber.Clear();

			CurrentProcessHandlesNumber.Clear();
		}

		/// <summary>
		/// The object initializer runs after the constructor, so the fresh slots it created are
		/// replaced by whatever each slot's Clone returns.
		/// </summary>
		public object Clone()
		{
			return new CpuStatistics(PhysicalProcessorsNumber, CoresNumber, LogicalProcessorsNumber)
			{
				TotalCpuPercentage = TotalCpuPercentage.Clone() as StatisticValue,

				TotalThreadsNumber = TotalThreadsNumber.Clone() as StatisticValue,

				TotalHandlesNumber = TotalHandlesNumber.Clone() as StatisticValue,

				TotalProcessesNumber = TotalProcessesNumber.Clone() as StatisticValue,

				CurrentProcessCpuPercentage = CurrentProcessCpuPercentage.Clone() as StatisticValue,

				CurrentProcessThreadsNumber = CurrentProcessThreadsNumber.Clone() as StatisticValue,

				CurrentProcessHandlesNumber = CurrentProcessHandlesNumber.Clone() as StatisticValue
			};
		}
    }
}
