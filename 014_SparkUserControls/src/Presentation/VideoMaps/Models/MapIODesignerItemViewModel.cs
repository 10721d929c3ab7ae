/*
 * Keeps a map icon for an I/O sensor in step with the auxiliary output it points to, exposing
 * connection, expiry, on/off status and a tooltip for binding. Initialize stores the sensor and
 * layer, then queues work on the dispatcher that runs base initialization and the private
 * Initialize, which looks up the output, subscribes to its active-state events and to its parent
 * device's connection events, and derives the starting state. Resource appear and expire
 * notifications for the same output ID re-run initialization or mark the icon expired. Clicks go
 * through SwitchStatusAuxOutput, and Dispose detaches both event handlers.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.VideoMaps.Models {
    public class MapIODesignerItemViewModel : MapDeviceBaseDesignerItemViewModel, IDisposable {
        private readonly IClientSdk clientSdk;
        private bool disposed;
        private IAuxOutput AuxOutputResource;
        private IDevice parentDevice;

        private IMapIOSensor sensor;
        private IMapLayerViewModel parent;

        public MapIODesignerItemViewModel(IMessageBroker broker, IViewModelResolver viewModelResolver, ISmartDispatcher dispatcher, IClientSdkFactory clientSdkFactory, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory) : base(broker, viewModelResolver, dispatcher, clientSdkFactory, systemTouchSupported, commonSettingsFactory) {
            // The SDK instance is kept for the lifetime of the view model because the private
            // Initialize uses it on every re-initialization.
            clientSdk = clientSdkFactory.Create();
            disposed = false;
            // Starting state is "not connected" until the output has been resolved.
            SetInitialPropertyValue(() => IsConnected, false);
            SetInitialPropertyValue(() => Tooltip, Strings.DeviceNotConnected);
            SetInitialPropertyValue(() => RotateGripColor, Colors.White);

            // Whenever the output becomes expired, its on/off status is forced off, so an expired
            // icon never shows as active.
            GetPropertyMetadata(() => IsExpiredRelatedResource).OnChanged(
                pcv => {
                    if (pcv.NewValue) {
                        StatusAuxOutput = false;
                    }
                }
                );

            // An expired resource takes precedence over the connection state when the tooltip is
            // chosen.
            GetPropertyMetadata(() => IsConnected).OnChanged(
                pcv => {
                    if (IsExpiredRelatedResource) {
                        Tooltip = Strings.ResourceExpired;
                    }
                    else {
                        if (pcv.NewValue) {
                            Tooltip = Strings.DeviceConnected;
                        }
                        else {
                            Tooltip = Strings.DeviceDisconnected;
                        }
                    }
                }
                );
        }

        /// <summary>
        /// A null sensor or layer makes this a silent no-op, leaving any earlier state in place.
        /// The two arguments are kept so that ClientSdk_OnResourceAppear can run initialization
        /// again later.
        /// </summary>
        public void Initialize(IMapIOSensor sensor, IMapLayerViewModel parent) {
            if (sensor == null || parent == null) {
                return;
            }
            this.sensor = sensor;
            this.parent = parent;

            // The work is queued on the dispatcher together with a !disposed condition, so that
            // base initialization and property changes happen there.
            dispatcher.SafeAccessAsync(
            () => {
                base.Initialize(sensor, parent, AlarmMode.Normal);
                Initialize();
            },
            (() => !disposed));
        }

        /// <summary>
        /// This can run many times, for example after a resource reappears, so each handler is
        /// detached from the old output before the new one is attached. Otherwise, events would be
        /// handled twice.
        /// </summary>
        private void Initialize() {
            if (AuxOutputResource != null)
                AuxOutputResource.OnIsActiveStatusChanged -= MapIODesignerItemViewModel_OnIsActiveStatusChanged;

            AuxOutputResource = clientSdk.GetResource<IAuxOutput>(((IMapIOSensor)Resource).AuxOutputID);
            if (AuxOutputResource != null) {
                AuxOutputResource.OnIsActiveStatusChanged += MapIODesignerItemViewModel_OnIsActiveStatusChanged;

                // The parent device can change between runs, so it is swapped the same way as the
                // output subscription.
                if (parentDevice != null)
                    parentDevice.OnDeviceConnectedStatusChanged -= AuxOutputResource_OnDeviceConnectedStatusChanged;

                parentDevice = AuxOutputResource.ParentDevice;

                if (parentDevice != null)
                    parentDevice.OnDeviceConnectedStatusChanged += AuxOutputResource_OnDeviceConnectedStatusChanged;

                // The output counts as connected only if it is connected and its parent device is
                // either missing or connected. For example, an output that reports connected on a
                // disconnected device gives false.
                IsConnected = AuxOutputResource.IsConnected && (parentDevice == null || parentDevice.IsDeviceConnected);
                IsExpiredRelatedResource = false;

                // The initial status is on only if the output is both connected and active.
                SetInitialPropertyValue(() => StatusAuxOutput, IsConnected && AuxOutputResource.IsActive);

                // The tooltip is set explicitly here because the IsConnected change handler may
                // have run while IsExpiredRelatedResource still held its old value.
                Tooltip = IsConnected ? Strings.DeviceConnected : Strings.DeviceDisconnected;
            }
            else {
                SetInitialPropertyValue(() => StatusAuxOutput, false);

                IsConnected = false;
                IsExpiredRelatedResource = true;
                Tooltip = Strings.ResourceExpired;
            }
        }

        protected override void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e) {
            var resource = e.Resource as IAuxOutput;
            // Only an auxiliary output whose Uid matches this sensor's AuxOutputID triggers a
            // rebuild. If no sensor is stored, the ?. yields null and nothing matches.
            if (resource != null && resource.Uid == sensor?.AuxOutputID) {
                Initialize(sensor, parent);
            }
        }

        protected override void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e) {
            var resource = e.Resource as IAuxOutput;
            if (resource != null && resource.Uid == sensor?.AuxOutputID) {
                // Setting the expired flag also clears StatusAuxOutput through the handler
                // registered in the constructor.
                dispatcher.SafeAccessAsync(
                () => {
                    IsExpiredRelatedResource = true;
                    Tooltip = Strings.ResourceExpired;
                    OnPropertyChanged(() => IsExpiredRelatedResource);
                },
                (() => !disposed));
            }
        }

        /// <summary>
        /// The device event's new value replaces IsConnected directly. On reconnect, the status is
        /// read back from the output's IsActive.
        /// </summary>
        void AuxOutputResource_OnDeviceConnectedStatusChanged(object sender, BooleanStatusEventArgs e) {
            dispatcher.SafeAccessAsync(
            () => {
                IsConnected = e.NewValue;
                if (!IsConnected)
                    StatusAuxOutput = false;
                else {
                    StatusAuxOutput = AuxOutputResource.IsActive;
                }
                OnPropertyChanged(() => IsConnected);
            },
            (() => !disposed));
        }

        /// <summary>
        /// Mirrors the output's active state into StatusAuxOutput and raises change notification
        /// explicitly.
        /// </summary>
        void MapIODesignerItemViewModel_OnIsActiveStatusChanged(object sender, BooleanStatusEventArgs e) {
            StatusAuxOutput = e.NewValue;
            OnPropertyChanged(() => StatusAuxOutput);
        }

        /// <summary>
        /// Switching is offered only while the item is not disposed and not selectable.
        /// </summary>
        public bool CanSwitchStatusAuxOutput => !disposed && !IsSelectable;

        /// <summary>
        /// The checks run in a fixed order. An expired output reports first and a disconnected one
        /// second, each through a broadcast info box followed by a return. Only after both pass is
        /// the status toggled locally and sent: false becomes true, then SetActive(true) is called.
        /// </summary>
        public void SwitchStatusAuxOutput(PreviewMouseLeftButtonDownBehaviourArgs args) {
            if (IsExpiredRelatedResource) {
                var msg = new ShowMetroMessageBoxInsideWindow(Strings.MapRelatedIORemoved, Strings.Info, MessageBoxButton.OK, MessageBoxImage.Information);
                broker.Broadcast(this, msg);
                return;
            }

            if (!IsConnected) {
                var msg = new ShowMetroMessageBoxInsideWindow(Strings.MapRelatedIODisconnected, Strings.Info, MessageBoxButton.OK, MessageBoxImage.Information);
                broker.Broadcast(this, msg);
                return;
            }

            if (!disposed && AuxOutputResource != null) {
                StatusAuxOutput = !StatusAuxOutput;
                AuxOutputResource.SetActive(StatusAuxOutput);
            }
        }

        public bool StatusAuxOutput {
            get { return GetPropertyValue(() => StatusAuxOutput); }
            set { SetPropertyValue(() => StatusAuxOutput, value); }
        }

        public bool IsConnected {
            get { return GetPropertyValue(() => IsConnected); }
            set { SetPropertyValue(() => IsConnected, value); }
        }

        public bool IsExpiredRelatedResource {
            get { return GetPropertyValue(() => IsExpiredRelatedResource); }
            set { SetPropertyValue(() => IsExpiredRelatedResource, value); }
        }

        public string Tooltip {
            get { return GetPropertyValue(() => Tooltip); }
            set { SetPropertyValue(() => Tooltip, value); }
        }

        /// <summary>
        /// Handlers are detached only once and only on an explicit dispose. The disposed flag is
        /// set in both cases, and base.Dispose is called on every call.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (!disposed) {
                if (disposing) {
                    if (AuxOutputResource != null)
                        AuxOutputResource.OnIsActiveStatusChanged -= MapIODesignerItemViewModel_OnIsActiveStatusChanged;

                    if (parentDevice != null)
                        parentDevice.OnDeviceConnectedStatusChanged -= AuxOutputResource_OnDeviceConnectedStatusChanged;
                }
                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
