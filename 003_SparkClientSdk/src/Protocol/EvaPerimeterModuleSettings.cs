/*
 * Reads an EvaPerimeter module's settings resource: IP and authentication sub-elements and a
 * version string, each resolved by its element name. The concrete typed properties are also
 * exposed through the IEvaPerimeterModuleSettings interface.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("settings")]
    internal class EvaPerimeterModuleSettings : Resource, IEvaPerimeterModuleSettings
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="resourcesFactory"></param>
        public EvaPerimeterModuleSettings(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        /// <summary>
        /// Gets the EvaPerimeter server ip configuration.
        /// </summary>
        [ElementName("ip")]
        public EvaPerimeterServerIp Ip
        {
            get
            {
                // Resolves the complex element bound to the "ip" element name of this resource.
                return GetComplexElement(() => Ip);
            }
        }

        /// <summary>
        /// This explicit implementation returns the concrete Ip element as its interface type, so
        /// interface callers get the same object.
        /// </summary>
        IEvaPerimeterServerIp IEvaPerimeterModuleSettings.Ip
        {
            get
            {
                return this.Ip;
            }
        }

        /// <summary>
        /// Gets the EvaPerimeter server authentication configuration.
        /// </summary>
        [ElementName("authentication")]
        public EvaPerimeterServerAuthentication Authentication
        {
            get
            {
                return GetComplexElement(() => Authentication);
            }
        }

        IEvaPerimeterServerAuthentication IEvaPerimeterModuleSettings.Authentication
        {
            get
            {
                return this.Authentication;
            }
        }

        /// <summary>
        /// Gets the EvaPerimeter module version.
        /// </summary>
        [ElementName("evaperimeterversion")]
        public string Version
        {
            get
            {
                // Yields an empty string when the "evaperimeterversion" element has no value.
                return GetElementValue(() => Version, string.Empty);
            }
        }
    }
}
