using Spark.Client.Sdk;
using Spark.Utils;
using Spark.Utils.Services;
using System;
using Spark.UserControls.Messaging;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation
{

    /// <summary>
    /// WaitingForResourceTileViewModel
    /// </summary>
    public class WaitingForResourceTileViewModel : AbstractDockableViewModel
    {
        private readonly IClientSdk clientSdk;

        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="WaitingForResourceTileViewModel" /> class.
        /// </summary>
        /// <param name="broker">broker</param>
        /// <param name="dispatcher">dispatcher</param>
        /// <param name="systemTouchSupported">systemTouchSupported</param>
        /// <param name="clientSdkFactory">clientSdkFactory</param>
        /// <param name="commonSettingsFactory">commonSettingsFactory</param>
        public WaitingForResourceTileViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IClientSdkFactory clientSdkFactory, Spark.DAL.ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            clientSdk = clientSdkFactory.Create();
            clientSdk.OnResourceAppear += ClientSdk_OnResourceAppear;

            disposed = false;

            SetInitialPropertyValue(() => TileIndex, (ushort)0);
            SetInitialPropertyValue(() => ResourceUid, Guid.Empty);
        }

        /// <summary>
        /// Initializes the specified tile index.
        /// </summary>
        /// <param name="tileIndex">Index of the tile.</param>
        /// <param name="resourceUid">The resource UID.</param>
        public void Initialize(ushort tileIndex, Guid resourceUid)
        {
            TileIndex = tileIndex;
            ResourceUid = resourceUid;

            var resource = clientSdk.GetResource(ResourceUid);
            if (resource != null)
            {
                broker.Broadcast(this, new QaudTileContentUidAppeared(TileIndex, resource));
            }
        }

        /// <summary>
        /// TileIndex
        /// </summary>
        public ushort TileIndex
        {
            get
            {
                return GetPropertyValue(() => TileIndex);
            }

            private set
            {
                SetPropertyValue(() => TileIndex, value);
            }
        }

        /// <summary>
        /// ResourceUid
        /// </summary>
        public Guid ResourceUid
        {
            get
            {
                return GetPropertyValue(() => ResourceUid);
            }

            private set
            {
                SetPropertyValue(() => ResourceUid, value);
            }
        }

        /// <summary>
        /// Clients the SDK_ on resource appear.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ResourceEventArgs" /> instance containing the event data.</param>
        private void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            if (e.Resource.Uid == ResourceUid && !e.Resource.IsLocallyCreated)
            {
                broker.Broadcast(this, new QaudTileContentUidAppeared(TileIndex, e.Resource));
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    clientSdk.OnResourceAppear -= ClientSdk_OnResourceAppear;
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
