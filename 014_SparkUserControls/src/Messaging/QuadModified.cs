using Spark.Client.Sdk;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message class send by a view model to command other viewmodel to reload 
    /// with configuration
    /// </summary>
    public class QuadModified
    {
        public QuadModified(IQuad quad)
        {
            Quad = quad;
        }

        public IQuad Quad { get; private set; }
    }
}
