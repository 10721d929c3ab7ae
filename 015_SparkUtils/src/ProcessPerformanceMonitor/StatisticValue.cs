/*
 * One sampled figure of the process performance monitor (a percentage, a byte count, a rate).
 */
namespace Spark.Utils.ProcessPerformanceMonitor
{
    using System;

    public class StatisticValue : ICloneable
    {
        public StatisticValue()
            : this(0.0)
        {
        }

        public StatisticValue(double value)
        {
            Value = value;
        }

        public double Value { get; set; }

        public void Clear()
        {
            Value = 0.0;
        }

        public object Clone()
        {
            return new StatisticValue(Value);
        }
    }
}
