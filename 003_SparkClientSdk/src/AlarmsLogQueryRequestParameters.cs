using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public sealed class AlarmsLogQueryRequestParameters
    {
        public AlarmsLogQueryRequestParameters()
        {
            this.BeginTimeStamp = DateTime.MinValue;
            this.EndTimeStamp = DateTime.MaxValue;
            this.Alarms = null;
            this.AnswerTimeouts = true;
            this.AnswerTimeout = AlarmsLogQueryRequestParameters.DefaultAnswerTimeout;
        }

        public DateTime BeginTimeStamp { get; set; }
        public DateTime EndTimeStamp { get; set; }

        /// <summary>
        /// The alarm unit Guids that alarm to query. Null indicates all alarms.
        /// </summary>
        public IEnumerable<Guid> Alarms { get; set; }

        /// <summary>
        /// Include or filter out alarm timeout events (timeout-based alarms)
        /// </summary>
        public Boolean AnswerTimeouts { get; set; }

        /// <summary>
        /// The maximum time that occur without new alarms events before the reply is considered 'finished'.
        /// </summary>
        public TimeSpan AnswerTimeout { get; set; }

        /// <summary>
        /// The default value for AnswerTimeout unless another value is set explicitly.
        /// </summary>
        public static readonly TimeSpan DefaultAnswerTimeout = TimeSpan.FromMinutes(1);
    }
}
