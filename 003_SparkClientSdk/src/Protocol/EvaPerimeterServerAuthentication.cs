using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Represents the connection data for authentication with the EvaPerimeter server.
    /// </summary>
    internal class EvaPerimeterServerAuthentication : ComplexElement, IEvaPerimeterServerAuthentication
    {
        /// <summary>
        /// Gets the username used by the Client Application to authenticate with the EvaPerimeter server
        /// using WS-Security procedure.
        /// This is a read-only property.
        /// </summary>
        [ElementName("username")]
        public string Username
        {
            get
            {
                return GetElementValue(() => Username, string.Empty);
            }
        }

        /// <summary>
        /// Gets the password used by the Client Application to authenticate with the EvaPerimeter server
        /// using WS-Security procedure.
        /// This is a read-only property.
        /// </summary>
        [ElementName("password")]
        public string Password
        {
            get
            {
                return GetElementValue(() => Password, string.Empty);
            }
        }
    }
}
