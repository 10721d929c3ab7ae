/*
 * Immutable request pairing a quad with its parent Guid. ShowEditQuadViewRequestHandler passes
 * ParendId and Quad to EditQuadViewModel.Initialize.
 */
using System;

using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    public class ShowEditQuadViewRequest
    {
        public ShowEditQuadViewRequest(Guid parentId, IQuad quad)
        {
            ParendId = parentId;
            Quad = quad;
        }
        public IQuad Quad { get; private set; }
        public Guid ParendId { get; private set; }
    }
}
