/*
 * Hosts one QuadView in a popup window. Initialize resolves the quad view and its view model,
 * configures their parameters, applies the requested mode, and sets TileContent and ContentId from
 * the quad's first tile. It then watches the view model's playback flag to refresh the two
 * CanSwitch properties. Broker subscriptions in the constructor close the popup when its map layer
 * closes or when a close-all request arrives, and make it blink when a blink request carries a
 * matching ContentId. OnViewClosed announces the closure, and Dispose releases the tile content,
 * disposes the quad view model and stops the observer.
 */
using System;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;
using log4net;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.DAL.Properties;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Observers;
using Topics.Radical.Validation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Spark.Client.Utils.CommandLineHelpers;
using Spark.UserControls.Presentation.VideoMaps;
using Spark.UserControls.Presentation.VideoMaps.Models;
using System.Windows;

namespace Spark.Client.Presentation
{
    public class PopupQuadViewModel : AbstractViewModel, IExpectViewClosedCallback
    {
        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(PopupQuadViewModel));
        protected readonly IUserControlResolver userControlResolver;

        private readonly IInitializeParametersResolver initializeParametersResolver;
        /// <summary>
        /// Checked by every broker handler and by the dispatcher condition, so work arriving after
        /// Dispose is ignored; it is set at the end of the managed cleanup.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Created in Initialize to watch QuadViewModel and stopped in Dispose.
        /// </summary>
        private PropertyChangedMonitor<QuadViewModel> propertyObserverForQuadVM;

        #endregion //Fields

        #region Constructors


        public PopupQuadViewModel(IMessageBroker broker, IUserControlResolver userControlResolver, ISmartDispatcher dispatcher, IInitializeParametersResolver initializeParametersResolver, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.userControlResolver = userControlResolver;
            this.initializeParametersResolver = initializeParametersResolver;

            // TileContent starts as null and is replaced in Initialize only when the quad has
            // tiles.
            SetInitialPropertyValue(() => TileContent, () => default(UserControl));
            SetInitialPropertyValue(() => IsBlinking, false);

            broker.Subscribe<ViewModelClosed>(this, InvocationModel.Default, (s, m) =>
                                                                                  {
                                                                                      if (disposed)
                                                                                          return;

                                                                                      // The popup closes only when the closed view model
                                                                                      // is the same layer instance that the designer item
                                                                                      // reports as its parent.
                                                                                      var mapLayerVm = m.ViewModel as MapLayerViewModel;

                                                                                      if (mapLayerVm != null && mapLayerVm == MapDeviceDesignerItemViewModel.ParentLayerViewModel)
                                                                                      {
                                                                                          broker.Broadcast(this, new CloseViewRequest(this));
                                                                                      }

                                                                                  });
            broker.Subscribe<PopupCloseAllCommand>(this, InvocationModel.Default, (s, m) =>
                                                                                      {
                                                                                          if (disposed)
                                                                                              return;

                                                                                          broker.Broadcast(this, new CloseViewRequest(this));

                                                                                      });

            // The handler runs through dispatcher.SafeAccess, so the disposed check and the blink
            // happen on the dispatcher.
            broker.Subscribe<BlinkPopupQuadViewRequested>(this, InvocationModel.Default, (s, m) => dispatcher.SafeAccess(() =>
            {
                if (disposed)
                {
                    return;
                }

                // ContentId comes from the first tile in Initialize, so only requests for that
                // tile make this popup blink. Each set is followed by an explicit notification, so
                // listeners see true and then false.
                if (m.ContainerId == ContentId)
                {
                    IsBlinking = true;
                    OnPropertyChanged(() => IsBlinking);
                    IsBlinking = false;
                    OnPropertyChanged(() => IsBlinking);
                }
            }));
        }

        #endregion //Constructors

        #region Public Properties


        /// <summary>
        /// Assigned inside the resolver callback in Initialize and cleared in Dispose, which is why
        /// the command wrappers check it for null.
        /// </summary>
        public QuadViewModel QuadViewModel { get; set; }

        /// <summary>
        /// True only when a quad view model exists, its playback command can execute and the popup
        /// is not Offline; the observer in Initialize re-raises it.
        /// </summary>
        public bool CanSwitchToPlayback
        {
            get { return QuadViewModel != null && ((ICommand)QuadViewModel.SwitchToPlaybackCommand).CanExecute(null) && PopupQuadMode != QuadMode.Offline; }
        }

        /// <summary>
        /// Runs the command without checking CanSwitchToPlayback; Initialize also calls it for
        /// Playback mode.
        /// </summary>
        public void SwitchToPlayback()
        {
            if (QuadViewModel == null)
                return;

            ((ICommand)QuadViewModel.SwitchToPlaybackCommand).Execute(null);

        }

        public bool CanSwitchToLive
        {
            get { return QuadViewModel != null && ((ICommand)QuadViewModel.SwitchToLiveCommand).CanExecute(null) && PopupQuadMode != QuadMode.Offline; }
        }

        public void SwitchToLive()
        {
            if (QuadViewModel == null)
                return;

            ((ICommand)QuadViewModel.SwitchToLiveCommand).Execute(null);
        }


        public UserControl TileContent
        {
            get { return GetPropertyValue(() => TileContent); }
            protected set { SetPropertyValue(() => TileContent, value); }
        }


