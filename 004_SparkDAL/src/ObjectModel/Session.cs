/*
 * A plain data holder with no behavior: the session id, its User, a start time in UTC, and the
 * machine name and IP address as strings.
 */
using System;

namespace Spark.DAL.ObjectModel
{
    /// <summary>
    /// Represents user open Spark application instance on local or remote machine.
    /// </summary>
    public class Session
    {
        public Guid SessionId { get; set; }
        public User User { get; set; }
        public DateTime StartedTimeUTC { get; set; }
        public string MachineName { get; set; }
        public string IpAddress { get; set; }
    }
}
