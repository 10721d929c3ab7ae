/*
 * Treats two recording time ranges as equal when both their start times and their stop times
 * differ by less than the ticks one pixel represents, so ranges that would fall on the same pixels
 * compare equal.
 */
using Spark.UserControls.Presentation.ComponentModel;
using System;
using System.Collections.Generic;

namespace Spark.UserControls.Presentation.Tools
{
    public class RecordingsComparerForRendering : IEqualityComparer<RecordingTimeRange>
    {
        private long ticksForOnePixel = 0;

        /// <summary>
        /// A negative tolerance becomes 0; Equals then uses at least 1 tick, so a zero tolerance
        /// demands identical ticks.
        /// </summary>
        public RecordingsComparerForRendering(long ticksForOnePixel)
        {
            if( ticksForOnePixel >= 0)
                this.ticksForOnePixel = ticksForOnePixel;
            else
                this.ticksForOnePixel = 0;
        }

        public bool Equals(RecordingTimeRange x, RecordingTimeRange y)
        {
            if (Object.ReferenceEquals(x, y)) return true;
            // Two nulls already matched the reference check; exactly one null is unequal.
            if (x == null && y != null || x != null && y == null) return false;
            try
            {
                long diff1 = Math.Abs((x.StartTimeUTC - y.StartTimeUTC).Ticks);
                long diff2 = Math.Abs((x.StopTimeUTC - y.StopTimeUTC).Ticks);

                // With 600,000,000 ticks (one minute) per pixel, starts 30 s apart and stops 10 s
                // apart compare equal; any exception yields false.
                return ( diff1 < Math.Max(ticksForOnePixel, 1) && diff2 < Math.Max(ticksForOnePixel, 1));
            }
            catch (Exception)
            {
                return false;
            }
        }

        public int GetHashCode(RecordingTimeRange obj)
        {
            // Ranges within the tolerance compare equal, so all ranges share one hash value.
            return 0;
        }
    }
}
