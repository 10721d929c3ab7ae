using log4net;
using System;
using System.Linq.Expressions;
using System.Collections.Generic;

using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("ciasgroup")]
    internal class CIASGroup : Resource, ICIASGroup
    {
        private static readonly ILog log = LogManager.GetLogger("Spark.Client.Protocol");

        public CIASGroup(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #region ICIASGroup Members

        /// <summary>
        /// Gets the ciasgroup element attribute '<c>id</c>' that indicates the identifier of the group.
        /// </summary>
        [ElementName("id")]
        public String Id
        {
            get
            {
                return GetElementValue(() => Id, String.Empty);
            }
        }

        /// <summary>
        /// Gets the '<c>ip</c>' ip element when the further attributes: 
        /// <c>address</c> and <c>port</c> can be accessed.
        /// </summary>
        [ElementName("ip")]
        public CIASIP Ip { get { return GetComplexElement(() => Ip); } }
        ICIASIP ICIASGroup.Ip { get { return Ip; } }

        public IEnumerable<ICIASSensor> Sensors { get { return GetResources<CIASSensor>(); } }

        #endregion
    }
}
