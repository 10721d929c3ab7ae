/*
 * Holds the six component versions of a firmware version string, always in this order: operating
 * system, streaming, Sitara, web, sensor and bit file. It converts between this object and the
 * colon-separated text form. Parse splits the text and parses each token by position. TryParse
 * wraps Parse and turns any failure into a false result with default components. ToString writes
 * the same order back with a colon after every component, and equality and hashing cover all six
 * components.
 */
using System;
using System.Text;
using Spark.Sdk.Cameras.Sys.Maintenance;

namespace Spark.Sdk.Cameras.Atomic
{
    public class AtomicFirmwareVersion
    {
        /// <summary>
        /// Parse and ToString both use this delimiter, so changing it changes both the accepted
        /// format and the written format.
        /// </summary>
        private const string DEFAULT_DELIMITER = ":";

        #region Ctor's
        /// <summary>
        /// Initializes a new instance of the AtomicFirmwareVersion class.
        /// </summary>
        public AtomicFirmwareVersion()
        {
            // Every component starts as an empty Version rather than null, so ToString and the
            // equality code can use it right after construction. TryParse relies on this for its
            // failure result.
            Os = new Version();
            StreamingApp = new Version();
            SitaraApp = new Version();
            WebApp = new Version();
            SensorApp = new Version();
            BitFile = new Version();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the os.
        /// </summary>
        /// <value>The os.</value>
        public Version Os { get; set; }
        /// <summary>
        /// Gets or sets the streaming app.
        /// </summary>
        /// <value>The streaming app.</value>
        public Version StreamingApp { get; set; }
        /// <summary>
        /// Gets or sets the client api app.
        /// </summary>
        /// <value>The client api app.</value>
        public Version SitaraApp { get; set; }
        /// <summary>
        /// Gets or sets the web app.
        /// </summary>
        /// <value>The web app.</value>
        public Version WebApp { get; set; }
        /// <summary>
        /// Gets or sets the sensor app.
        /// </summary>
        /// <value>The sensor app.</value>
        public Version SensorApp { get; set; }
        /// <summary>
        /// Gets or sets the bit file.
        /// </summary>
        /// <value>The bit file.</value>
        public Version BitFile { get; set; }
        #endregion

        #region Methods
        /// <summary>
        /// Converts the string representation of a firmware version to its AtomicFirmwareVersion equivalent.
        /// </summary>
        /// <param name="input">A string version representation.</param>
        /// <returns>A new AtomicFirmwareVersion object.</returns>
        /// <exception cref="ArgumentNullException">input is null.</exception>
        /// <exception cref="ArgumentException">input does not contain enough version elements to be parsed succesfully.</exception>
        public static AtomicFirmwareVersion Parse(string input)
        {
            // Whitespace-only text is rejected here with ArgumentNullException as well, not only a
            // null reference.
            if (string.IsNullOrWhiteSpace(input))
            {
                throw new ArgumentNullException("input");
            }

            // Break int into a string string array, it should contain 6 tokens
            var split = input.Split(new []{ DEFAULT_DELIMITER }, StringSplitOptions.RemoveEmptyEntries);
            // Either file is bad or server changed syntax
            if (split.Length < 6)
            {
                throw new ArgumentException(string.Format("'input' string does not contain enough elements, required {0}, found {1} on input string '{2}'." , 6, split.Length, input), "input");
            }

            // Tokens after the sixth are ignored. A token that Version.Parse rejects lets its
            // exception pass straight out to the caller.
            return new AtomicFirmwareVersion
            {
                Os = Version.Parse(split[0]),
                StreamingApp = Version.Parse(split[1]),
                SitaraApp = Version.Parse(split[2]),
                WebApp = Version.Parse(split[3]),
                SensorApp = Version.Parse(split[4]),
                BitFile = Version.Parse(split[5])
            };
        }

        /// <summary>
        /// Tries to convert the string representation of a version number to its Version object equivalent. A return value indicates whether the conversion succeeded or failed.
        /// </summary>
        /// <param name="value">A string that contains a firmware version to convert.</param>
        /// <param name="result"> When this method returns, contains the Version equivalent of the version that is contained in input, if the conversion succeeded, or a default AtomicFirmwareVersion if the conversion failed.</param>
        /// <returns>true if the input parameter was converted successfully; otherwise, false.</returns>
        public static bool TryParse(string value, out AtomicFirmwareVersion result)
        {
            try
            {
                // Any exception from Parse is caught here, whether it comes from empty input, too
                // few tokens or a bad component, so callers never learn which check failed.
                result = Parse(value);
            }
            catch (Exception)
            {
                // On failure, result is a default instance with empty component versions, not
                // null.
                result = new AtomicFirmwareVersion();
                return false;
            }
            return true;
        }
        #endregion

        #region Overrides

        public override string ToString()
        {
            var sb = new StringBuilder();
            
            // Each component is written with two fields, so a component parsed with more fields,
            // such as 1.2.3, comes back out as 1.2, and such text does not round-trip exactly.
            sb.AppendFormat("{0}{1}", Os.ToString(2), DEFAULT_DELIMITER);
            sb.AppendFormat("{0}{1}", StreamingApp.ToString(2), DEFAULT_DELIMITER);
            sb.AppendFormat("{0}{1}", SitaraApp.ToString(2), DEFAULT_DELIMITER);
            sb.AppendFormat("{0}{1}", WebApp.ToString(2), DEFAULT_DELIMITER);
            sb.AppendFormat("{0}{1}", SensorApp.ToString(2), DEFAULT_DELIMITER);
            // The delimiter is also written after the last component, which Parse accepts because
            // empty entries are removed.
            sb.AppendFormat("{0}{1}", BitFile.ToString(2), DEFAULT_DELIMITER);

            return sb.ToString();
        }
        #endregion

        #region Equality & HashCode

        public static bool operator ==(AtomicFirmwareVersion a, AtomicFirmwareVersion b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // If one is null, but not both, return false.
            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            // Components are compared in order with Version's == operator, and the chain stops at
            // the first mismatch.
            return a.Os == b.Os &&
                   a.StreamingApp == b.StreamingApp && 
                   a.SitaraApp == b.SitaraApp && 
                   a.WebApp == b.WebApp && 
                   a.SensorApp == b.SensorApp && 
                   a.BitFile == b.BitFile;
        }

        public static bool operator !=(AtomicFirmwareVersion a, AtomicFirmwareVersion b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            AtomicFirmwareVersion p = (AtomicFirmwareVersion)obj;
            return this == p;
        }

        public override int GetHashCode()
        {
            // The hash combines the same six components that == compares.
            return HashCodeHelper.GetHashCode(Os, StreamingApp, SitaraApp, WebApp, SensorApp, BitFile);
        }

        #endregion
    }
}
