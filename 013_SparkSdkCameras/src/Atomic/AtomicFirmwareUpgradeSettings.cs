/*
 * Adds two reset flags, for configuration and recordings, to the base firmware upgrade settings,
 * both off by default. Text output, equality and hashing are extended so the flags count alongside
 * the base fields. Equality is decided in the == operator, and both Equals and != go through it.
 */
namespace Spark.Sdk.Cameras.Atomic
{
    public class AtomicFirmwareUpgradeSettings: Sys.Maintenance.FirmwareUpgradeSettings
    {
        #region Ctor's
        public AtomicFirmwareUpgradeSettings()
        {
            ResetConfiguration = false; 
            ResetRecordings = false;
        }
        #endregion

        #region Public Properties

        public bool ResetConfiguration
        {
            get; set;
        }

        public bool ResetRecordings
        {
            get; set;
        }
        
        #endregion

        #region Overrides

        public override string ToString()
        {
            // The base text comes first, so the flags are appended after whatever the base
            // settings print.
            return string.Format("{0} ResetConfiguration: {1} ResetRecordings: {2}", base.ToString(), ResetConfiguration, ResetRecordings);
        }

        #endregion

        #region Equality & HashCode

        public static bool operator ==(AtomicFirmwareUpgradeSettings a, AtomicFirmwareUpgradeSettings b)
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

            // Casting both sides to the base type makes the compiler pick the base class's ==
            // operator, so the base fields are compared without recursing into this operator. The
            // two flags are checked only if that comparison succeeds.
            return (Sys.Maintenance.FirmwareUpgradeSettings)a == (Sys.Maintenance.FirmwareUpgradeSettings)b && a.ResetConfiguration == b.ResetConfiguration && a.ResetRecordings == b.ResetRecordings;
        }

        public static bool operator !=(AtomicFirmwareUpgradeSettings a, AtomicFirmwareUpgradeSettings b)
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

            AtomicFirmwareUpgradeSettings p = (AtomicFirmwareUpgradeSettings)obj;
            return this == p;
        }

        public override int GetHashCode()
        {
            // The base hash is mixed with both flags, so settings that differ only in a flag
            // usually hash differently.
            return HashCodeHelper.GetHashCode(base.GetHashCode(), ResetConfiguration, ResetRecordings);
        }

        #endregion
    }
}
