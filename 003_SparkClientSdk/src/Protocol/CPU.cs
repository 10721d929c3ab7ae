/*
 * Exposes a CPU resource's protocol elements as read-only properties. Identity and description
 * values are read as strings with empty defaults, and the two usage figures are read as signed
 * status values with zero defaults. Incoming status changes reach FireOnStatusChanged, which
 * raises the event matching the status name and then hands the change on to the base class.
 */
using System;
using Spark.Client.Sdk.Attributes;
using log4net;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Client.Sdk.Extensions;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("cpu")]
    internal class Cpu : Resource, ICpu
    {
        public Cpu(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        [ElementName("id")]
        public string Id
        {
            get { return GetElementValue(() => Id, string.Empty); }
        }

        [ElementName("vendor")]
        public string Vendor
        {
            get { return GetElementValue(() => Vendor, string.Empty); }
        }

        [ElementName("type")]
        public string Model
        {
            get { return GetElementValue(() => Model, string.Empty); }
        }

        /// <summary>
        /// The clock speed stays a raw string and is not converted to a number, so a missing
        /// element yields an empty string.
        /// </summary>
        [ElementName("mhz")]
        public string Mhz
        {
            get { return GetElementValue(() => Mhz, string.Empty); }
        }

        [ElementName("usage")]
        public Int64 Usage
        {
            get { return GetSignedStatusValue(() => Usage, 0); }
        }

        [ElementName("kernel")]
        public Int64 KernelUsage
        {
            get { return GetSignedStatusValue(() => KernelUsage, 0); }
        }

        public event SignedStatusEventHandler? OnUsageStatusChanged;
        public event SignedStatusEventHandler? OnKernelUsageStatusChanged;

        /// <summary>
        /// At most one usage event fires per status, chosen by name, and any other status name
        /// reaches only the base handler. The base call runs after the specific event.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => Usage))
            {
                if (OnUsageStatusChanged is object) OnUsageStatusChanged(this, e.ToSignedStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => KernelUsage))
            {
                if (OnKernelUsageStatusChanged is object) OnKernelUsageStatusChanged(this, e.ToSignedStatusEventArgs());
            }
            base.FireOnStatusChanged(e);
        }

    }
}
