/*
 * Represents one group of an intrusion-panel system. It exposes the group's id, its network
 * endpoint and the sensors that belong to it, all read from the server.
 */
using log4net;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("ciasgroup")]
    internal class CIASGroup : Resource, ICIASGroup
    {

        #region Logger

        private static readonly ILog log = LogManager.GetLogger("Spark.Client.Protocol");

        #endregion

        #region Constructors

        public CIASGroup(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Elements

        [ElementName("id")]
        public string Id
        {
            // Reads as an empty string when the element is missing. There is no setter, so the id
            // can only be read.
            get { return GetElementValue(() => Id, string.Empty); }
        }

        [ElementName("ip")]
        public CIASIP Ip
        {
            get { return GetComplexElement(() => Ip); }
        }

        /// <summary>
        /// The explicit interface member returns the same CIASIP object as the public Ip property.
        /// </summary>
        ICIASIP ICIASGroup.Ip
        {
            get { return this.Ip; }
        }

        public IEnumerable<ICIASSensor> Sensors
        {
            get { return GetResources<CIASSensor>(); }
        }
        #endregion

    }
}
