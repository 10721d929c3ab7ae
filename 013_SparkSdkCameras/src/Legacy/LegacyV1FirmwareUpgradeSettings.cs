namespace Spark.Sdk.Cameras.Legacy
{
    /// <summary>
    /// Firmware upgrade settings of the legacy cameras: whether the configuration goes back to its defaults after the
    /// upgrade, and which groups (date/time, lens) go back with it.
    /// </summary>
    public class LegacyV1FirmwareUpgradeSettings : Sys.Maintenance.FirmwareUpgradeSettings
    {
        public LegacyV1FirmwareUpgradeSettings()
        {
            ResetToDefault = false;
            ResetDateTime = false;
            ResetLens = false;
        }

        public bool ResetToDefault { get; set; }
        public bool ResetDateTime { get; set; }
        public bool ResetLens { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ResetToDefault: {1} ResetDateTime: {2} ResetLens: {3}", base.ToString(), ResetToDefault, ResetDateTime, ResetLens);
        }

        public static bool operator ==(LegacyV1FirmwareUpgradeSettings a, LegacyV1FirmwareUpgradeSettings b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return (Sys.Maintenance.FirmwareUpgradeSettings)a == (Sys.Maintenance.FirmwareUpgradeSettings)b && a.ResetToDefault == b.ResetToDefault && a.ResetDateTime == b.ResetDateTime && a.ResetLens == b.ResetLens;
        }

        public static bool operator !=(LegacyV1FirmwareUpgradeSettings a, LegacyV1FirmwareUpgradeSettings b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return this == (LegacyV1FirmwareUpgradeSettings)obj;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(base.GetHashCode(), ResetToDefault, ResetDateTime, ResetLens);
        }
    }
}
