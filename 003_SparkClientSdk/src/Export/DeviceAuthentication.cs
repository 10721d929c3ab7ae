/*
 * Holds a device's username and password as two string elements of a complex element, each reading
 * as string.Empty when absent.
 */
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    internal class DeviceAuthentication : ComplexElement, IDeviceAuthentication
    {
        public DeviceAuthentication()
            : base()
        {
        }

        [ElementName(Constants.Elements.Username)]
        public string Username
        {
            get { return GetElementValue<string>(() => Username, string.Empty); }
            set { SetElementValue<string>(() => Username, value); }
        }

        [ElementName(Constants.Elements.Password)]
        public string Password
        {
            // Stored and returned as given, with no conversion in this class.
            get { return GetElementValue<string>(() => Password, string.Empty); }
            set { SetElementValue<string>(() => Password, value); }
        }
    }
}
