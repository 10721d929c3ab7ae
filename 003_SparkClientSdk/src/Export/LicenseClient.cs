/*
 * Read-only view of one license client entry inside a License, giving its Uid and its used count.
 */
using System;
using System.Linq.Expressions;
using System.Xml;

using Spark.Client.Sdk;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Export
{
    internal class LicenseClient : ComplexElement, ILicenseClient
    {
        #region Constructors

        public LicenseClient()
        {
        }

        /// <summary>
        /// Binds the wrapper to an existing XML element and the resource it belongs to.
        /// </summary>
        public LicenseClient(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }

        #endregion

        #region Properties

        [ElementName("uid")]
        public Guid Uid
        {
            get { return GetElementValue(() => Uid, Guid.Empty.ToSdkString()).ToSdkGuid(); }
        }

        /// <summary>
        /// Used is stored under "count", and the default text "0" parses to 0.
        /// </summary>
        [ElementName("count")]
        public UInt64 Used
        {
            get { return GetElementValue(() => Used, "0").ToSdkUInt64(); }
        }

        #endregion
    }
}
