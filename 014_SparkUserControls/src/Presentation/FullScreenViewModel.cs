/*
 * Hosts one tile's view model full screen. Initialize stores the parameters, assigns a fresh
 * FullScreenUid and builds the view that matches the supplied model, with that model as its
 * DataContext. Broker messages then swap the hosted model in place: a live request builds a live
 * tile, an instant replay request reads the last recording's timestamps and builds a replay tile,
 * and a configuration reload or discarded changes reinitialize a hosted map. Closing, by an
 * addressed message or by Escape, broadcasts the hosted model for re-insertion as a tile and asks
 * for this view to close. The disposed flag, set in Dispose, stops queued dispatcher work for
 * broker messages and busy changes.
 */
using System;
using System.Linq;
using System.Diagnostics.Contracts;
using System.Windows;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.VideoMaps;
using Spark.UserControls.Services;
using Spark.Utils;
using Spark.Utils.Services;
using Spark.Utils.BusyManagement;
using Spark.Utils.Entity;
using Spark.Client.Sdk;
using Spark.Localization;
using Spark.Utils.MVVM;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Windows.Presentation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Spark.DAL;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using System.Windows.Controls;


namespace Spark.UserControls.Presentation
{
    [NotifyClosed]
    public class FullScreenViewModel : AbstractViewModel, IExpectViewLoadedCallback
    {

        /// <summary>
        /// Used only to look up the recorded stream whose timestamps set the instant replay start
        /// time.
        /// </summary>
        private readonly IClientSdk clientSdk;
        
        /// <summary>
        /// Builds the new view and view model pair when the hosted tile is switched to live or to
        /// instant replay.
        /// </summary>
        private readonly IUserControlResolver userControlResolver;

        private readonly IBusyManager busyManager;

        /// <summary>
        /// Supplies a fresh parameter object, which each switch fills before calling the new
        /// model's Initialize.
        /// </summary>
        private readonly IInitializeParametersResolver initializeParametersResolver;

        /// <summary>
        /// Subscribed in the constructor and unsubscribed in Dispose. Escape is the only key that
        /// is handled.
        /// </summary>
        private readonly IKeyboard keyboard;

        /// <summary>
        /// Set by Initialize and read by both switch methods. SelectedControlKeyboardChanged
        /// messages update it in place, so the next live switch passes on the latest keyboard uid.
        /// </summary>
        private FullScreenViewModelInitializeParameters parameters;

        /// <summary>
        /// Set once by Dispose. Dispatcher calls below pass a !disposed condition, so work queued
        /// before disposal is dropped when it runs afterwards.
        /// </summary>
        private bool disposed;

        #region Constructor

