/*
 * Maps the username and password children of the authentication element to string properties.
 * Either one reads as an empty string when its element is absent, and each setter writes the value
 * straight back into the XML.
 */
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Export
{
    internal class EvaPerimeterServerAuthentication : ComplexElement, IEvaPerimeterServerAuthentication
    {
        #region IEvaPerimeterServerAuthentication implementation

        [ElementName("username")]
        public string Username
        {
            get { return GetElementValue(() => Username, string.Empty); }
            set { SetElementValue(() => Username, value); }
        }

        [ElementName("password")]
        public string Password
        {
            get { return GetElementValue(() => Password, string.Empty); }
            set { SetElementValue(() => Password, value); }
        }
        #endregion
    }
}
