/*
 * Settable event reference holding a resource id and a status name, which start as Guid.Empty and
 * an empty string so neither is null.
 */
using System;
using Spark.Utils;

namespace Spark.Client.Sdk
{
    internal class FakeEventReference : IEventReference
    {
        public FakeEventReference()
        {
            ResourceUid = Guid.Empty;
            StatusName = string.Empty;
        }

        public Guid ResourceUid { get; set; }

        public string StatusName { get; set; }
    }
}
