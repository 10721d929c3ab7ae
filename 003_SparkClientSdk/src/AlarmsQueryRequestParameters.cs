using Spark.Client.Sdk;
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Describes the parameters that can be used to specify the request of an alarms query.
    /// </summary>
    public class AlarmsQueryRequestParameters
    {
        #region Public properties

        /// <summary>
        /// Gets or sets an enumeration of the users that have acknowledged the alarms in the result set.
        /// </summary>
        public IEnumerable<IUser> AcknowledgedBy { get; set; }

        /// <summary>
        /// Gets or sets the acknowledge time range of the alarms in the result set.
        /// </summary>
        public Tuple<DateTime, DateTime> AcknowledgeTime { get; set; }

        /// <summary>
        /// Gets or sets an enumeration of the alarm events of the alarms in the result set.
        /// </summary>
        public IEnumerable<IEvent> AlarmEvents { get; set; }

        /// <summary>
        /// Gets or sets an enumeration of the assignees of the alarms in the result set.
        /// </summary>
        public IEnumerable<IUser> Assignees { get; set; }

        /// <summary>
        /// Gets or sets the start time stamp of the alarms to look for.
        /// </summary>
        public DateTime BeginTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets an enumeration of the major alarm categories of to the alarms in the result set.
        /// </summary>
        public IEnumerable<IAlarmsCategoriesRepositoryCategory> Categories { get; set; }

        /// <summary>
        /// Gets or sets the end time stamp of the alarms to look for.
        /// </summary>
        public DateTime EndTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the priority range of the alarms in the result set.
        /// </summary>
        public Tuple<ushort, ushort> Priority { get; set; }

        /// <summary>
        /// Gets or sets an enumeration of the resources of the alarms in the result set.
        /// </summary>
        public IEnumerable<IResource> Resources { get; set; }

        /// <summary>
        /// Gets or sets an enumeration of the possible statuses of the alarms in the result set.
        /// </summary>
        public IEnumerable<AlarmStatusType> Statuses { get; set; }

        #endregion

        #region Timeout

        /// <summary>
        /// The default amount time that can be spent waiting for the module to send an answer.
        /// </summary>
        public static readonly TimeSpan DefaultAnswerTimeout = TimeSpan.FromMinutes(1);

        /// <summary>
        /// Gets or sets a value that indicates whether the method should throw a timeout exception when no answer is received in time.
        /// </summary>
        public bool AnswerTimeouts { get; set; }

        /// <summary>
        /// Gets or sets amount time that can be spent waiting for the module to send an answer.
        /// </summary>
        public TimeSpan AnswerTimeout { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmsQueryRequestParameters"/> class.
        /// </summary>
        public AlarmsQueryRequestParameters()
        {
            AcknowledgedBy = new List<IUser>();
            AcknowledgeTime = new Tuple<DateTime, DateTime>(DateTime.MinValue, DateTime.MaxValue);
            AlarmEvents = new List<IEvent>();
            Assignees = new List<IUser>();
            BeginTimeStamp = DateTime.MinValue;
            Categories = new List<IAlarmsCategoriesRepositoryCategory>();
            EndTimeStamp = DateTime.MaxValue;
            Priority = new Tuple<ushort, ushort>(0, ushort.MaxValue);
            Resources = new List<IResource>();
            Statuses = new List<AlarmStatusType>();

            AnswerTimeouts = true;
            AnswerTimeout = DefaultAnswerTimeout;
        }

        #endregion
    }
}
