/*
 * Builds clients by resolving them from a Castle Windsor container, whose components it registers
 * through a fixed list of installers when constructed. Create reaches a protocol client through
 * CreateCore, while export clients are resolved separately. Both kinds are appended to the shared
 * clients list under the base class's write lock and handed back to the container on release.
 */
using Castle.Windsor;

using Spark.Protocol.Interop;

using Spark.Client.Sdk.Installers;
using Spark.Client.Sdk.Protocol;
using Spark.Client.Sdk.Protocol.Installers;
using Spark.Client.Sdk.Export;

namespace Spark.Client.Sdk.Factories
{
    public class ClientSdkFactory : AbstractClientSdkFactory
    {
        /// <summary>
        /// The caller's container: the installers run against it in the constructor, and every
        /// client is resolved from it and released to it.
        /// </summary>
        private readonly IWindsorContainer container;
        /// <summary>
        /// Separate from the base class's private flag; it guards only this class's Dispose body.
        /// </summary>
        private bool disposed;

        public ClientSdkFactory(IWindsorContainer container)
        {
            this.container = container;

            //All installers are installed in the order specified ...
            this.container.Install(new FactoriesInstaller(),
                                   new ClientInstaller(),
                                   new BaseMediaSourceResolverInstaller(),
                                   new LivePlayersManagerInstaller(),
                                   new ControlKeyboardsInstaller(),
                                   new AlarmsManagerInstaller());

            disposed = false;
        }

        /// <summary>
        /// Because of this, Create() and Create(Guid) always yield a SparkProtocolClientSdk.
        /// </summary>
        protected override IClientSdk CreateCore()
        {
            //Just creating standard protocol client ...
            return (CreateProtocolCore());
        }

        protected override IClientSdk CreateProtocolCore()
        {
            // Runs under the base write lock. Adding the client to clients is what lets Create()
            // and Create(Guid) return it later.
            SparkProtocolClientSdk clientSdk = container.Resolve<SparkProtocolClientSdk>();
            clients.Add(clientSdk);

            return (clientSdk);
        }

        protected override IClientSdk CreateExportCore()
        {
            ExportClientSdk clientSdk = container.Resolve<ExportClientSdk>();
            clients.Add(clientSdk);

            return (clientSdk);
        }

        protected override void ReleaseCore()
        {
            // Takes the write lock itself because Dispose calls this method without holding it.
            clientsLock.EnterWriteLock();
            try
            {
                // This is the List<T>.ForEach instance method, which C# picks over the IEnumerable
                // extension of the same name.
                clients.ForEach(c => container.Release(c));
                clients.Clear();
            }
            finally
            {
                clientsLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// On the first call the order is: release all clients, call Sys.Quit, then mark this class
        /// disposed. The base Dispose then calls ReleaseCore again, finds the list empty and
        /// disposes the lock. Sys.Quit runs whether or not disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    //Release managed resources ...
                    ReleaseCore();
                }

                //Release unmanaged resources ...
                Sys.Quit();

                disposed = true;
            }

            //Base class...
            base.Dispose(disposing);
        }
    }
}
