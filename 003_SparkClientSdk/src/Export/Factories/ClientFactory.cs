using Castle.Windsor;
using Spark.Utils.CryptoService;
using System;

namespace Spark.Client.Sdk.Export.Factories
{
    /// <summary>
    /// Factory for ClientSdk object of type ExportClientSdk
    /// </summary>
    internal class ClientFactory : IDisposable
    {
        #region Private & Protected Fields

        /// <summary>
        /// Reference to container
        /// </summary>
        private readonly IWindsorContainer container;

        /// <summary>
        /// Collection of disposable clients
        /// </summary>
        private DisposableItemsCollection clients;

        /// <summary>
        /// Indicates whether the object is disposed
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientFactory"/> class.
        /// </summary>
        public ClientFactory(IWindsorContainer container)
        {
            this.container = container;
            clients = new DisposableItemsCollection();
            disposed = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a new client sdk object.
        /// </summary>
        public ExportClientSdk Create()
        {
            var client = new ExportClientSdk(container.Resolve<ClientFactory>(), container.Resolve<NodesFactory>(), container.Resolve<ModulesFactory>(), container.Resolve<ResourcesFactory>(), container.Resolve<ISimmetricCryptoService>());
            clients.Add( client );
            return client;
        }

        /// <summary>
        /// Release the client
        /// </summary>
        public void Release(ExportClientSdk client)
        {
            if (client == null)
            {
                throw new ArgumentNullException("client");
            }

            clients.Remove(client);
        }

        #endregion

        #region Protected Methods

        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    clients.Dispose();
                }

                clients = null;

                disposed = true;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
