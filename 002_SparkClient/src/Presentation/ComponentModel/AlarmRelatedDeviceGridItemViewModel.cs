/*
 * Shows the device behind an alarm-related resource in a grid. Initialize resolves either a device
 * or a video input's parent device and copies its IP address, name and model into display
 * properties, falling back to Strings.Unknown. The Device property's change hook moves the two
 * connection event subscriptions from the old device to the new one, so replacing or clearing
 * Device detaches the old handlers. Status is computed on each read from the device's connection
 * flags, so the event handlers only raise its change notification on the dispatcher.
 */
using System.Linq.Expressions;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;


namespace Spark.Client.Presentation.ComponentModel
{
    public class AlarmRelatedDeviceGridItemViewModel : AbstractViewModel
    {
        #region private properties

        /// <summary>
        /// Set by Dispose. The dispatcher calls check it so that queued notifications are dropped
        /// after disposal.
        /// </summary>
        private bool disposed;

        #endregion

        #region constructors

        public AlarmRelatedDeviceGridItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;

            SetInitialPropertyValue(() => Device, () => null);
            SetInitialPropertyValue(() => IpAddress, Strings.Unknown);
            SetInitialPropertyValue(() => DeviceName, Strings.Unknown);
            SetInitialPropertyValue(() => ProductName, Strings.Unknown);

            GetPropertyMetadata(() => Device).OnChanged(
                pvc =>
                {
                    if (pvc.OldValue != null)
                    {
                        pvc.OldValue.OnDeviceConnectedStatusChanged -= Device_OnDeviceConnectedStatusChanged;
                        pvc.OldValue.OnIsConnectedChanged -= DeviceOnOnIsConnectedChanged;
                    }

                    if (pvc.NewValue != null)
                    {
                        pvc.NewValue.OnDeviceConnectedStatusChanged += Device_OnDeviceConnectedStatusChanged;
                        pvc.NewValue.OnIsConnectedChanged += DeviceOnOnIsConnectedChanged;
                    }

                }
            );
        }

        #endregion

        #region Properties WPF

        public IDevice Device
        {
            get { return GetPropertyValue(() => Device); }
            private set { SetPropertyValue(() => Device, value); }
        }

        public string IpAddress
        {
            get { return GetPropertyValue(() => IpAddress); }
            private set { SetPropertyValue(() => IpAddress, value); }
        }

        public string DeviceName
        {
            get { return GetPropertyValue(() => DeviceName); }
            private set { SetPropertyValue(() => DeviceName, value); }
        }

        public string ProductName
        {
            get { return GetPropertyValue(() => ProductName); }
            private set { SetPropertyValue(() => ProductName, value); }
        }

        public string Status
        {
            get { return DeviceConnectedStatusToString(Device); }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Accepts a device directly or a video input, whose parent device is used. For any other
        /// resource Device keeps its previous value, and the labels are filled from that device or
        /// from Strings.Unknown if it is null.
        /// </summary>
        public void Initialize(IResource resource)
        {
            var device = resource as IDevice;

            if (device != null)
            {
                Device = device;
            }
            else
            {
                var input = resource as IVideoInput;
                if (input != null)
                {
                    Device = input.ParentDevice;
                }
            }

            if (Device != null)
            {
                IpAddress = Device.Ip.IpAddress;
                DeviceName = Device.Name;
                ProductName = Device.ModelName;
            }
            else
            {
                IpAddress = Strings.Unknown;
                DeviceName = Strings.Unknown;
                ProductName = Strings.Unknown;
            }
        }

        private void Device_OnDeviceConnectedStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            dispatcher.SafeAccessAsync(() => OnPropertyChanged(() => Status),
                () => !disposed);
        }

        private void DeviceOnOnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            dispatcher.SafeAccessAsync(() => OnPropertyChanged(() => Status),
                () => !disposed);
        }

        #endregion

        #region protected

        /// <summary>
        /// Returns Ready only when the device exists and both IsDeviceConnected and IsConnected are
        /// true. A null device or either flag false gives Unreachable.
        /// </summary>
        protected string DeviceConnectedStatusToString(IDevice device)
        {
            if (device != null && device.IsDeviceConnected && device.IsConnected)
            {
                return Strings.Ready;
            }
            return Strings.Unreachable;
        }

        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                // Setting Device to null runs the change hook, which removes both event handlers
                // before the flag is set.
                Device = null;
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
