/*
 * Describes how to reach one external media source: a Url for a live feed or a Path for an
 * archive, plus the protocol, credentials, HTTP tunnel port and source type. Unlike the presenter
 * parameter classes, the constructor gives each new object a fresh random Uid and starts every
 * string as empty instead of null. The equality operator and GetHashCode cover all ten properties.
 * Clone copies all of them, Uid included, so a clone compares equal to its source. The
 * Serializable attribute lets runtime serializers copy the object's fields.
 */
namespace Spark.Interop.MediaData
{
    using System;
    using Spark.Utils;

    /// <summary>
    /// Defines the parameters of an external media source module: data feed and playback control properties
    /// </summary>
    [Serializable]
    public class MediaSourceParameters : ICloneable
    {
        public MediaSourceParameters()
        {
            // Guid.NewGuid gives each new object a distinct Uid, so two default-constructed
            // objects never compare equal, even though every other property matches.
            Uid = Guid.NewGuid();
            // Strings start empty rather than null. String equality compares by value and treats
            // null and empty as different, so an object whose Url is later set to null no longer
            // equals a fresh one.
            Url = string.Empty;
            Path = string.Empty;
            Protocol = StreamProtocol.Rtsp;
            AuthenticationRequired = false;
            Username = string.Empty;
            Password = string.Empty;
            IsMD5Password = false;
            TunnelOverHttpPortNumber = 80; // By default RTSP clients connect to port 80 when tunneling over HTTP
            MediaSourceType = MediaSourceType.Live;
        }

        /// <summary>
        /// A unique identifier for the created source object
        /// </summary>
        public Guid Uid { get; set; }

        /// <summary>
        /// Media source URL
        /// </summary>
        public string Url { get; set; }

        /// <summary>
        /// Path of an archive source
        /// </summary>
        public string Path { get; set; }

        /// <summary>
        /// Stream network protocol
        /// </summary>
        public StreamProtocol Protocol { get; set; }

        /// <summary>
        /// A flag to determine if user name and password specified are authenticated in the URL
        /// </summary>
        public bool AuthenticationRequired { get; set; }

        /// <summary>
        /// User name to authenticate in the URL
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// User password to authenticate in the URL
        /// </summary>
        public string Password { get; set; }

        /// <summary>
        /// A flag to determine whether the password should be hashed with MD5 during authentication handshake
        /// </summary>
        public bool IsMD5Password { get; set; }

        /// <summary>
        /// Port number of the server tunneling RTSP protocol over HTTP
        /// </summary>
        public ushort TunnelOverHttpPortNumber { get; set; }

        /// <summary>
        /// Defines if source is live source or video archive file
        /// </summary>
        public MediaSourceType MediaSourceType { get; set; }

        #region Overrided operators and methods

        public static bool operator ==(MediaSourceParameters a, MediaSourceParameters b)
        {
            if (object.ReferenceEquals(a, b)) return true;
            // Casting to object makes these null tests compare references instead of calling this
            // operator again, which would recurse without end.
            if ((object)a == null || (object)b == null) return false;

            // Compares every one of the ten properties, with strings compared by value, so a
            // difference in any single value, Uid included, makes the two objects unequal.
            return a.Uid == b.Uid && a.Url == b.Url && a.Path == b.Path && a.Protocol == b.Protocol &&
                a.AuthenticationRequired == b.AuthenticationRequired && a.Username == b.Username && a.Password == b.Password &&
                a.IsMD5Password == b.IsMD5Password && a.TunnelOverHttpPortNumber == b.TunnelOverHttpPortNumber && a.MediaSourceType == b.MediaSourceType;
        }

        public static bool operator !=(MediaSourceParameters a, MediaSourceParameters b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // Requires the exact same runtime type, so an instance of a derived class never equals
            // a base instance.
            if ((obj == null) || (GetType() != obj.GetType()))
                return false;

            MediaSourceParameters parameters = (MediaSourceParameters)obj;
            return (this == parameters);
        }

        public override int GetHashCode()
        {
            // Hashes the same ten properties the equality operator compares, so objects that
            // compare equal always produce the same hash.
            return HashCodeHelper.GetHashCode(Uid, Url, Path, Protocol, AuthenticationRequired, Username, Password,
                IsMD5Password, TunnelOverHttpPortNumber, MediaSourceType);
        }

        #endregion

        #region ICloneable implementation

        /// <summary>
        /// Make a deep copy of the parameters object
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // Strings are immutable, so sharing their references gives the same result as copying
            // them. Uid is copied as well, replacing the fresh Guid the constructor just created,
            // so the clone compares equal to its source.
            return new MediaSourceParameters()
            {
                Uid = Uid,
                Url = Url,
                Path = Path,
                Protocol = Protocol,
                AuthenticationRequired = AuthenticationRequired,
                Username = Username,
                Password = Password,
                IsMD5Password = IsMD5Password,
                TunnelOverHttpPortNumber = TunnelOverHttpPortNumber,
                MediaSourceType = MediaSourceType
            };
        }

        #endregion
    }
}
