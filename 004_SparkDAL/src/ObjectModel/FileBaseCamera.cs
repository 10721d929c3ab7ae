/*
 * Camera that holds a time zone, starting from the machine's local zone, and stores it as a
 * serialized string.
 */
using System;

namespace Spark.DAL.ObjectModel
{
    public class FileBaseCamera : BaseCamera
    {
        private TimeZoneInfo tzInfo;

        public FileBaseCamera()
        {
            tzInfo = System.TimeZoneInfo.Local;
        }

        public String TimeZoneInfo
        {
            get
            {
                return tzInfo.ToSerializedString();
            }
            set
            {
                // A malformed string throws before the assignment, so the previous zone stays in
                // place.
                tzInfo = System.TimeZoneInfo.FromSerializedString(value);
            }
        }

        protected override void setEncoderUri(MediaSourceEncoder encoder)
        {
            throw new NotImplementedException();
        }
    }
}