        public string MainViewTitle
        {
            get { return GetPropertyValue(() => MainViewTitle); }
            protected set { SetPropertyValue(() => MainViewTitle, value); }
        }


        public bool IsBlinking
        {
            get { return GetPropertyValue(() => IsBlinking); }
            protected set { SetPropertyValue(() => IsBlinking, value); }
        }


        public MapDeviceVideoCamDesignerItemViewModel MapDeviceDesignerItemViewModel
        {
            get { return GetPropertyValue(() => MapDeviceDesignerItemViewModel); }
            set { SetPropertyValue(() => MapDeviceDesignerItemViewModel, value); }
        }

        public Guid ContentId { get; set; }

        public IQuad Quad { get; set; }

        public IMapLayer ParentMapLayer { get; set; }

        /// <summary>
        /// This is the mode the caller asked for; the quad view model itself is always initialised
        /// as Online and then switched.
        /// </summary>
        public QuadMode PopupQuadMode { get; set; }

        #endregion //Public Properties

        #region Public Methods

        /// <summary>
        /// Dereferences quad for its name, so quad must not be null; startTime is passed through
        /// unchanged as the UTC start time.
        /// </summary>
        public void Initialize(IMapLayer parentMapLayer, IQuad quad, DateTime? startTime, QuadMode popupQuadMode)
        {
            Quad = quad;
            PopupQuadMode = popupQuadMode;
            ParentMapLayer = parentMapLayer;

            SetInitialPropertyValue(() => MainViewTitle, quad.Name);

            // The callback stores the view model, fills its parameters and applies the popup mode.
            var quadView = userControlResolver.GetUserControl<QuadView, QuadViewModel>(vm =>
            {

                QuadViewModel = vm;
                var parameters = initializeParametersResolver.GetInitializeParameters<QuadViewModelInitializeParameters>();

                parameters.StartTimeUTC = startTime;
                parameters.Quad = quad;
                // The quad starts Online here; Offline and Playback are applied afterwards, once
                // vm.Initialize has run.
                parameters.QuadMode = QuadMode.Online;
                parameters.AreAnalyticsEnabled = Settings.Default.AreAnalyticsEnabled;
            

                // In export player boot mode, alarms, the stream-type info with the recording
                // button, and manual recording are all turned off.
                bool isInExportPlayerMode = BootConfiguration.BootMode == ApplicationBootMode.ExportPlayer;
                parameters.AreAlarmsSupported = !isInExportPlayerMode;
                parameters.IsShowStreamTypeInfoWithRecordingButton = !isInExportPlayerMode;
                parameters.IsManualRecordingSupported = !isInExportPlayerMode;

                vm.Initialize(parameters, null);
                vm.SetupMode = false;

                // Offline switches tile 1 to playback and returns, skipping the Playback branch;
                // an Online popup is not switched.
                if (PopupQuadMode == QuadMode.Offline)
                {
                    QuadViewModel.SwitchTileToPlayback(1);
                    return;
                }

                if (PopupQuadMode == QuadMode.Playback)
                {
                    SwitchToPlayback();
                }
            });

            if (quadView != null)
            {
                // Content is applied only if the quad has at least one tile. For example, with
                // tiles A and B, ContentId becomes A's ContentUid.
                if (quad.Tiles != null && quad.Tiles.Any())
                {
                    ContentId = quad.Tiles.FirstOrDefault().ContentUid;
                    // Detaches the behaviors from the previous TileContent before it is replaced.
                    userControlResolver.DetachViewBehaviors(TileContent);
                    TileContent = quadView;
                }
            }

            propertyObserverForQuadVM = PropertyObserver.For(QuadViewModel);

            // Each change of IsQuadInPlaybackMode queues a refresh of both CanSwitch properties on
            // the dispatcher, on condition that the popup is not disposed.
            propertyObserverForQuadVM.Observe(m => m.IsQuadInPlaybackMode, (m, p) =>
                                                                  dispatcher.SafeAccessAsync(() =>
                                                                                                 {
                                                                                                     OnPropertyChanged(() => CanSwitchToPlayback);
                                                                                                     OnPropertyChanged(() => CanSwitchToLive);
                                                                                                 },
                                                                                () => !disposed));

            // Raised once here so bindings pick up the initial state after setup.
            OnPropertyChanged(() => CanSwitchToPlayback);
            OnPropertyChanged(() => CanSwitchToLive);
        }

        #endregion //Public Methods

        #region IExpectViewClosedCallback

        public void OnViewClosed()
        {
            // Broadcasts this view model as closed, so subscribers to ViewModelClosed can react.
            broker.Broadcast(this, new ViewModelClosed(this));
        }

        #endregion

        #region Overrides of AbstractViewModel

        /// <summary>
        /// On the first managed call, it releases TileContent through the resolver, disposes and
        /// clears QuadViewModel, and stops the observer. base.Dispose runs on every call, even
        /// after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Dispose managed resources.

                    if (TileContent != null)
                    {
                        userControlResolver.Release(TileContent);
                    }

                    if (QuadViewModel != null)
                    {
                        QuadViewModel.Dispose();
                        QuadViewModel = null;
                    }

                    if (propertyObserverForQuadVM != null)
                        propertyObserverForQuadVM.StopMonitoring();
                    propertyObserverForQuadVM = null;
                }

                // Note disposing has been done.
                disposed = true;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
