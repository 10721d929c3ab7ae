/*
 * Shows a video camera on a map layer and tracks whether its input is present, connected and
 * alarmed. Initialize looks up the camera's video input through the client SDK, listens to the
 * parent device's connection events, and sets the starting connection, tooltip and alarm state for
 * the chosen AlarmMode. SDK callbacks queue their work on the dispatcher, and that work is dropped
 * once the item is disposed. When the input reappears, Initialize runs again with the stored
 * camera, parent and mode. In Normal mode, alarm changes open or close a quad popup through one
 * shared popup view model, and Dispose detaches the device handler and disposes that popup.
 */
using System;
using System.Windows;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.Utils;
using Spark.UserControls.Messaging;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;
using System.Windows.Input;
using Spark.Utils.MVVM;
using System.Windows.Forms;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.Utils.MVVM.Behaviour;


namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    public class MapDeviceVideoCamDesignerItemViewModel : MapDeviceFOVDesignerItemViewModel
    {
        readonly IViewModelResolver viewModelResolver;
        readonly IConventionsHandler conventions;        
        
        /// <summary>
        /// Created once per item in the constructor and used only to look up the camera's video
        /// input by SourceID.
        /// </summary>
        readonly IClientSdk clientSdk;
        /// <summary>
        /// Every queued dispatcher callback and both popup-opening methods check this flag, so work
        /// queued before Dispose is skipped.
        /// </summary>
        bool disposed;

        IVideoInput videoInput;
        IMapVideoCam mapVideoCam;
        /// <summary>
        /// Kept so the connection-status handler can be detached from the same device before
        /// Initialize re-subscribes and again in Dispose.
        /// </summary>
        IDevice device;
        IMapLayerViewModel parent;
        /// <summary>
        /// Kept together with mapVideoCam and parent so that ClientSdk_OnResourceAppear can rerun
        /// Initialize with the same arguments.
        /// </summary>
        AlarmMode alarmMode;
        /// <summary>
        /// Resolved once in the constructor and reused for every popup open, both manual and
        /// alarm-driven.
        /// </summary>
        MapShowQuadFromMapVideoCamViewModel MapShowQuadFromMapVideoCamVM;

        public MapDeviceVideoCamDesignerItemViewModel(IMessageBroker broker, IConventionsHandler conventions, 
            IViewModelResolver viewModelResolver, ISmartDispatcher dispatcher, IClientSdkFactory clientSdkFactory, Spark.Utils.Services.ISystemTouchSupported systemTouchSupported, Spark.DAL.ICommonSettingsFactory commonSettingsFactory)
            : base(broker, viewModelResolver, dispatcher, clientSdkFactory, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
            this.conventions = conventions;
                     
            this.clientSdk = clientSdkFactory.Create();
            this.disposed = false;
    
            // The item starts out disconnected with the not-connected text until Initialize finds
            // a connected input.
            this.SetInitialPropertyValue(() => this.IsConnected, false);
            this.SetInitialPropertyValue(() => this.Tooltip, Spark.Localization.Strings.DeviceNotConnected);
            this.MapShowQuadFromMapVideoCamVM = this.viewModelResolver.GetViewModel<MapShowQuadFromMapVideoCamViewModel>();

            // se puja la propietat connected al shape
            this.GetPropertyMetadata(() => this.IsConnected).OnChanged(pcv =>
            {
                this.ShapeVM.IsConnected = pcv.NewValue;

                // An expired resource takes precedence over the connection state: if IsConnected
                // flips to true while IsExpiredRelatedResource is set, the tooltip still reads
                // ResourceExpired.
                if (this.IsExpiredRelatedResource)
                {
                    this.Tooltip = Spark.Localization.Strings.ResourceExpired;
                }
                else
                {
                    if (pcv.NewValue)
                    {
                        this.Tooltip = Spark.Localization.Strings.DeviceConnected;
                    }
                    else
                    {
                        this.Tooltip = Spark.Localization.Strings.DeviceDisconnected;
                    }
                }
            });
        }

        /// <summary>
        /// Mirrors the alarm flag onto the shape in every mode. Only Normal mode shows the alarm
        /// count and opens or closes the popup automatically; the other modes keep the count
        /// hidden.
        /// </summary>
        protected override void OnIsAlarmedChanged(PropertyValueChangedArgs<bool> pvc)
        {
            this.ShapeVM.IsAlarmed = this.IsAlarmed;

            if (this.AlarmMode == AlarmMode.Normal)
            {
                this.IsNumAlarmsVisible = this.IsAlarmed;

                if (pvc.NewValue)
                {                   
                    // The popup opens only if the resource's IsAlarmedLive flag is set and the
                    // ActivePopupOnAlarmEventON setting is on; an alarm without both just marks
                    // the item.
                    if(this.Resource.IsAlarmedLive && Spark.DAL.Properties.Settings.Default.ActivePopupOnAlarmEventON)
                        this.OpenLiveViewFromAlarm();
                }
                else //CLOSE IF IS ALARMED = false
                {
                    // Closing has its own setting check inside CloseLiveViewFromAlarm, so clearing
                    // an alarm does not always close the popup.
                    this.CloseLiveViewFromAlarm();
                }
            }
            else
            {
                this.IsNumAlarmsVisible = false;
            }
        }

        /// <summary>
        /// A null camera or parent returns before any state changes. The method can run many times,
        /// because resource reappearance calls it again.
        /// </summary>
        public void Initialize(IMapVideoCam videocam, IMapLayerViewModel parent, AlarmMode alarmMode = AlarmMode.Normal)
        {
            if (videocam == null || parent == null)
                return;

            base.Initialize(videocam, parent, alarmMode);

            this.mapVideoCam = videocam;

            // Detaches the handler from the previous device first; without this, each rerun would
            // add another subscription to the same device event.
            if (this.videoInput != null && this.device != null)
                this.device.OnDeviceConnectedStatusChanged -= this.videoinput_OnDeviceConnectedStatusChanged;

            // A null result means the input is not available, and the else branch marks the item
            // as expired.
            this.videoInput = this.clientSdk.GetResource<IVideoInput>(videocam.SourceID);
            this.parent = parent;
            this.alarmMode = alarmMode;
            // Resets the connection and expiry state before it is re-derived, so a rerun does not
            // keep stale values.
            this.IsConnected = false;
            this.ShapeVM.IsConnected = false;
            this.IsExpiredRelatedResource = false;

            if (this.videoInput != null)
            {
                this.device = videoInput.ParentDevice;

                if (this.device != null)
                {
                    this.device.OnDeviceConnectedStatusChanged += this.videoinput_OnDeviceConnectedStatusChanged;
                    // The item counts as connected only when both the video input and its parent
                    // device report connected.
                    this.IsConnected = this.videoInput.IsConnected && this.device.IsDeviceConnected;
                    this.ShapeVM.IsConnected = this.videoInput.IsConnected && this.device.IsDeviceConnected;
                    this.IsExpiredRelatedResource = false;
                    this.Tooltip = (this.IsConnected ? Spark.Localization.Strings.DeviceConnected : Spark.Localization.Strings.DeviceDisconnected);
                }

                // SET 'IsAlarmed' property
                switch (alarmMode)
                {
                    case AlarmMode.Normal:
                        this.SetInitialPropertyValue(() => this.IsAlarmed, this.Resource.IsAlarmed);
                        this.SetInitialPropertyValue(() => this.IsNumAlarmsVisible, this.IsAlarmed);
                        break;
                    // AlwaysNotAlarmed and AlwaysAlarmed fix the flag and hide a zero count no
                    // matter what the resource reports; only Normal copies the resource's alarm
                    // state.
                    case AlarmMode.AlwaysNotAlarmed:
                        this.SetInitialPropertyValue(() => this.IsAlarmed, false);
                        this.SetInitialPropertyValue(() => this.IsNumAlarmsVisible, false);
                        this.NumActiveDeviceAlarms = 0;
                        break;
                    case AlarmMode.AlwaysAlarmed:
                        this.SetInitialPropertyValue(() => this.IsAlarmed, true);
                        this.SetInitialPropertyValue(() => this.IsNumAlarmsVisible, false);
                        this.NumActiveDeviceAlarms = 0;
                        break;
                }
            }
            else
            {
                // When the input is missing, the alarm switch above is skipped, so the alarm flags
                // keep whatever values they had before.
                this.IsConnected = false;
                this.IsExpiredRelatedResource = true;
                this.Tooltip = Spark.Localization.Strings.ResourceExpired;
            }

            this.Initialize();
        }

        /// <summary>
        /// Any resource that is not an IMapVideoCam is ignored. The alarm flag and count are
        /// applied later on the dispatcher, and that setter then runs OnIsAlarmedChanged.
        /// </summary>
        protected override void Resource_OnSetAlarmStatus(object sender, ResourceAlarmEventArgs e)
        {
            IMapVideoCam videoincam = e.Resource as IMapVideoCam;
            if (videoincam != null)
            {
                this.dispatcher.SafeAccessAsync(() =>
                {
                    this.IsAlarmed = videoincam.IsAlarmed;
                    this.NumActiveDeviceAlarms = videoincam.NumActiveAlarms;
                }, () => !this.disposed);
            }
        }

        protected override void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            IVideoInput videoInput = e.Resource as IVideoInput;
            // Before Initialize, mapVideoCam is null, so the null-conditional comparison is false
            // and appear events are ignored.
            if (videoInput != null && videoInput.Uid == this.mapVideoCam?.SourceID)
            {
                // A matching reappearance reruns the full Initialize, which looks up the input
                // again and re-subscribes to its device.
                this.dispatcher.SafeAccessAsync(() =>
                {
                    this.Initialize(this.mapVideoCam, this.parent, this.alarmMode);
                }, () => !this.disposed);
            }

        }

        protected override void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            IVideoInput videoInput = e.Resource as IVideoInput;
            if (videoInput != null && videoInput.Uid == this.mapVideoCam?.SourceID)
            {
                // Expiry only flags the item and changes the tooltip; IsConnected is left as it
                // was. The change notification is raised explicitly after setting the flag.
                this.dispatcher.SafeAccessAsync(() =>
                {
                    this.IsExpiredRelatedResource = true;
                    this.Tooltip = Spark.Localization.Strings.ResourceExpired;
                    this.OnPropertyChanged(() => this.IsExpiredRelatedResource);
                }, () => !this.disposed);
            }
        }

        /// <summary>
        /// Uses the device's new status directly. Unlike Initialize, it does not combine it with
        /// videoInput.IsConnected; the IsConnected change handler then updates the shape and the
        /// tooltip.
        /// </summary>
        void videoinput_OnDeviceConnectedStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() =>
                {
                    this.IsConnected = e.NewValue;
                    this.OnPropertyChanged(() => this.IsConnected);
                }, () => !this.disposed);
        }

        public Guid SourceID
        {
            get { return this.GetPropertyValue(() => SourceID); }
            set { this.SetPropertyValue(() => SourceID, value); }
        }


        public bool IsConnected
        {
            get { return this.GetPropertyValue(() => IsConnected); }
            set { this.SetPropertyValue(() => IsConnected, value); }
        }
        
        public string Tooltip
        {
            get { return this.GetPropertyValue(() => Tooltip); }
            set { this.SetPropertyValue(() => Tooltip, value); }
        }


        #region Live View Commands

        /// <summary>
        /// The live view can open only while the item is not disposed and not in selectable mode.
        /// </summary>
        public bool CanOpenLiveView
        {
            get
            {
                return ((this.disposed == false) && (this.IsSelectable == false));
            }
        }

        public void OpenLiveView(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            var parent = ParentLayerViewModel as MapLayerViewModel;
            // Returns when the popup is missing, when the parent is not a MapLayerViewModel
            // (SetupMode?. gives null, and null != false), or when the parent is in setup mode.
            if (MapShowQuadFromMapVideoCamVM == null || parent?.SetupMode != false)
                return;

            // Ratio of the primary screen's width in physical pixels (WinForms) to its width in
            // WPF device-independent units; for example, 1920 px / 1536 DIP gives 1.25 at 125%
            // scaling.
            double zoomLevel = ((double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width) / System.Windows.SystemParameters.PrimaryScreenWidth;

            if (zoomLevel == 0.0)
                zoomLevel = 1.0;

            QuadMode popupQuadMode;

            // An alarmed resource uses the AlarmPopupContent setting, and any unrecognised value
            // falls back to Playback. A resource that is not alarmed always opens Live.
            if (this.Resource.IsAlarmed)
            {
                switch (Spark.DAL.Properties.Settings.Default.AlarmPopupContent)
                {
                    case Utils.PopupContentListType.Live:
                        popupQuadMode = QuadMode.Live;
                        break;
                    case Utils.PopupContentListType.Playback:
                        popupQuadMode = QuadMode.Playback;
                        break;
                    case Utils.PopupContentListType.LiveAndPlayback:
                        popupQuadMode = QuadMode.LiveAndPlayback;
                        break;
                    default:
                        popupQuadMode = QuadMode.Playback;
                        break;
                }
            }
            else
            {
                popupQuadMode = QuadMode.Live;
            }

            // The cursor position comes in pixels and is divided by the zoom to get DIPs; a cursor
            // at x = 960 px with zoom 1.25 places the popup at 768.
            MapShowQuadFromMapVideoCamVM.Initialize(this, new Point(System.Windows.Forms.Cursor.Position.X / zoomLevel, System.Windows.Forms.Cursor.Position.Y / zoomLevel), popupQuadMode);
            MapShowQuadFromMapVideoCamVM.QuadContainerId = QuadContainerId;
            MapShowQuadFromMapVideoCamVM.OpenView(args);
        }

        /// <summary>
        /// Same mode choice as OpenLiveView, but the popup is placed at the item's on-screen
        /// position instead of the cursor, because an alarm is not tied to a mouse event.
        /// </summary>
        public void OpenLiveViewFromAlarm()
        {
            if (this.disposed == false)
            {
                var parent = ParentLayerViewModel as MapLayerViewModel;
                if (MapShowQuadFromMapVideoCamVM == null || parent?.SetupMode != false)
                    return;

                Point center = new Point();

                double zoomLevel = ((double)System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width) / System.Windows.SystemParameters.PrimaryScreenWidth;

                if (zoomLevel == 0.0)
                    zoomLevel = 1.0;

                QuadMode popupQuadMode;
                if (this.Resource.IsAlarmed)
                {
                    switch (Spark.DAL.Properties.Settings.Default.AlarmPopupContent)
                    {
                        case Utils.PopupContentListType.Live:
                            popupQuadMode = QuadMode.Live;
                            break;
                        case Utils.PopupContentListType.Playback:
                            popupQuadMode = QuadMode.Playback;
                            break;
                        case Utils.PopupContentListType.LiveAndPlayback:
                            popupQuadMode = QuadMode.LiveAndPlayback;
                            break;
                        default:
                            popupQuadMode = QuadMode.Playback;
                            break;
                    }
                }
                else
                {
                    popupQuadMode = QuadMode.Live;
                }

                // The popup position comes from the parent layer's view, so nothing opens unless
                // that view exists and is loaded.
                DependencyObject pView = this.conventions.GetViewOfViewModel(ParentLayerViewModel);
                if (pView == null)
                    return;

                FrameworkElement viewAsFrameworkElement = pView as FrameworkElement;
                if (viewAsFrameworkElement != null && viewAsFrameworkElement.IsLoaded)
                {
                    try
                    {
                        var parentLayerViewModelAsMapLayerViewModel = (MapLayerViewModel)ParentLayerViewModel;
                        // Layer origin in screen pixels, plus the canvas pan and the item's
                        // Left/Top times the canvas scale, both turned into pixels by the zoom,
                        // then divided back to DIPs. For example, origin x 100, CanvasLeft 10,
                        // Left 200, ScaleX 0.5, zoom 1.25 gives 100 + 12.5 + 125 = 237.5 px, which
                        // is 190 DIP.
                        var point = viewAsFrameworkElement.PointToScreen(new Point(0, 0));
                        var offset1 = new Point(parentLayerViewModelAsMapLayerViewModel.CanvasLeft * zoomLevel,
                                                parentLayerViewModelAsMapLayerViewModel.CanvasTop * zoomLevel);
                        var offset2 = new Point(Left * parentLayerViewModelAsMapLayerViewModel.CanvasScaleX * zoomLevel,
                                                Top * parentLayerViewModelAsMapLayerViewModel.CanvasScaleY * zoomLevel);
                        point.Offset(offset1.X, offset1.Y);
                        point.Offset(offset2.X, offset2.Y);
                        center = new Point(point.X / zoomLevel,
                                           point.Y / zoomLevel);
                    }
                    catch (Exception)
                    {
                        // Any failure, including PointToScreen throwing when the view has no
                        // presentation source, silently skips opening the popup.
                        return;
                    }
                }
                else
                {
                    return;
                }

                MapShowQuadFromMapVideoCamVM.Initialize(this, center, popupQuadMode);
                MapShowQuadFromMapVideoCamVM.QuadContainerId = QuadContainerId;

                // No mouse event exists here, so empty args are passed to OpenView.
                PreviewMouseLeftButtonDownBehaviourArgs args = new PreviewMouseLeftButtonDownBehaviourArgs();
                MapShowQuadFromMapVideoCamVM.OpenView(args);
            }
        }

        public void CloseLiveViewFromAlarm()
        {
            if (this.disposed == false && this.MapShowQuadFromMapVideoCamVM != null)
            {
                // A close request is sent only when the ClosePopupOnAlarmEventOFF setting is true;
                // otherwise the popup stays open after the alarm clears.
                if (Spark.DAL.Properties.Settings.Default.ClosePopupOnAlarmEventOFF)
                    this.broker.Dispatch(this, new QuadPopupToClose(this));
            }
        }

        #endregion

        /// <summary>
        /// Detaches the handler and disposes the popup only when disposing is true. The flag is set
        /// in either case and base disposal always runs, so a second call does only the base part.
        /// </summary>
        protected override void Dispose(bool disposing)
		{
			if(!this.disposed)
			{
				if(disposing)
                {
                    if (this.device != null)
                        this.device.OnDeviceConnectedStatusChanged -= this.videoinput_OnDeviceConnectedStatusChanged;

                    if (this.MapShowQuadFromMapVideoCamVM != null)
                        this.MapShowQuadFromMapVideoCamVM.Dispose();
				}
                this.disposed = true;
			}
			base.Dispose(disposing);
		}

    }
}
