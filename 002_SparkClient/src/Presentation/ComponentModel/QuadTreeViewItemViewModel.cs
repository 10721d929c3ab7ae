/*
 * Models a quad (a grid layout of tiles) as a tree node, with an icon and an error flag.
 * Initialize(IQuad) detaches the handlers of the previous quad and its tiles and swaps in the new
 * quad. It then resolves each tile's content through the SDK and subscribes to the connection
 * events of each video input's parent device or map layer. The Uids of disconnected items are kept
 * in one set, and IsInError is true whenever that set is non-empty. Quad change and reappear
 * events rebuild this state on the dispatcher. Selecting the node broadcasts an activation
 * request, and Dispose detaches every handler and sets a flag that stops queued updates.
 */
using log4net;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows;
using System.Windows.Media;
using Spark.Client;
using Spark.Client.Sdk;
using Spark.Client.Messaging;
using Spark.Utils;
using Spark.Utils.Services;
using Spark.DAL;

using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;

namespace Spark.Client.Presentation.ComponentModel
{
    public class QuadTreeViewItemViewModel : HierarchicalTreeViewItemViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(QuadTreeViewItemViewModel));

        /// <summary>
        /// Created once in the constructor and used to resolve each tile's ContentUid to a
        /// resource.
        /// </summary>
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// Video inputs whose parent devices have handlers attached. They are kept so those
        /// handlers can be detached on reinitialization, expiry or dispose.
        /// </summary>
        private List<IVideoInput> tilesVideoInputs;
        /// <summary>
        /// Map layers with handlers attached, kept for the same reason as the video inputs.
        /// </summary>
        private List<IMapLayer> tilesMapLayers;
        /// <summary>
        /// Uids of items that are currently disconnected: the parent device Uid for a video input,
        /// the layer's own Uid for a map layer. Because it is a set, repeated notifications for one
        /// item count once.
        /// </summary>
        private ISet<Guid> itemsInError;
        /// <summary>
        /// Set by Dispose. The selection setter and the queued dispatcher work check it, so nothing
        /// updates after disposal.
        /// </summary>
        private bool disposed;

        public QuadTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported
            , IClientSdkFactory clientSdkFactory, ICommonSettingsFactory commonSettingsFactory) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            clientSdk = clientSdkFactory.Create();

            tilesVideoInputs = new List<IVideoInput>();
            tilesMapLayers = new List<IMapLayer>();
            itemsInError = new HashSet<Guid>();

            disposed = false;

            SetInitialPropertyValue(() => Quad, () => default(IQuad));
            SetInitialPropertyValue(() => QuadIconTemplate, () => default(StreamGeometry));

            // Refreshes the icon whenever Quad changes, so a new rows-by-columns layout shows at
            // once.
            GetPropertyMetadata(() => Quad).OnChanged(p =>
            {
                UpdateQuadIconTemplate();
            });
        }


        public void Initialize(HierarchicalTreeViewItemViewModel parent, IQuad quad)
        {
            Initialize(parent, quad, Guid.Empty);
        }

        public void Initialize(HierarchicalTreeViewItemViewModel parent, IQuad quad, Guid idItemToSelected)
        {
            // Quad-specific state is set up first, then the base receives the quad's name and Uid.
            Initialize(quad);
            Initialize(parent, quad.Name, quad.Uid, idItemToSelected);
        }

        private void Initialize(IQuad quad)
        {
            // Unsubscribes from the previous quad before replacing it. Otherwise its change events
            // would keep reinitializing this node.
            DetachQuadEventHandlers(Quad);

            Quad = quad;
            if (Quad != null)
            {
                Name = Quad.Name;
            }

            AttachQuadEventHandlers(Quad);

            // Called directly as well, so the icon is refreshed on every reinitialization whether
            // or not Quad's change handler runs.
            UpdateQuadIconTemplate();

            // Detaches using the old lists before they are cleared. Clearing first would lose the
            // references needed to unsubscribe.
            DetachTilesVideoInputsDevicesEventHandlers();
            DetachTilesMapLayerEventHandlers();
            tilesVideoInputs.Clear();
            tilesMapLayers.Clear();
            itemsInError.Clear();

            Quad.Tiles.ForEach(tile =>
                               {
                                   // With no SDK the lookup gives null. Null matches neither
                                   // branch below, so that tile is ignored.
                                   var resource = clientSdk?.GetResource(tile.ContentUid);

                                   if (resource is IVideoInput)
                                   {
                                       var videoInput = clientSdk?.GetResource<IVideoInput>(tile.ContentUid);

                                       // Video inputs without a parent device are not tracked,
                                       // because connection state is read from the parent device.
                                       if (videoInput != null && videoInput.ParentDevice != null)
                                       {
                                           tilesVideoInputs.Add(videoInput);
                                           AttachTilesVideoInputsDevicesEventHandlers(videoInput.ParentDevice);

                                           // Either flag being false counts as disconnected. Tiles
                                           // that share a device share one set entry. Example: two
                                           // tiles on device D that is offline give the set {D},
                                           // and one reconnect event for D empties it.
                                           if (!videoInput.ParentDevice.IsConnected || !videoInput.ParentDevice.IsDeviceConnected)
                                           {
                                               if (!itemsInError.Contains(videoInput.ParentDevice.Uid))
                                               {
                                                   itemsInError.Add(videoInput.ParentDevice.Uid);
                                               }

                                               UpdateIsInErrorState(true);
                                           }
                                           else
                                           {
                                               // A connected device does not force false. The flag
                                               // is recomputed from the set, so a failing tile seen
                                               // earlier keeps the quad in error.
                                               UpdateIsInErrorState(IsQuadInError());
                                           }
                                       }
                                   }
                                   else if (resource is IMapLayer)
                                   {
                                       var mapLayer = resource as IMapLayer;
                                       
                                       // A layer whose module is not connected is skipped
                                       // entirely: it is not tracked, subscribed or counted as in
                                       // error.
                                       if (mapLayer != null && mapLayer.Module.IsConnected)
                                       {
                                           tilesMapLayers.Add(mapLayer);
                                           AttachTilesMapLayerEventHandlers(mapLayer);

                                           if (!mapLayer.IsConnected)
                                           {
                                               if (!itemsInError.Contains(mapLayer.Uid))
                                               {
                                                   itemsInError.Add(mapLayer.Uid);
                                               }

                                               UpdateIsInErrorState(true);
                                           }
                                           else
                                           {
                                               UpdateIsInErrorState(IsQuadInError());
                                           }
                                       }
                                   }
                               });
        }


        public override bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // Only a real change notifies and broadcasts, so setting true twice sends one
                // activation. After disposal, selection is ignored.
                if (!disposed && isSelected != value)
                {
                    this.isSelected = value;
                    OnPropertyChanged(() => IsSelected);

                    if (value)
                    {
                        // ExportPlayer mode adds PlaybackOnly = true. Every other mode sends the
                        // same request without it. Both carry the keyboard Uid from common
                        // settings.
                        switch (Spark.Client.Utils.CommandLineHelpers.BootConfiguration.BootMode)
                        {
                            case Spark.Client.Utils.CommandLineHelpers.ApplicationBootMode.ExportPlayer:
                                this.broker.Broadcast(this, new ActivateQuadViewRequested
                                {
                                    Quad = this.Quad,
                                    PlaybackOnly = true,
                                    SelectedControlKeyboardUid = commonSettings.ControlKeyboardUid
                                });
                                break;
                            case Spark.Client.Utils.CommandLineHelpers.ApplicationBootMode.Full:
                            case Spark.Client.Utils.CommandLineHelpers.ApplicationBootMode.SingleCamera:
                            case Spark.Client.Utils.CommandLineHelpers.ApplicationBootMode.Dashboard:
                            default:
                                this.broker.Broadcast(this, new ActivateQuadViewRequested
                                {
                                    Quad = this.Quad,
                                    SelectedControlKeyboardUid = commonSettings.ControlKeyboardUid
                                });
                                break;
                        }
                    }
                }
            }
        }


        public IQuad Quad
        {
            get
            {
                return GetPropertyValue(() => Quad);
            }
            protected set
            {
                SetPropertyValue(() => Quad, value);
            }
        }

        public StreamGeometry QuadIconTemplate
        {
            get { return GetPropertyValue(() => QuadIconTemplate); }
            protected set { SetPropertyValue(() => QuadIconTemplate, value); }
        }


        public void UpdateQuadIconTemplate()
        {
            if (Quad != null)
            {
                // The resource key is built from the layout: 2 rows and 3 columns give
                // "SrkGeometryQuad2x3". If no such resource exists, the icon keeps its previous
                // value.
                var geometryResourceName = string.Format("SrkGeometryQuad{0}x{1}", Quad.Rows, Quad.Columns);

                var resources = Application.Current.Resources;

                if (resources.Contains(geometryResourceName))
                {
                    QuadIconTemplate = (StreamGeometry)resources[geometryResourceName];
                }
            }
        }

        private bool IsQuadInError()
        {
            return itemsInError.Count > 0;
        }

        /// <summary>
        /// Adds or removes the Uid and then recomputes the quad's error state from the whole set.
        /// Removing a Uid that is not in the set changes nothing.
        /// </summary>
        private void SetDeviceInErrorState(Guid deviceId, bool isInErrorNewState)
        {
            if (isInErrorNewState)
            {
                if (!itemsInError.Contains(deviceId))
                {
                    itemsInError.Add(deviceId);
                }
            }
            else
            {
                itemsInError.Remove(deviceId);
            }

            bool newQuadErrorState = IsQuadInError();

            UpdateIsInErrorState(newQuadErrorState);
        }

        private void UpdateIsInErrorState(bool newState)
        {
            // The assignment is queued on the dispatcher. The second delegate states when it
            // applies: the node is not disposed and the value actually differs.
            dispatcher.SafeAccessAsync(() =>
            {
                IsInError = newState;
            }, () => !disposed && IsInError != newState);
        }

        private void AttachTilesVideoInputsDevicesEventHandlers(IDevice device)
        {
            if (device != null)
            {
                // Devices and map layers share this connection handler. It reads the Uid and
                // IsConnected from the event's entity, which matches the keys stored in
                // itemsInError.
                device.OnIsConnectedChanged += ParentDevice_OnConnected;
                device.OnDeviceConnectedStatusChanged += ParentDevice_OnDeviceConnectedStatusChanged;
                device.OnResourceExpire += ParentDevice_OnResourceExpire;
            }
        }

        private void AttachTilesMapLayerEventHandlers(IMapLayer mapLayer)
        {
            if (mapLayer != null)
            {
                mapLayer.OnIsConnectedChanged += ParentDevice_OnConnected;
                mapLayer.OnResourceExpire += ParentDevice_OnResourceExpire;
            }
        }

        private void DetachTilesMapLayerEventHandlers(IMapLayer mapLayer)
        {
            if (mapLayer != null)
            {
                mapLayer.OnIsConnectedChanged -= ParentDevice_OnConnected;
                mapLayer.OnResourceExpire -= ParentDevice_OnResourceExpire;
            }
        }

        private void DetachTilesVideoInputsDevicesEventHandlers(IDevice device)
        {
            if (device != null)
            {
                device.OnIsConnectedChanged -= ParentDevice_OnConnected;
                device.OnDeviceConnectedStatusChanged -= ParentDevice_OnDeviceConnectedStatusChanged;
                device.OnResourceExpire -= ParentDevice_OnResourceExpire;
            }
        }

        private void DetachTilesVideoInputsDevicesEventHandlers()
        {
            // Only unsubscribes. Callers clear the lists themselves afterwards.
            tilesVideoInputs.ForEach(vi => DetachTilesVideoInputsDevicesEventHandlers(vi.ParentDevice));
        }

        private void DetachTilesMapLayerEventHandlers()
        {
            tilesMapLayers.ForEach(map => DetachTilesMapLayerEventHandlers(map));
        }

        private void ParentDevice_OnConnected(object sender, EntityEventArgs e)
        {
            // A disconnected entity is added to the error set, and a connected one is removed.
            SetDeviceInErrorState(e.Entity.Uid, !e.Entity.IsConnected);
        }

        private void ParentDevice_OnDeviceConnectedStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            // Keyed by the status owner's Uid, so a device's two connection events update the same
            // entry.
            SetDeviceInErrorState(e.Status.OwnerUid, !e.NewValue);
        }

        /// <summary>
        /// An expired item is no longer tracked, and its error entry is cleared so that a vanished
        /// item cannot hold the quad in error.
        /// </summary>
        private void ParentDevice_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            var resource = e.Resource;

            if (resource != null
                && resource is IVideoInput)
            {
                var videoInput = resource as IVideoInput;
                // The stored reference is found by Uid rather than by object reference. The error
                // entry is then cleared by its parent's Uid.
                var videoInputReference = tilesVideoInputs.FirstOrDefault(vi => vi.Uid == videoInput.Uid);

                if (videoInputReference != null)
                {
                    DetachTilesVideoInputsDevicesEventHandlers(videoInputReference.ParentDevice);
                    tilesVideoInputs.Remove(videoInputReference);
                    SetDeviceInErrorState(videoInputReference.ParentUid, false);
                }
            }
            else if (resource != null
               && resource is IMapLayer)
            {
                var maplayer = resource as IMapLayer;
                var maplayerReference = tilesMapLayers.FirstOrDefault(vi => vi.Uid == maplayer.Uid);

                if (maplayerReference != null)
                {
                    DetachTilesMapLayerEventHandlers(maplayerReference);
                    tilesMapLayers.Remove(maplayerReference);
                    SetDeviceInErrorState(maplayerReference.Uid, false);
                }
            }
        }

        /// <summary>
        /// Listens for resources appearing on the quad's Parent, or on its Module when it has no
        /// parent. A reloaded quad with the same Uid can then rebuild this node.
        /// </summary>
        private void AttachQuadEventHandlers(IQuad quad)
        {
            if (quad != null)
            {
                quad.OnResourceChanged += Quad_OnResourceChanged;

                if (quad.Parent != null)
                {
                    quad.Parent.OnResourceAppear += QuadParent_OnResourceAppear;
                }
                else if (quad.Module != null)
                {
                    quad.Module.OnResourceAppear += QuadParent_OnResourceAppear;
                }
            }
        }

        private void DetachQuadEventHandlers(IQuad quad)
        {
            if (quad != null)
            {
                quad.OnResourceChanged -= Quad_OnResourceChanged;

                // Picks the event source to unsubscribe from by the same parent-or-module choice
                // as the attach step.
                if (quad.ParentUid != Guid.Empty && quad.Parent != null)
                {
                    quad.Parent.OnResourceAppear -= QuadParent_OnResourceAppear;
                }
                else if (quad.Module != null)
                {
                    quad.Module.OnResourceAppear -= QuadParent_OnResourceAppear;
                }
            }
        }

        private void QuadParent_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            //Installing the eventual new quad layout.
            // when a pared is locally created, the appear event is called as bootstrapping process and the quad is good 

            var newQuad = e.Resource as IQuad;

            // Reacts only to a quad that was not created locally and has the same Uid as the
            // current one. The rebuild runs on the dispatcher and is skipped after disposal.
            if (newQuad != null && !newQuad.IsLocallyCreated &&
                this.Quad != null &&
                this.Quad.Uid == e.Resource.Uid)
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    Initialize(newQuad);
                }, () => !disposed);
            }
        }

        private void Quad_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            // A resource that is not a quad gives null, and the guard condition then skips the
            // rebuild.
            var q = e.Resource as IQuad;

            dispatcher.SafeAccessAsync(() =>
            {
                Initialize(q);
            }, () => !disposed && q != null);
        }
        #region HierarchicalTreeViewItemViewModel implementation

        /// <summary>
        /// Receives changed items cascaded through the hierarchy. Only a quad rebuilds this node;
        /// other resource types are ignored.
        /// </summary>
        protected override void CascadeNotificationHierarchicalItemChanged(IResource hierarchicalItem)
        {
            var quad = hierarchicalItem as IQuad;

            if (quad != null)
            {
                Initialize(quad);
            }
        }

        #endregion

        #region IDisposable implementation

        /// <summary>
        /// Handlers are detached only when disposing is true, but the flag is set either way so
        /// that queued work stops. The base is always called, even on a repeated Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DetachQuadEventHandlers(Quad);
                    DetachTilesVideoInputsDevicesEventHandlers();
                    DetachTilesMapLayerEventHandlers();
                    tilesVideoInputs.Clear();
                    tilesMapLayers.Clear();
                    itemsInError.Clear();
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion
    }
}
