/*
 * Holds one IQuad, set in the constructor and read-only to others.
 */
using Spark.Client.Sdk;

namespace Spark.Client.Messaging
{ 
    public class NewQuadAdded
    {
        public NewQuadAdded(IQuad newQuad)
        {
            NewQuad = newQuad;
        }
        public IQuad NewQuad { get; private set; }

    }
}
