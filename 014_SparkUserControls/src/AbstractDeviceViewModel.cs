using System;
using System.Linq;
using Spark.Client.Sdk;
using Spark.Client.Sdk.ControlKeyboards;
using Spark.DAL;
using Spark.UserControls.Behaviour;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.UserControls
{
    /// <summary>
    /// Base of the tiles that show a device: the device, its client SDK, the tile selection, the full-screen
    /// switch and the control keyboard (joystick/shuttle) whose buttons drive the tile.
    /// </summary>
    public abstract class AbstractDeviceViewModel : AbstractTileBaseViewModel
    {
        protected readonly IConventionsHandler conventions;
        protected readonly IViewModelResolver viewModelResolver;
        protected readonly IClientSdkFactory clientSdkFactory;
        protected readonly IControlKeyboardManager controlKeyboardManager;
        protected readonly IClientSdk clientSdk;

        protected bool disposed;

        private IControlKeyboard controlKeyboard;

        protected AbstractDeviceViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IConventionsHandler conventions,
            IViewModelResolver viewModelResolver,
            IClientSdkFactory clientSdkFactory,
            IControlKeyboardManager controlKeyboardManager,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.conventions = conventions;
            this.viewModelResolver = viewModelResolver;
            this.clientSdkFactory = clientSdkFactory;
            this.controlKeyboardManager = controlKeyboardManager;
            this.clientSdk = clientSdkFactory != null ? clientSdkFactory.Create() : null;

            SetInitialPropertyValue(() => Device, () => null);
            SetInitialPropertyValue(() => DeviceName, string.Empty);
            SetInitialPropertyValue(() => IsDeviceExpired, false);
            SetInitialPropertyValue(() => AreAnalyticsEnabled, false);
            SetInitialPropertyValue(() => IsTileSelected, false);
            SetInitialPropertyValue(() => FullScreenId, Guid.Empty);
            SetInitialPropertyValue(() => SelectedControlKeyboardUid, Guid.Empty);

            GetPropertyMetadata(() => Device).OnChanged(pvc =>
            {
                DeviceName = pvc.NewValue != null ? pvc.NewValue.DisplayName : string.Empty;
            });

            GetPropertyMetadata(() => SelectedControlKeyboardUid).OnChanged(pvc => SelectControlKeyboard(pvc.NewValue));

            if (this.broker != null)
            {
                this.broker.Subscribe<SelectedControlKeyboardChanged>(this, InvocationModel.Safe, (s, m) => SelectedControlKeyboardUid = m.ControlKeyboardUid);
                this.broker.Subscribe<NewFullscreenIdAppeared>(this, InvocationModel.Safe, (s, m) =>
                {
                    if (!IsFullScreen && m.QuadContainerId == QuadContainerId)
                    {
                        HandleNewFullscreenIdAppearedAndShouldStop();
                    }
                });
                this.broker.Subscribe<CloseFullScreenRequested>(this, InvocationModel.Safe, (s, m) =>
                {
                    if (!IsFullScreen && m.QuadContainerId == QuadContainerId)
                    {
                        HandleCloseFullScreenRequestedAndShouldPlay();
                    }
                });
            }
        }

        #region properties

        public IDevice Device
        {
            get { return GetPropertyValue(() => Device); }
            protected set { SetPropertyValue(() => Device, value); }
        }

        public string DeviceName
        {
            get { return GetPropertyValue(() => DeviceName); }
            protected set { SetPropertyValue(() => DeviceName, value); }
        }

        /// <summary>Whether the device resource has expired on the server.</summary>
        public bool IsDeviceExpired
        {
            get { return GetPropertyValue(() => IsDeviceExpired); }
            protected set { SetPropertyValue(() => IsDeviceExpired, value); }
        }

        public bool AreAnalyticsEnabled
        {
            get { return GetPropertyValue(() => AreAnalyticsEnabled); }
            set { SetPropertyValue(() => AreAnalyticsEnabled, value); }
        }

        /// <summary>The full-screen window showing this tile (set by that window).</summary>
        public Guid FullScreenId
        {
            get { return GetPropertyValue(() => FullScreenId); }
            set { SetPropertyValue(() => FullScreenId, value); }
        }

        public bool IsTileSelected
        {
            get { return GetPropertyValue(() => IsTileSelected); }
            protected set { SetPropertyValue(() => IsTileSelected, value); }
        }

        public Guid SelectedControlKeyboardUid
        {
            get { return GetPropertyValue(() => SelectedControlKeyboardUid); }
            set { SetPropertyValue(() => SelectedControlKeyboardUid, value); }
        }

        /// <summary>The control keyboard whose events drive this tile, if any.</summary>
        public IControlKeyboard ControlKeyboard
        {
            get { return this.controlKeyboard; }
        }

        #endregion

        #region initialization

        protected void Initialize(DeviceViewModelInitializeParameters parameters)
        {
            Device = parameters.Device;
            AreAnalyticsEnabled = parameters.AreAnalyticsEnabled;
            SelectedControlKeyboardUid = parameters.SelectedControlKeyboardUid;
        }

        #endregion

        #region tile selection and full screen

        public virtual bool CanToggleTileSelection
        {
            get { return !this.disposed && Device != null; }
        }

        /// <summary>Selects or deselects this tile; the selected tile is the one the PTZ tools drive.</summary>
        public virtual void ToggleTileSelection()
        {
            IsTileSelected = !IsTileSelected;
            this.broker.Broadcast(this, new SelectedTileChanged(IsTileSelected ? this : null));
        }

        public override void SwitchToFullScreenView(FullScreenBehaviorArgs args)
        {
            if (CanSwitchToFullScreenView)
            {
                this.broker.Broadcast(this, new ActivateFullScreenMediaSourceRequested(this));
            }
        }

        /// <summary>Shows this tile full screen (the quad's full-screen command on the selected tile).</summary>
        public void GoToFullScreen()
        {
            SwitchToFullScreenView(new FullScreenBehaviorArgs());
        }

        /// <summary>A tile of this quad went full screen: this one may stop meanwhile.</summary>
        protected virtual void HandleNewFullscreenIdAppearedAndShouldStop()
        {
        }

        /// <summary>The full-screen window closed: this one may play again.</summary>
        protected virtual void HandleCloseFullScreenRequestedAndShouldPlay()
        {
        }

        #endregion

        #region control keyboard

        private void SelectControlKeyboard(Guid uid)
        {
            if (this.controlKeyboard != null)
            {
                DetachControllerEventHandlers(this.controlKeyboard);
                this.controlKeyboard = null;
            }

            if (uid == Guid.Empty || this.controlKeyboardManager == null)
            {
                return;
            }

            this.controlKeyboard = this.controlKeyboardManager.ControlKeyboards.FirstOrDefault(k => k.Uid == uid);
            if (this.controlKeyboard != null)
            {
                AttachControllerEventHandlers(this.controlKeyboard);
            }
        }

        protected virtual void AttachControllerEventHandlers(IControlKeyboard controller)
        {
            controller.OnShuttlePosition += OnControllerShuttlePosition;
            controller.OnJogPrev += OnControllerJogPrev;
            controller.OnJogNext += OnControllerJogNext;
            controller.OnPlay += OnControllerPlay;
            controller.OnPause += OnControllerPause;
            controller.OnStop += OnControllerStop;
            controller.OnRewind += OnControllerRewind;
            controller.OnFastForward += OnControllerFastForward;
            controller.OnFocusNear += OnControllerFocusNear;
            controller.OnFocusFar += OnControllerFocusFar;
            controller.OnPrevFrame += OnControllerPrevFrame;
            controller.OnNextFrame += OnControllerNextFrame;
            controller.OnFirstFrame += OnControllerFirstFrame;
            controller.OnLastFrame += OnControllerLastFrame;
        }

        protected virtual void DetachControllerEventHandlers(IControlKeyboard controller)
        {
            controller.OnShuttlePosition -= OnControllerShuttlePosition;
            controller.OnJogPrev -= OnControllerJogPrev;
            controller.OnJogNext -= OnControllerJogNext;
            controller.OnPlay -= OnControllerPlay;
            controller.OnPause -= OnControllerPause;
            controller.OnStop -= OnControllerStop;
            controller.OnRewind -= OnControllerRewind;
            controller.OnFastForward -= OnControllerFastForward;
            controller.OnFocusNear -= OnControllerFocusNear;
            controller.OnFocusFar -= OnControllerFocusFar;
            controller.OnPrevFrame -= OnControllerPrevFrame;
            controller.OnNextFrame -= OnControllerNextFrame;
            controller.OnFirstFrame -= OnControllerFirstFrame;
            controller.OnLastFrame -= OnControllerLastFrame;
        }

        // The controller drives only the selected tile.
        private void OnControllerShuttlePosition(object sender, ShuttlePositionArgs e) { if (IsTileSelected) Controller_OnShuttlePosition(sender, e); }
        private void OnControllerJogPrev(object sender, EventArgs e) { if (IsTileSelected) Controller_OnJogPrev(sender, e); }
        private void OnControllerJogNext(object sender, EventArgs e) { if (IsTileSelected) Controller_OnJogNext(sender, e); }
        private void OnControllerPlay(object sender, EventArgs e) { if (IsTileSelected) Controller_OnPlay(sender, e); }
        private void OnControllerPause(object sender, EventArgs e) { if (IsTileSelected) Controller_OnPause(sender, e); }
        private void OnControllerStop(object sender, EventArgs e) { if (IsTileSelected) Controller_OnStop(sender, e); }
        private void OnControllerRewind(object sender, EventArgs e) { if (IsTileSelected) Controller_OnRewind(sender, e); }
        private void OnControllerFastForward(object sender, EventArgs e) { if (IsTileSelected) Controller_OnFastForward(sender, e); }
        private void OnControllerFocusNear(object sender, EventArgs e) { if (IsTileSelected) Controller_OnFocusNear(sender, e); }
        private void OnControllerFocusFar(object sender, EventArgs e) { if (IsTileSelected) Controller_OnFocusFar(sender, e); }
        private void OnControllerPrevFrame(object sender, EventArgs e) { if (IsTileSelected) Controller_OnPrevFrame(sender, e); }
        private void OnControllerNextFrame(object sender, EventArgs e) { if (IsTileSelected) Controller_OnNextFrame(sender, e); }
        private void OnControllerFirstFrame(object sender, EventArgs e) { if (IsTileSelected) Controller_OnFirstFrame(sender, e); }
        private void OnControllerLastFrame(object sender, EventArgs e) { if (IsTileSelected) Controller_OnLastFrame(sender, e); }

        protected virtual void Controller_OnShuttlePosition(object sender, ShuttlePositionArgs e) { }
        protected virtual void Controller_OnJogPrev(object sender, EventArgs e) { }
        protected virtual void Controller_OnJogNext(object sender, EventArgs e) { }
        protected virtual void Controller_OnPlay(object sender, EventArgs e) { }
        protected virtual void Controller_OnPause(object sender, EventArgs e) { }
        protected virtual void Controller_OnStop(object sender, EventArgs e) { }
        protected virtual void Controller_OnRewind(object sender, EventArgs e) { }
        protected virtual void Controller_OnFastForward(object sender, EventArgs e) { }
        protected virtual void Controller_OnFocusNear(object sender, EventArgs e) { }
        protected virtual void Controller_OnFocusFar(object sender, EventArgs e) { }
        protected virtual void Controller_OnPrevFrame(object sender, EventArgs e) { }
        protected virtual void Controller_OnNextFrame(object sender, EventArgs e) { }
        protected virtual void Controller_OnFirstFrame(object sender, EventArgs e) { }
        protected virtual void Controller_OnLastFrame(object sender, EventArgs e) { }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed && disposing)
            {
                if (this.controlKeyboard != null)
                {
                    DetachControllerEventHandlers(this.controlKeyboard);
                    this.controlKeyboard = null;
                }
            }
            this.disposed = true;
            base.Dispose(disposing);
        }
    }
}