        public FullScreenViewModel(IMessageBroker broker, IClientSdkFactory clientSdkFactory,
            IUserControlResolver userControlResolver,ISmartDispatcher dispatcher, IBusyManager busyManager, ISystemTouchSupported systemTouchSupported, IInitializeParametersResolver initializeParametersResolver,
            IKeyboard keyboard, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.initializeParametersResolver = initializeParametersResolver;

            clientSdk = clientSdkFactory.Create();
            
            this.userControlResolver = userControlResolver;

            this.busyManager = busyManager;

            this.initializeParametersResolver = initializeParametersResolver;

            clientSdk = clientSdkFactory.Create();

            this.keyboard = keyboard;
            // The matching removal in Dispose stops Escape from reaching an instance that has been
            // disposed.
            this.keyboard.OnKeyDown += Keyboard_OnKeyDown;

            disposed = false;

            SetInitialPropertyValue(() => FullScreenUid, Guid.Empty);

            SetInitialPropertyValue(() => FrameworkElementView, () => null);

            SetInitialPropertyValue(() => FrameworkElementViewModel, () => null);

            SetInitialPropertyValue(() => IsBusy, false);

            // Default busy text. It is refreshed whenever SelectedCulture changes.
            SetInitialPropertyValue(() => BusyStatusManagerMessage,  Strings.LoadingPleaseWait);

            SetInitialPropertyValue(() => OnFlyChange, false);

            SetInitialPropertyValue(() => SetupMode, false);

            SetInitialPropertyValue(() => IsLockedFromOpenMessage, false);

            // Each change of IsLockedFromOpenMessage raises one more property change notification
            // for the same property.
            GetPropertyMetadata(() => IsLockedFromOpenMessage).OnChanged(pcv => OnPropertyChanged(() => IsLockedFromOpenMessage));

            // Reads Strings.LoadingPleaseWait again on each culture change instead of keeping the
            // string captured at construction.
            GetPropertyMetadata(() => SelectedCulture).OnChanged(pvc => { BusyStatusManagerMessage = Strings.LoadingPleaseWait; });
            // Forwards this view's SetupMode to the hosted model through
            // AbstractDockableViewModel. A hosted map also gets it as ParentSetupMode.
            GetPropertyMetadata(() => SetupMode).OnChanged(pv =>
                                                               {
                                                                   (FrameworkElementViewModel as AbstractDockableViewModel).
                                                                       SetupMode = pv.NewValue;
                                                                   if (FrameworkElementViewModel is MapViewModel)
                                                                   {
                                                                       (FrameworkElementViewModel as MapViewModel).ParentSetupMode = pv.NewValue;
                                                                   }
                                                               });
            // Mirrors the system busy state into IsBusy. The handler marshals the update to the
            // dispatcher.
            this.busyManager.SystemBusyChanged += BusyManager_OnSystemBusyChanged;

         
            // When changes are discarded, a hosted map is rebuilt from its own layer guid and tile
            // position, and this view's SetupMode is set on it again. The work runs on the
            // dispatcher and is skipped once disposed.
            broker.Subscribe<DiscardedChanges>(this, InvocationModel.Synchronous, (s, m) =>
                {
                    
                    dispatcher.SafeAccess(()=>
                                              {
                                                  if (FrameworkElementViewModel is MapViewModel)
                                                  {
                                                      var viewModel = (FrameworkElementViewModel as MapViewModel);
                                                        viewModel.Initialize(viewModel.MapLayerGuid, viewModel.TilePositionInQuadContainer);
                                                      viewModel.SetupMode = SetupMode;
                                                  }
                                              }, () => !disposed);
                });
            // Same map reload as for DiscardedChanges, triggered by a configuration change.
            broker.Subscribe<ReloadOnConfigurationChanged>(this, InvocationModel.Synchronous, (s, m) =>
                                                                                              {
                                                                                                  dispatcher.SafeAccess(
                                                                                                      () =>
                                                                                                          {
                                                                                                              if (
                                                                                                                  FrameworkElementViewModel
                                                                                                                  is
                                                                                                                  MapViewModel)
                                                                                                              {
                                                                                                                  var
                                                                                                                      viewModel
                                                                                                                          =
                                                                                                                          (FrameworkElementViewModel
                                                                                                                          as
                                                                                                                          MapViewModel);
                                                                                                                  viewModel.Initialize(viewModel.MapLayerGuid, viewModel.TilePositionInQuadContainer);
                                                                                                                  viewModel.SetupMode = SetupMode;
                                                                                                              }
                                                                                                          },
                                                                                                      () => !disposed);
                                                                                              });


            // Only requests sent by the currently hosted model are handled. The timestamp lookup
            // runs on the thread that publishes the message, and only the switch itself is queued
            // to the dispatcher.
            broker.Subscribe<SwitchToInstantReplayRequest>(this, InvocationModel.Synchronous, (s, m) =>
                {
                    if (isOneOfMineViewModel(s))
                    {
                        // Stays null unless a recording is found. SwitchToInstantPlayback then
                        // falls back to three seconds before the current UTC time.
                        DateTime? timstampForInstantReplay = null;

                        // If no recorded stream resource is returned, the query is skipped and the
                        // fallback start time is used.
                        IRecordedStream recordedStream = clientSdk.GetResource<IRecordedStream>(m.RecordedStreamUid);

                        if (recordedStream != null)
                        {
                            // Any exception from the query or from Wait, which wraps task failures
                            // in AggregateException, is swallowed and leaves the timestamp null.
                            try
                            {
                                var timestampsTask = recordedStream.GetRecordingTimestamps(DateTime.MinValue, DateTime.MaxValue, TimeSpan.Zero);
                                // Blocks the publishing thread until the recording timestamps
                                // arrive, because the start time must be known before the switch
                                // is queued.
                                timestampsTask.Wait();

                                // If no answer was received, the timestamp stays null and the
                                // fallback is used.
                                if (timestampsTask.Result.AnswerReceived)
                                {
                                    // Uses the last entry of the returned list, which may be null
                                    // when the list is empty.
                                    var lastTimestamp = timestampsTask.Result.Timestamps.LastOrDefault();

                                    if (lastTimestamp != null)
                                    {
                                        // Starts replay three seconds before the end of the last
                                        // recording. For a recording from 10:00:00 to 10:05:00,
                                        // this gives 10:04:57.
                                        timstampForInstantReplay = lastTimestamp.StopTimeUTC - TimeSpan.FromSeconds(3d);


                                        // Clamps the start to recordings shorter than three
                                        // seconds. For 10:00:00 to 10:00:02, the value 09:59:58
                                        // becomes 10:00:00.
                                        if (timstampForInstantReplay < lastTimestamp.StartTimeUTC)
                                            timstampForInstantReplay = lastTimestamp.StartTimeUTC;
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }

                        // Queued asynchronously, so the publisher does not wait for the new tile
                        // to be built.
                        dispatcher.SafeAccessAsync(() => SwitchToInstantPlayback(m.RecordedStreamUid, m.TopLeftZoommed, m.ZoomLevel, timstampForInstantReplay), () => !disposed);
                        
                    }
                });
            // Unlike the replay handler, this one checks the sender inside the dispatcher
            // callback, against whichever model is hosted when the callback runs.
            broker.Subscribe<SwitchToLiveRequested>(this, InvocationModel.Synchronous, (s, m) =>
            {
                dispatcher.SafeAccessAsync(() =>
                                               {
                                                   if (isOneOfMineViewModel(s))
                                                   {
                                                       SwitchToLiveView();
                                                   }
                                               }, () => !disposed);
            });
            // Handled only when the message's FullScreenId equals this host's uid. CloseFullscreen
            // runs on the publishing thread without going through the dispatcher.
            broker.Subscribe<CloseFullScreenRequested>(this, InvocationModel.Synchronous, (s, m) =>
                                                                                              {
                                                                                                  if (isClosedRequestForMe(m.FullScreenId))
                                                                                                  {
                                                                                                      CloseFullscreen();
                                                                                                  }
                                                                                              });

            // Writes into the stored parameters, so Initialize must already have run. Only
            // SwitchToLiveView reads this value back.
            broker.Subscribe<SelectedControlKeyboardChanged>(this, InvocationModel.Synchronous, (s, m) =>
            {
                parameters.SelectedControlKeyboardUid = m.ControlKeyboardUid;
            });
        }

        #endregion ConstructorRegion

        #region Initialize

        /// <summary>
        /// Must run before any switch or keyboard message is handled, because those read the stored
        /// parameters. Each call assigns a new FullScreenUid, so close requests addressed to the
        /// earlier uid no longer match.
        /// </summary>
        public void Initialize(FullScreenViewModelInitializeParameters parameters)
        {
            this.parameters = parameters;
            FullScreenUid = Guid.NewGuid();

            // The hosted model comes straight from the parameters. A null model leaves
            // FrameworkElementView unchanged.
            FrameworkElementViewModel = parameters.ViewModelToUseAsDataContextOfTheHostedView;

            if (FrameworkElementViewModel != null)
            {
                UserControl control = null;

                // Chooses the view class by the model's runtime type. A model of any other type
                // leaves control null, so no view is assigned.
                if (FrameworkElementViewModel is SingleVideoInputDeviceLiveViewModel)
                {
                    if (FrameworkElementViewModel is SingleVideoInputDeviceLiveViewModel)
                        control = new SingleVideoInputDeviceLiveView();
                }
                else if (FrameworkElementViewModel is SingleVideoInputDevicePlaybackViewModel)
                {
                    if (FrameworkElementViewModel is SingleVideoInputDevicePlaybackViewModel)
                        control = new SingleVideoInputDevicePlaybackView();
                }
                else if (FrameworkElementViewModel is SingleVideoInputDeviceInstantReplayViewModel)
                {
                    if (FrameworkElementViewModel is SingleVideoInputDeviceInstantReplayViewModel)
                        control = new SingleVideoInputDeviceInstantReplayView();
                }
                else if (FrameworkElementViewModel is MapViewModel)
                {
                    if (FrameworkElementViewModel is MapViewModel)
                        control = new MapView();
                }
                else if (FrameworkElementViewModel is MapLayerViewModel)
                {
                    if (FrameworkElementViewModel is MapLayerViewModel)
                        control = new MapLayerView();
                }
                if (control != null)
                {
                    // Binds the new view to the hosted model before it is exposed through
                    // FrameworkElementView.
                    control.DataContext = FrameworkElementViewModel;
                    FrameworkElementView = control;
                }
            }
        }

        #endregion

        #region Observable Properties

        public bool IsLockedFromOpenMessage
        {
            get { return GetPropertyValue(() => IsLockedFromOpenMessage); }
            set { SetPropertyValue(() => IsLockedFromOpenMessage, value); }
        }

        /// <summary>
        /// Only Initialize, the two switch methods and Dispose change the hosted view, through
        /// SetPropertyValue.
        /// </summary>
        public UserControl FrameworkElementView
        {
            get { return GetPropertyValue(() => FrameworkElementView); }
            private set { SetPropertyValue(() => FrameworkElementView, value); }
        }

        /// <summary>
        /// Unlike FrameworkElementView, this is a plain auto-property, so setting it does not go
        /// through SetPropertyValue.
        /// </summary>
        public AbstractViewModel FrameworkElementViewModel { get; set; }

        /// <summary>
        /// Compared in isClosedRequestForMe and copied to each new tile's FullScreenId during a
        /// switch.
        /// </summary>
        public Guid FullScreenUid { get; set; }

        public bool IsBusy
        {
            get { return GetPropertyValue(() => IsBusy); }
            set { SetPropertyValue(() => IsBusy, value); }
        }


        public string BusyStatusManagerMessage
        {
            get { return GetPropertyValue(() => BusyStatusManagerMessage); }
            set { SetPropertyValue(() => BusyStatusManagerMessage, value); }
        }

        /// <summary>
        /// Changes run the forwarding handler registered in the constructor, which pushes the value
        /// into the hosted model.
        /// </summary>
        public virtual bool SetupMode { get { return GetPropertyValue(() => SetupMode); }
            set { SetPropertyValue(() => SetupMode, value); }
        }

        public virtual bool OnFlyChange { get { return GetPropertyValue(() => OnFlyChange); }
            set { SetPropertyValue(() => OnFlyChange, value); }
        }

        #endregion Observable Properties

        #region IExpectViewLoadedCallback Members

        /// <summary>
        /// Once the view has loaded, a hosted map asks its current layer to open the popups from an
        /// alarm. Other hosted models need nothing here.
        /// </summary>
        public void OnViewLoaded()
        {
            if (FrameworkElementViewModel is MapViewModel)
            {
                MapViewModel model = FrameworkElementViewModel as MapViewModel;
                if (model != null)
                {
                    model.CurrentMapLayerVM.OpenPopupsFromAlarm();
                }

            }
        }

        #endregion

        /// <summary>
        /// Runs on the dispatcher and is ignored after disposal.
        /// </summary>
        private void BusyManager_OnSystemBusyChanged(Spark.Utils.Entity.PropertyValueChangedArgs<bool> e)
        {
            dispatcher.SafeAccess(() => IsBusy = e.NewValue, () => !disposed);
        }

        /// <summary>
        /// Does nothing unless the hosted model is an AbstractSingleVideoInputDeviceViewModel.
        /// Otherwise it replaces the hosted tile with a new live tile for the same device and
        /// input.
        /// </summary>
        private void SwitchToLiveView()
        {
            AbstractSingleVideoInputDeviceViewModel singleVideoInputDeviceVm = FrameworkElementViewModel as AbstractSingleVideoInputDeviceViewModel;

            if (singleVideoInputDeviceVm != null)
            {
                SingleVideoInputDeviceLiveViewModel singleVideoInputDeviceLiveViewModel = null;
                // Captured before the resolver runs, so the new live tile starts on the last live
                // stream of the model it replaces.
                var startupStreamUid = singleVideoInputDeviceVm.LastLiveStreamUid;
                
                // The resolver calls this lambda with the new view model. Assigning the local
                // variable inside the lambda is how the code afterwards tells that initialization
                // ran.
                SingleVideoInputDeviceLiveView newTile = userControlResolver.GetUserControl<SingleVideoInputDeviceLiveView,SingleVideoInputDeviceLiveViewModel>((SingleVideoInputDeviceLiveViewModel vm) =>
                {
                    var initializeParameters = this.initializeParametersResolver.GetInitializeParameters<SingleVideoInputDeviceViewModelInitializeParameters>();

                    initializeParameters.Device = singleVideoInputDeviceVm.Device;
                    initializeParameters.VideoInput = singleVideoInputDeviceVm.VideoInput;
                    initializeParameters.StreamUid = startupStreamUid;
                    initializeParameters.AreAnalyticsEnabled = singleVideoInputDeviceVm.AreAnalyticsEnabled;

                    // Carries the keyboard uid kept current by SelectedControlKeyboardChanged
                    // messages.
                    initializeParameters.SelectedControlKeyboardUid = parameters.SelectedControlKeyboardUid;

                    vm.Initialize(initializeParameters);
                    vm.QuadContainerId = singleVideoInputDeviceVm.QuadContainerId;
                    vm.TilePositionInQuadContainer = singleVideoInputDeviceVm.TilePositionInQuadContainer;
                    vm.LastLiveStreamUid = singleVideoInputDeviceVm.LastLiveStreamUid;
                    // Marks the new tile with this host's uid, the value that
                    // CloseFullScreenRequested messages are matched against.
                    vm.IsFullScreen = true;
                    vm.FullScreenId = FullScreenUid;

                    // Here the selection state is read from the new model, not from the one it
                    // replaces.
                    if (vm.IsTileSelected && vm.CanToggleTileSelection)
                    {
                        vm.ToggleTileSelection();
                    }

                    // Playback starts only if the new model reports that it can play.
                    if(vm.CanPlay)
                    {
                        vm.Play();
                    }

                    singleVideoInputDeviceLiveViewModel = vm;
                    singleVideoInputDeviceLiveViewModel.SetupMode = singleVideoInputDeviceVm.SetupMode;
                    singleVideoInputDeviceLiveViewModel.OnFlyChange = singleVideoInputDeviceVm.OnFlyChange;
                });

                // The swap happens only when both the view and the initialized model exist.
                // Otherwise the old model stays hosted and is not disposed.
                if (newTile != null && singleVideoInputDeviceLiveViewModel != null)
                {
                    // The old model is disposed before the references move to the new tile.
                    singleVideoInputDeviceVm.Dispose();

                    FrameworkElementViewModel = singleVideoInputDeviceLiveViewModel;
                    FrameworkElementView = newTile;
                }
            }
        }

        /// <summary>
        /// Same replacement as SwitchToLiveView, but it builds an instant replay tile for the
        /// recorded stream, starting at startTimeUtc and keeping the given zoom.
        /// </summary>
        private void SwitchToInstantPlayback(Guid recordedStreamUid, Point topLeftZoomed, double zoomLevel, DateTime? startTimeUtc = null)
        {
            AbstractSingleVideoInputDeviceViewModel singleVideoInputDeviceVm = FrameworkElementViewModel as AbstractSingleVideoInputDeviceViewModel;

            if (singleVideoInputDeviceVm != null)
            {
                SingleVideoInputDeviceInstantReplayViewModel singleVideoInputDeviceInstantViewModel = null;

                var newTile = userControlResolver.GetUserControl<SingleVideoInputDeviceInstantReplayView, SingleVideoInputDeviceInstantReplayViewModel>((SingleVideoInputDeviceInstantReplayViewModel vm) =>
                {

                    var initializeParamters = this.initializeParametersResolver.GetInitializeParameters<SingleVideoInputDeviceInstantReplayViewModelInitializeParameters>();
                    initializeParamters.Device = singleVideoInputDeviceVm.Device;
                    initializeParamters.VideoInput = singleVideoInputDeviceVm.VideoInput;
                    initializeParamters.StreamUid = recordedStreamUid;

                    // With no start time supplied, replay begins three seconds before now in UTC.
                    // For example, 12:00:10 gives 12:00:07.
                    initializeParamters.StartTimeUTC = startTimeUtc.HasValue ? startTimeUtc.Value : DateTime.UtcNow - new TimeSpan(0, 0, 3);

                    initializeParamters.PlaybackOnly = false;
                    initializeParamters.UseTheStartTimeOfTheLastRecordingAsStartTime = false;
                    // Buffering, alarm, recording-button and manual recording settings come from
                    // this host's parameters, not from the replaced model.
                    initializeParamters.IsBufferingEnabled = parameters.ForceBuffering;
                    initializeParamters.BufferingPath = parameters.BufferingPath;
                    initializeParamters.BufferingMinFreeBytesToLeaveOnDisk = parameters.BufferingMinFreeBytesToLeaveOnDisk;

                    initializeParamters.TopLeftZoomed = topLeftZoomed;
                    initializeParamters.ZoomLevel = zoomLevel;
                    initializeParamters.AreAnalyticsEnabled = singleVideoInputDeviceVm.AreAnalyticsEnabled;
                    initializeParamters.AreAlarmsSupported = parameters.AreAlarmsSupported;
                    initializeParamters.IsShowStreamTypeInfoWithRecordingButton = parameters.IsShowStreamTypeInfoWithRecordingButton;
                    initializeParamters.IsManualRecordingSupported = parameters.IsManualRecordingSupported;

                    vm.Initialize(initializeParamters);
                    vm.QuadContainerId = singleVideoInputDeviceVm.QuadContainerId;
                    vm.TilePositionInQuadContainer = singleVideoInputDeviceVm.TilePositionInQuadContainer;
                    vm.LastLiveStreamUid = singleVideoInputDeviceVm.LastLiveStreamUid;
                    vm.IsFullScreen = true;
                    vm.FullScreenId = FullScreenUid;

                    // Unlike the live switch, the selection state is read from the replaced model.
                    if (singleVideoInputDeviceVm.IsTileSelected && vm.CanToggleTileSelection)
                    {
                        vm.ToggleTileSelection();
                    }
                    singleVideoInputDeviceInstantViewModel = vm;
                    singleVideoInputDeviceInstantViewModel.SetupMode = singleVideoInputDeviceVm.SetupMode;
                    singleVideoInputDeviceInstantViewModel.OnFlyChange = singleVideoInputDeviceVm.OnFlyChange;
                });

                // As in the live switch, a failed build leaves the current model hosted and not
                // disposed.
                if (newTile != null && singleVideoInputDeviceInstantViewModel != null)
                {
                    singleVideoInputDeviceVm.Dispose();

                    FrameworkElementViewModel = singleVideoInputDeviceInstantViewModel;
                    FrameworkElementView = newTile;
                }
            }
        }
        /// <summary>
        /// Uses reference equality, so after a swap, messages from the replaced model are ignored.
        /// </summary>
        private bool isOneOfMineViewModel(object vm)
        {
            return FrameworkElementViewModel == vm;
        }

        /// <summary>
        /// The id must be a boxed Guid, since the unboxing cast throws for any other type.
        /// </summary>
        private bool isClosedRequestForMe(object id)
        {
            if ((Guid) id == FullScreenUid)
                return true;
            return false;

        }

        /// <summary>
        /// The hosted model is handed back through InsertTileRequested before the close request,
        /// and it is not disposed here.
        /// </summary>
        private void CloseFullscreen()
        {
            broker.Broadcast(this, new InsertTileRequested(FrameworkElementViewModel));
            broker.Broadcast(this, new CloseViewRequest(this));
        }

        /// <summary>
        /// Queued to the dispatcher. Escape closes the full screen view, and every other key is
        /// ignored.
        /// </summary>
        void Keyboard_OnKeyDown(object sender, KeyPressedArgs e)
        {
             this.dispatcher.SafeAccessAsync(() =>
                    {
                       
                        switch (e.Key)
                        {
                                case SharpDX.DirectInput.Key.Escape:
                                {
                                   CloseFullscreen();
                                    break;
                                }
                        }

                    });
        }

        #region DisposeAble

        /// <summary>
        /// Only the first call does any work. With disposing false, only the flag is set. The
        /// hosted view and model are released, but the model is not disposed.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    this.keyboard.OnKeyDown -= Keyboard_OnKeyDown;

                    busyManager.SystemBusyChanged -= BusyManager_OnSystemBusyChanged;

                    FrameworkElementView = null;
                    FrameworkElementViewModel = null;
                }

                // Set after cleanup. From here on, the !disposed conditions drop dispatcher work
                // that was already queued.
                disposed = true;
            }

            // Call base class implementation.
            base.Dispose(disposing);
        }
        #endregion
    }
}
