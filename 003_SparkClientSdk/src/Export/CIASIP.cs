using log4net;
using System;
using System.Linq.Expressions;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    internal class CIASIP : ComplexElement, ICIASIP
    {
        public CIASIP()
        {

        }

        #region ICIASIP Members

        /// <summary>
        /// Gets the ip element attribute '<c>address</c>' that indicates the IP address of the CIAS element.
        /// </summary>
        [ElementName("address")]
        public String IpAddress
        {
            get
            {
                return GetElementValue(() => IpAddress, String.Empty);
            }
            set
            {
                SetElementValue(() => IpAddress, value);
            }
        }

        /// <summary>
        /// Gets the ip element attribute '<c>port</c>' that indicates the port for input
        /// to the CIAS element.
        /// </summary>
        [ElementName("port")]
        public UInt16 Port
        {
            get
            {
                return GetElementValue(() => Port, UInt16.MinValue.ToString()).ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => Port, value.ToSdkString());
            }
        }

        #endregion
    }
}
