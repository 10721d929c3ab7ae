/*
 * Holds the EvaPerimeter module settings as XML-backed elements: an ip block, an authentication
 * block and a version string, each mapped by its ElementName. CopyPropertiesFrom fills these from
 * another settings entity. The explicit interface properties hand out the concrete complex
 * elements under their interface types.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("settings")]
    internal class EvaPerimeterModuleSettings : Resource, IEvaPerimeterModuleSettings
    {

        #region Constructors

        public EvaPerimeterModuleSettings(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }
        
        #endregion

        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            var evaperimeterSettings = originalEntity as IEvaPerimeterModuleSettings;
            // The type check runs before any copying, so a wrong entity type throws
            // ArgumentException and leaves this object untouched.
            if (evaperimeterSettings == null) { throw new System.ArgumentException("Cannot initialize settings from entity if the entity is not an IEvaPerimeterModuleSettings."); }

            // Base properties are copied first. Then each field of the ip and authentication
            // blocks is assigned one by one into this object's own complex elements, followed by
            // the version.
            base.CopyPropertiesFrom(originalEntity);
            Ip.Port = evaperimeterSettings.Ip.Port;
            Ip.PublicAddress = evaperimeterSettings.Ip.PublicAddress;
            Ip.PublicPort = evaperimeterSettings.Ip.PublicPort;
            Authentication.Username = evaperimeterSettings.Authentication.Username;
            Authentication.Password = evaperimeterSettings.Authentication.Password;
            Version = evaperimeterSettings.Version;
        }

        #region Server IP
        [ElementName("ip")]
        public EvaPerimeterServerIp Ip
        {
            get { return GetComplexElement(() => Ip); }
        }

        IEvaPerimeterServerIp IEvaPerimeterModuleSettings.Ip
        {
            get { return Ip; }
        }
        #endregion

        #region Server authentication information
        [ElementName("authentication")]
        public EvaPerimeterServerAuthentication Authentication
        {
            get { return GetComplexElement(() => Authentication); }
        }

        IEvaPerimeterServerAuthentication IEvaPerimeterModuleSettings.Authentication
        {
            get { return Authentication; }
        }
        #endregion

        #region Server version
        [ElementName("evaperimeterversion")]
        public string Version
        {
            // An absent evaperimeterversion element reads as an empty string.
            get { return GetElementValue(() => Version, string.Empty); }
            set { SetElementValue(() => Version, value); }
        }
        #endregion
    }
}
