/*
 * Holds a device's login credentials as two named elements, "username" and "password", kept in the
 * ComplexElement element store; each getter returns an empty string while its element is unset.
 */
namespace Spark.Client.Sdk.Protocol
{
    using Spark.Client.Sdk.Attributes;

    internal class DeviceAuthentication : ComplexElement, IDeviceAuthentication
    {
        public DeviceAuthentication()
        {
        }

        [ElementName("username")]
        public string Username
        {
            get { return this.GetElementValue(() => Username, string.Empty); }

            set { this.SetElementValue(() => Username, value); }
        }

        [ElementName("password")]
        public string Password
        {
            get { return this.GetElementValue(() => Password, string.Empty); }

            set { this.SetElementValue(() => Password, value); }
        }
    }
}
