/*
 * Immutable carrier of a quad's Guid, which CloseQuadViewRequestedHandler converts into a string
 * document id.
 */
using System;
using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{
    public class CloseQuadViewRequested
    {
        public CloseQuadViewRequested(Guid quadUid)
        {
            QuadUid = quadUid;
        }

        public Guid QuadUid { get; private set; }

    }
}
