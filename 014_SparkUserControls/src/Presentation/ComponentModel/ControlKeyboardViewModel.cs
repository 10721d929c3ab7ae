using System;
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.ComponentModel
{
    /// <summary>
    /// A control keyboard (joystick/shuttle) the user can choose in the options: its identity and whether it is
    /// available and connected, kept up to date from the keyboard's events.
    /// </summary>
    public class ControlKeyboardViewModel : AbstractViewModel
    {
        private IControlKeyboard controlKeyboard;
        private bool disposed;

        public ControlKeyboardViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => InstanceUid, Guid.Empty);
            SetInitialPropertyValue(() => Name, string.Empty);
            SetInitialPropertyValue(() => Vendor, string.Empty);
            SetInitialPropertyValue(() => Model, string.Empty);
            SetInitialPropertyValue(() => IsAvailable, false);
            SetInitialPropertyValue(() => Status, ConnectionStatus.Disconnected);
        }

        public ControlKeyboardViewModel Initialize(IControlKeyboard controlKeyboard)
        {
            Detach();
            this.controlKeyboard = controlKeyboard;
            if (controlKeyboard != null)
            {
                InstanceUid = controlKeyboard.Uid;
                Name = controlKeyboard.Name;
                Vendor = controlKeyboard.Vendor;
                Model = controlKeyboard.Model;
                IsAvailable = controlKeyboard.IsAvailable;
                Status = controlKeyboard.Status;
                controlKeyboard.OnAvailableChanged += ControlKeyboard_OnAvailableChanged;
                controlKeyboard.OnConnectionStatusChanged += ControlKeyboard_OnConnectionStatusChanged;
            }
            return this;
        }

        public IControlKeyboard ControlKeyboard
        {
            get { return this.controlKeyboard; }
        }

        public Guid InstanceUid
        {
            get { return GetPropertyValue(() => InstanceUid); }
            private set { SetPropertyValue(() => InstanceUid, value); }
        }

        public string Name
        {
            get { return GetPropertyValue(() => Name); }
            private set { SetPropertyValue(() => Name, value); }
        }

        public string Vendor
        {
            get { return GetPropertyValue(() => Vendor); }
            private set { SetPropertyValue(() => Vendor, value); }
        }

        public string Model
        {
            get { return GetPropertyValue(() => Model); }
            private set { SetPropertyValue(() => Model, value); }
        }

        public bool IsAvailable
        {
            get { return GetPropertyValue(() => IsAvailable); }
            private set { SetPropertyValue(() => IsAvailable, value); }
        }

        public ConnectionStatus Status
        {
            get { return GetPropertyValue(() => Status); }
            private set { SetPropertyValue(() => Status, value); }
        }

        private void ControlKeyboard_OnAvailableChanged(object sender, AvailableChangedArgs e)
        {
            this.dispatcher.SafeAccessAsync(() => IsAvailable = e.NewAvailable, () => !this.disposed);
        }

        private void ControlKeyboard_OnConnectionStatusChanged(object sender, ConnectionStatusChangedArgs e)
        {
            this.dispatcher.SafeAccessAsync(() => Status = e.NewStatus, () => !this.disposed);
        }

        private void Detach()
        {
            if (this.controlKeyboard != null)
            {
                this.controlKeyboard.OnAvailableChanged -= ControlKeyboard_OnAvailableChanged;
                this.controlKeyboard.OnConnectionStatusChanged -= ControlKeyboard_OnConnectionStatusChanged;
                this.controlKeyboard = null;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed && disposing)
            {
                Detach();
            }
            this.disposed = true;
            base.Dispose(disposing);
        }
    }
}
