namespace Spark.Sdk.Cameras.Sys.Maintenance
{
    /// <summary>
    /// Settings of a firmware upgrade common to every camera family: whether the camera's network settings go back to their defaults.
    /// </summary>
    public class FirmwareUpgradeSettings
    {
        public FirmwareUpgradeSettings()
        {
            ResetNetwork = false;
        }

        public bool ResetNetwork { get; set; }

        public override string ToString()
        {
            return string.Format("ResetNetwork: {0}", ResetNetwork);
        }

        public static bool operator ==(FirmwareUpgradeSettings a, FirmwareUpgradeSettings b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            if (((object)a == null) || ((object)b == null))
            {
                return false;
            }

            return a.ResetNetwork == b.ResetNetwork;
        }

        public static bool operator !=(FirmwareUpgradeSettings a, FirmwareUpgradeSettings b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            return this == (FirmwareUpgradeSettings)obj;
        }

        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(ResetNetwork);
        }
    }
}
