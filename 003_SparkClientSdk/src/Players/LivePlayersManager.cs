/*
 * Concrete live players manager that adds only a disposed flag, set on the first Dispose. Every
 * Dispose call still passes through to the base class with the caller's disposing value.
 */
using Spark.Interop.MediaData;
using Spark.Media;

namespace Spark.Client.Sdk.Players
{
    public class LivePlayersManager : AbstractLivePlayersManager
    {
        bool disposed;

        public LivePlayersManager(IBaseMediaSourceResolver resolver, IClientSdkFactory clientSdkFactory)
            : base(resolver, clientSdkFactory)
        {
            this.disposed = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                this.disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
