/*
 * A tree-view item view model that mirrors one device entity. Initialize takes the entity, copies
 * its name and IP address, works out the connected state and builds one child view model for each
 * video input and each aux output. Assigning Device moves the five device event subscriptions from
 * the old device to the new one through the property's change callback. The device event handlers
 * queue their work through dispatcher.SafeAccessAsync with a guard that skips it once this
 * instance is disposed, and that work adds, removes, refreshes or reconnects children. Dispose
 * unsubscribes from the current device before the base class is disposed.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Spark.Cameras;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;

namespace Spark.Client.Presentation.ComponentModel
{
    public class DeviceViewModel : HierarchicalDeviceTreeViewItemViewModel
    {
        /// <summary>
        /// Creates the VideoInputViewModel and AuxOutputViewModel children, both when the list is
        /// first built and when a device announces a new resource.
        /// </summary>
        private readonly IViewModelResolver viewModelResolver;
        /// <summary>
        /// Set once in Dispose. Every queued dispatcher action is guarded by !disposed, so work
        /// queued before disposal is skipped if it runs afterwards.
        /// </summary>
        private bool disposed;

        public DeviceViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver
                                , ICommonSettingsFactory commonSettingsFactory) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;
            this.viewModelResolver = viewModelResolver;
            
            SetInitialPropertyValue(() => Device, () => null);
            SetInitialPropertyValue(() => IpAddress, string.Empty);
            SetInitialPropertyValue(() => FriendlyName, string.Empty);
            SetInitialPropertyValue(() => ProductName, string.Empty);
            SetInitialPropertyValue(() => ModelName, string.Empty);
            SetInitialPropertyValue(() => SerialNumber, Guid.Empty);
            // AuthenticationRequired starts true, and nothing in this class changes it.
            SetInitialPropertyValue(() => AuthenticationRequired, true);

            // Detaching before attaching moves the handlers from the old device to the new one.
            // Both helpers ignore null, so a change from or to null only does one half.
            GetPropertyMetadata(() => Device).OnChanged(pvc =>
                                                            {
                                                                DetachDeviceEventHandlers(pvc.OldValue);
                                                                AttachDeviceEventHandlers(pvc.NewValue);
                                                            });
        }

        public IDevice Device
        {
            get { return GetPropertyValue(() => Device); }
            set { SetPropertyValue(() => Device, value); }
        }

        public bool IsCreatedFromEntityReference
        {
            get { return GetPropertyValue(() => IsCreatedFromEntityReference); }
            set { SetPropertyValue(() => IsCreatedFromEntityReference, value); }
        }

        public bool AuthenticationRequired
        {
            get { return GetPropertyValue(() => AuthenticationRequired); }
            set { SetPropertyValue(() => AuthenticationRequired, value); }
        }

        public string IpAddress
        {
            get { return GetPropertyValue(() => IpAddress); }
            set { SetPropertyValue(() => IpAddress, value); }
        }

        public string FriendlyName
        {
            get { return GetPropertyValue(() => FriendlyName); }
            set { SetPropertyValue(() => FriendlyName, value); }
        }

        public string ProductName
        {
            get { return GetPropertyValue(() => ProductName); }
            set { SetPropertyValue(() => ProductName, value); }
        }

        public string ModelName
        {
            get { return GetPropertyValue(() => ModelName); }
            set { SetPropertyValue(() => ModelName, value); }
        }

        public Guid SerialNumber
        {
            get { return GetPropertyValue(() => SerialNumber); }
            set { SetPropertyValue(() => SerialNumber, value); }
        }

        public override void Initialize(HierarchicalDeviceTreeViewItemViewModel parent, IEntity entity)
        {
            base.Initialize(parent, entity);

            // An entity that is not an IDevice leaves Device null. The IP address is then cleared,
            // IsConnected becomes false and no children are created.
            Device = entity as IDevice;

            // Also called from Device_OnResourceChanged. A null device keeps the current Name but
            // clears IpAddress, and the icon is still looked up for null.
            InitializeDeviceProperties(Device);
            EvaluateIsConnected();

            // Runs after Device is assigned because CreateChildrenList reads the Device property.
            CreateChildrenList();
        }

        private void InitializeDeviceProperties(IDevice device)
        {
            if (device != null)
            {
                Name = device.Name;
                IpAddress = device.Ip.IpAddress;
            }
            else
            {
                IpAddress = String.Empty;
            }
            
            // Refresh the camera icon every time our resource changes
            Icon = SupportedCameras.GetCameraIcon(device);
        }

        /// <summary>
        /// Video inputs are added before aux outputs. If the resolver returns null for an item,
        /// that item gets no child.
        /// </summary>
        protected override void CreateChildrenList()
        {
            if (Device != null)
            {
                Device.VideoInputs.ForEach(vi =>
                                {
                                    var videoInput = viewModelResolver.GetViewModel<VideoInputViewModel>();
                                    if (videoInput != null)
                                    {
                                        videoInput.Initialize(this, vi);
                                        Children.Add(videoInput);
                                    }
                                });

                Device.AuxOutputs.ForEach(vi =>
                {
                    var auxOutput = viewModelResolver.GetViewModel<AuxOutputViewModel>();
                    if (auxOutput != null)
                    {
                        auxOutput.Initialize(this, vi);
                        Children.Add(auxOutput);
                    }
                });
            }
        }

        /// <summary>
        /// The queued action re-evaluates the connected state and copies
        /// IsCreatedFromEntityReference from the event's entity, not from Device.
        /// </summary>
        protected override void EntityView_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            // This check is necessary because updates from the device may still
            // arrive after the device was removed from the configuration.
            if (Device != null)
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    EvaluateIsConnected();
                    IsCreatedFromEntityReference = e.Entity.IsCreatedFromEntityReference;
                }, () => !disposed);
            }
        }

        /// <summary>
        /// The handlers attached here must match the ones removed in DetachDeviceEventHandlers, or
        /// a replaced device would keep calling into this view model.
        /// </summary>
        private void AttachDeviceEventHandlers(IDevice device)
        {
            if (device != null)
            {
                device.OnResourceAppear += Device_OnResourceAppear;
                device.OnResourceChanged += Device_OnResourceChanged;
                device.OnResourceExpire += Device_OnResourceExpire;
                device.OnDeviceConnectedStatusChanged += Device_OnDeviceConnectedStatusChanged;
                device.OnDeviceUnavailableStatusChanged += Device_OnDeviceUnavailableStatusChanged;
            }
        }

        private void DetachDeviceEventHandlers(IDevice device)
        {
            if (device != null)
            {
                device.OnResourceAppear -= Device_OnResourceAppear;
                device.OnResourceChanged -= Device_OnResourceChanged;
                device.OnResourceExpire -= Device_OnResourceExpire;
                device.OnDeviceConnectedStatusChanged -= Device_OnDeviceConnectedStatusChanged;
                device.OnDeviceUnavailableStatusChanged -= Device_OnDeviceUnavailableStatusChanged;
            }
        }

        /// <summary>
        /// Only resources that were not created locally produce a child. The child is created and
        /// initialized right away, and only the Children.Add is deferred to the dispatcher, so a
        /// child whose add runs after disposal is never added.
        /// </summary>
        private void Device_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            var vi = e.Resource as IVideoInput;
            if (vi != null && !e.Resource.IsLocallyCreated)
            {
                var videoInputVm = viewModelResolver.GetViewModel<VideoInputViewModel>();
                videoInputVm.Initialize(this, vi);

                dispatcher.SafeAccessAsync(() => Children.Add(videoInputVm), () => !disposed);
            }
            else if (e.Resource is IAuxOutput && !e.Resource.IsLocallyCreated)
            {
                var auxOutput = viewModelResolver.GetViewModel<AuxOutputViewModel>();
                auxOutput.Initialize(this, e.Resource);

                dispatcher.SafeAccessAsync(() => Children.Add(auxOutput), () => !disposed);
            }
        }

        private void Device_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            // Changes made locally are ignored.
            if (!e.Resource.IsLocallyChanged)
            {
                // The resource is cast to IDevice. If the cast fails, null is passed, which clears
                // IpAddress and looks up the icon for null.
                dispatcher.SafeAccessAsync(() => InitializeDeviceProperties(e.Resource as IDevice), () => !disposed);
            }
        }

        private void Device_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            // remove sub-items
            if (e.Resource is IVideoInput || e.Resource is IAuxOutput)
            {
                // Only removals that were not made locally are handled here.
                if (!e.Resource.IsLocallyRemoved)
                {
                    dispatcher.SafeAccessAsync(() =>
                    {
                        // Children are matched by Uid and only the first match is removed. If no
                        // child matches, for example because it was already removed, nothing
                        // happens.
                        var vi = Children.FirstOrDefault(c => c.Uid == e.Resource.Uid);
                        if (vi != null)
                        {
                            Children.Remove(vi);
                            // The child is disposed after it is taken out of the collection.
                            vi.Dispose();
                        }
                    }, () => !disposed);
                }
            }
        }

        private void Device_OnDeviceConnectedStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            // this check is here for reasons explained in EntityView_OnIsConnectedChanged(object sender, EntityEventArgs e)
            if (Device != null)
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    EvaluateIsConnected();
                    // Each child gets the same IsConnected value that was just computed for the
                    // device.
                    Children.ForEach(vi => vi.IsConnected = IsConnected);
                }, () => !disposed);
            }
        }

        private void Device_OnDeviceUnavailableStatusChanged(object sender, EventArgs e)
        {
            // this check is here for reasons explained in EntityView_OnIsConnectedChanged(object sender, EntityEventArgs e)
            if (Device != null)
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    EvaluateIsConnected();
                    // Same work as the connected-status handler, because being unavailable also
                    // feeds into EvaluateIsConnected.
                    Children.ForEach(vi => vi.IsConnected = IsConnected);
                }, () => !disposed);
            }
        }

        private void EvaluateIsConnected()
        {
            // this check is here for reasons explained in EntityView_OnIsConnectedChanged(object sender, EntityEventArgs e)
            if (Device != null)
            {
                // All three conditions must hold. For example, IsConnected true, IsDeviceConnected
                // true and IsDeviceUnavailable true give false.
                IsConnected = Device.IsConnected && Device.IsDeviceConnected && !Device.IsDeviceUnavailable;
            }
            else
            {
            	IsConnected = false;
            }
        }

        /// <summary>
        /// Event handlers are detached only when disposing is true. The disposed flag is set either
        /// way, so a second call skips straight to base.Dispose, which runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DetachDeviceEventHandlers(Device);
                }
                disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
