/*
 * Runs one quad as a dockable grid of tiles, where each tile is an EditTileView whose content is a
 * live video, playback video, instant replay, map, placeholder or empty view built through the
 * user control resolver. Initialize reads the quad entity from its parameters, derives the tile
 * index list from rows times columns and fills Tiles in index order; ChangeQuad later reconciles
 * the existing Tiles with an updated quad entity instead of rebuilding them all. Broker messages
 * sent by tile content view models are mapped back to their owning tile through the content view
 * model reference and routed to mode switches, resets or emptying, mostly on the dispatcher with a
 * !disposed condition. Drag and drop writes to the persisted quad tiles only in setup mode;
 * outside it a drop is an on-the-fly change that ResetTileView can later replace with the saved
 * content. The busy overlay is recomputed from IamBusy, the system busy flag and IsFloating
 * whenever any of them changes.
 */
using Spark.Client.Sdk;
using Spark.Membership;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.UserControls.Presentation.VideoMaps;
using Spark.Utils;
using Spark.Utils.BusyManagement;
using Spark.Utils.Messaging;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Windows.Behaviors;
using Topics.Radical.Windows.Input;
using Topics.Radical.Windows.Presentation.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using Spark.DAL;
using Spark.DAL.Properties;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Represents the playback quad page view model.
    /// </summary>
    public class QuadViewModel
        : AbstractDockableViewModel, ICanBeBusy
    {
        #region [ Constants ]
        /// <summary>
        /// Smallest size of one tile in WPF units; Initialize and ChangeQuad multiply it by the
        /// column and row counts to get ContentMinWidth and ContentMinHeight.
        /// </summary>
        private const int MIN_TILE_WIDTH = 20;
        private const int MIN_TILE_HEIGHT = 20;

        /// <summary>
        /// Milliseconds the one-shot switch timers wait after a switch command has set the busy
        /// message and overlay, so the command returns first and the tile rebuild runs later from
        /// the timer callback.
        /// </summary>
        private const int SWITCH_QUAD_TO_LIVE_MILLISECONDS_DELAY = 100;
        private const int SWITCH_QUAD_TO_PLAYBACK_MILLISECONDS_DELAY = 100;
        #endregion

        #region [ Dependencies ]
        private readonly IViewResolver resolver;
        private readonly IUserControlResolver userControlResolver;
        /// <summary>
        /// Used by ChangeQuad to release the old content view model of a tile before new content is
        /// built into the same tile.
        /// </summary>
        private readonly IReleaseComponents releaser;
        private readonly IConventionsHandler conventions;
        private readonly IViewModelResolver viewModelResolver;
        private readonly IBusyManager busyManager;
        /// <summary>
        /// Supplies a fresh initialize-parameters object for every live, playback, instant replay
        /// and unsupported-playback view model built here.
        /// </summary>
        private readonly IInitializeParametersResolver initializeParametersResolver;
        /// <summary>
        /// Created from the factory in the constructor and set to null in Dispose; every resource
        /// lookup by uid, from tile building to instant replay timestamps, goes through it.
        /// </summary>
        private IClientSdk clientSdk;
        /// <summary>
        /// May be null when the SDK has no active directory module; the constructor and Dispose
        /// both check for that before touching its event.
        /// </summary>
        private IDirectoryServiceModule directoryServiceModule;
        #endregion

        #region [ Fields ]
        /// <summary>
        /// Set by Initialize and read by the tile builders, the switch command can-execute checks
        /// and several broker handlers, so those paths expect Initialize to have run; Dispose sets
        /// it back to null.
        /// </summary>
        private QuadViewModelInitializeParameters parameters;
        /// <summary>
        /// Holds the indexes 0 to Rows*Columns-1, rebuilt by updateTileIndexes; Initialize and
        /// ChangeQuad walk it to decide which tiles exist.
        /// </summary>
        private IList<ushort> tilesIndexes;
        /// <summary>
        /// Passed to every map view model this class creates; Initialize replaces it only when it
        /// is given a non-null list, so a later call without one keeps the previous list.
        /// </summary>
        private IEnumerable<IAlarmResource> sourceIDListToMonitorAlarms;
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(QuadViewModel));
        /// <summary>
        /// One-shot timers that run the whole-quad switches on a thread-pool thread; both are
        /// stopped and disposed in Dispose.
        /// </summary>
        private System.Threading.Timer switchQuadToLiveTimer;
        private System.Threading.Timer switchQuadToPlaybackTimer;
        /// <summary>
        /// Becomes true at the end of Dispose; the dispatcher calls throughout the class pass
        /// !disposed as their condition argument.
        /// </summary>
        private bool disposed;
        #endregion

        #region [ Construction ]

        /// <summary>
        /// Initialize a new <see cref="QuadViewModel"/> instance.
        /// </summary>
        public QuadViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IViewResolver resolver, IUserControlResolver userControlResolver,
            IReleaseComponents releaser, IConventionsHandler conventions, IViewModelResolver viewModelResolver, IBusyManager busyManager, IInitializeParametersResolver initializeParametersResolver,
            IClientSdkFactory clientSdkFactory, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.resolver = resolver;
            this.userControlResolver = userControlResolver;
            this.releaser = releaser;
            this.conventions = conventions;
            this.viewModelResolver = viewModelResolver;
            this.busyManager = busyManager;
            this.initializeParametersResolver = initializeParametersResolver;

            //ClientSdk
            this.clientSdk = clientSdkFactory.Create();
            // The directory module can be null, which is why its event subscription below is
            // conditional.
            this.directoryServiceModule = clientSdk.GetActiveDirectoryServiceModule();

            //Subcribe to the IsConnected to repaint the quad (if necessary)
            if (directoryServiceModule != null)
            {
                // Lets the quad reload its tiles when the directory connection comes back; Dispose
                // removes this handler.
                directoryServiceModule.OnIsConnectedChanged += QuadViewModel_OnIsConnectedChanged;
            }

            // Initialize members.
            this.tilesIndexes = new List<ushort>();
            this.sourceIDListToMonitorAlarms = null;
            // A due time and period of -1 (Timeout.Infinite) create the timer disarmed, so it
            // fires only after SwitchToLiveCommand calls Change; the callback runs on a
            // thread-pool thread, which is why SwitchQuadToLive goes through the dispatcher.
            this.switchQuadToLiveTimer = new Timer(o => { this.SwitchQuadToLive(); }, null, -1, -1);
            this.switchQuadToPlaybackTimer = new Timer(o => { this.SwitchQuadToPlayback(); }, null, -1, -1);
            this.disposed = false;

            // Initialize properties.

            this.SetInitialPropertyValue(() => Quad, () => {
                // The quad stays null until Initialize assigns the entity from its parameters;
                // CloseCommand, ChangeQuad and the tile handlers read it afterwards.
                return (IQuad)null;
            });
            this.SetInitialPropertyValue(() => QuadFormat, QuadFormats.TwentyFourByNine);
            // Rows and Columns start at one each, so before Initialize the index list would
            // describe a single tile.
            this.SetInitialPropertyValue(() => Rows, 1);
            this.SetInitialPropertyValue(() => Columns, 1);
            // Tiles is created once here; later code only adds, inserts, removes or clears items
            // in this same collection.
            this.SetInitialPropertyValue(() => Tiles, new System.Collections.ObjectModel.ObservableCollection<EditTileView>());
            this.SetInitialPropertyValue(() => ContentMinWidth, MIN_TILE_WIDTH);
            this.SetInitialPropertyValue(() => ContentMinWidth, MIN_TILE_WIDTH);
            // Scroll bars start on Auto to match a docked window; the IsFloating handler switches
            // them.
            this.SetInitialPropertyValue(() => HorizontalScrollBarVisibility, System.Windows.Controls.ScrollBarVisibility.Auto);
            this.SetInitialPropertyValue(() => VerticalScrollBarVisibility, System.Windows.Controls.ScrollBarVisibility.Auto);
            this.SetInitialPropertyValue(() => IamBusy, false);
            this.SetInitialPropertyValue(() => ShowBusyStatusManager, false);
            // Default overlay text; the switch commands replace it while a mode switch is pending
            // and the switch methods restore it afterwards.
            this.SetInitialPropertyValue(() => ShowBusyStatusManagerMessage, Spark.Localization.Strings.LoadingPleaseWait);

            // Define property metadata.
            this.GetPropertyMetadata(() => this.Quad).AddCascadeChangeNotifications(() => this.QuadFormat).AddCascadeChangeNotifications(() => this.ContentId);
            // When the document becomes active or inactive, the new value is pushed to every tile
            // view model whose DataContext is an EditTileViewModel; other tiles are skipped.
            this.GetPropertyMetadata(() => IsDocumentActive).OnChanged(pvc => Tiles.ForEach(x =>
            {
                if (x.DataContext is EditTileViewModel)
                {
                    (x.DataContext as EditTileViewModel).IsActive = pvc.NewValue;
                }
            }));

            // This runs when the Tiles property value changes, not when items are added to the
            // collection, and copies the quad's SetupMode to every edit tile view model.
            this.GetPropertyMetadata(() => this.Tiles).OnChanged(pvc => Tiles.ForEach(x =>
            {
                if (x.DataContext is EditTileViewModel)
                {
                    (x.DataContext as EditTileViewModel).SetupMode = this.SetupMode;
                }
            }));

            // The overlay shows only while floating and busy, locally or system-wide; for example
            // IamBusy true, SystemBusy false, IsFloating false gives false, so a docked quad never
            // shows the overlay.
            this.GetPropertyMetadata(() => IamBusy).OnChanged(pvc =>
            {
                this.dispatcher.SafeAccess(() =>
                {
                    this.ShowBusyStatusManager = (pvc.NewValue || this.busyManager.SystemBusy) && this.IsFloating;
                }, () => { return !disposed; });
            });
            // Same overlay formula as the IamBusy handler, with the new IsFloating value in place
            // of the stored one.
            this.GetPropertyMetadata(() => IsFloating).OnChanged(pvc =>
            {
                this.dispatcher.SafeAccess(() =>
                {
                    ShowBusyStatusManager = (IamBusy || this.busyManager.SystemBusy) && pvc.NewValue;
                    if (pvc.NewValue)
                    {
                        // A floating window disables both scroll bars, while a docked one lets
                        // them appear as needed.
                        HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                        VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Disabled;
                    }
                    else
                    {
                        HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                        VerticalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Auto;
                    }
                }, () => { return !disposed; });
            });

            // Subscribe for necessary events.
            this.busyManager.SystemBusyChanged += BusyManager_OnSystemBusyChanged;
            // Initialize commands.
            this.HideCommand = DelegateCommand.Create().OnExecute(o => { }).OnCanExecute(o => { return true; });
            // Closing asks, by broadcast, for the document with this quad's uid to be closed; the
            // quad must already be set by Initialize.
            this.CloseCommand = DelegateCommand.Create().OnExecute(o => { broker.Broadcast(this, new CloseDocumentRequested(this.Quad.Uid)); }).OnCanExecute(o => { return true; });

            // Sets the busy text and overlay right away, then arms the live timer so
            // SwitchQuadToLive runs 100 ms later.
            this.SwitchToLiveCommand = DelegateCommand.Create().OnExecute(o =>
            {
                ShowBusyStatusManagerMessage = Localization.Strings.SwitchingToLive;
                ShowBusyStatusManager = true;
                // Due time 100 and period -1 make the timer fire once; another command before it
                // fires just restarts the countdown.
                this.switchQuadToLiveTimer.Change(SWITCH_QUAD_TO_LIVE_MILLISECONDS_DELAY, -1);
            }).OnCanExecute(o => { return IsQuadInPlaybackMode && !parameters.PlaybackOnly; });

            // Playback is offered only while live, when the quad is not playback-only, and when at
            // least one tile reports IsPlaybackable; EditTileContentChanged re-evaluates this
            // condition.
            this.SwitchToPlaybackCommand = DelegateCommand.Create().OnExecute(o =>
            {
                ShowBusyStatusManagerMessage = Localization.Strings.SwitchingToPlayback;
                ShowBusyStatusManager = true;
                this.switchQuadToPlaybackTimer.Change(SWITCH_QUAD_TO_PLAYBACK_MILLISECONDS_DELAY, -1);
            }).OnCanExecute(o => { return !IsQuadInPlaybackMode && !parameters.PlaybackOnly && Tiles.Any(p => p.DataContext != null && p.DataContext is EditTileViewModel && (p.DataContext as EditTileViewModel).IsPlaybackable); });

            // Register Broker subscriptions.

            this.broker
                .Subscribe<QuadModified>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        // A changed quad entity with the same uid as this one is applied through
                        // ChangeQuad, and only then is any full-screen view of this quad told to
                        // close via FullScreenViewModelClosed with ContentId.
                        dispatcher.SafeAccessAsync(() =>
                        {
                            if (ChangeQuad(m.Quad))
                            {
                                broker.Dispatch(this, new FullScreenViewModelClosed(ContentId));
                            }
                        }, () => { return !disposed; });
                    }
                );

            this.broker
                .Subscribe<EditTileContentChanged>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        dispatcher.SafeAccessAsync(() =>
                        {
                            // Tile contents change whether they can play back, so the playback
                            // command's can-execute result is refreshed on each such change.
                            SwitchToPlaybackCommand.EvaluateCanExecute();
                        }, () => { return !disposed; });
                    }
                );

            this.broker
                .Subscribe<SwitchToInstantReplayRequest>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        // The owning tile is found synchronously on the dispatcher, while the
                        // recording query below runs on the handler's own thread.
                        EditTileViewModel editTileVm = null;
                        dispatcher.SafeAccess(() =>
                        {
                            editTileVm = getEditTileViewModelForTileContentViewModel(s);
                        }, () => { return !disposed; });

                        if (editTileVm != null)
                        {
                            DateTime? timstampForInstantReplay = null;
                            // Without a recorded stream, or on any failure below, the timestamp
                            // stays null and the replay view falls back to three seconds before
                            // the current time.
                            var recordedStream = clientSdk.GetResource<IRecordedStream>(m.RecordedStreamUid);
                            if (recordedStream != null)
                            {
                                try
                                {
                                    // Asks for every recording segment of the stream across the
                                    // whole DateTime range and blocks this handler thread until
                                    // the answer arrives.
                                    Task<RecordingTimeStampsResult> ttt = recordedStream.GetRecordingTimestamps(DateTime.MinValue, DateTime.MaxValue, TimeSpan.Zero);
                                    ttt.Wait();
                                    if (ttt.Result.AnswerReceived)
                                    {
                                        // Only the last segment is used, since instant replay
                                        // starts near the end of what was recorded.
                                        var lastTimstamp = ttt.Result.Timestamps.LastOrDefault();
                                        if (lastTimstamp != null)
                                        {
                                            // Starts three seconds before the end of the last
                                            // segment, clamped to its start; a segment from 100 s
                                            // to 102 s gives 99 s, which is below 100 s, so 100 s
                                            // is used.
                                            timstampForInstantReplay = lastTimstamp.StopTimeUTC - TimeSpan.FromSeconds(3);
                                            if (timstampForInstantReplay < lastTimstamp.StartTimeUTC)
                                            {
                                                timstampForInstantReplay = lastTimstamp.StartTimeUTC;
                                            }
                                        }
                                    }
                                }
                                catch (Exception) { }
                            }

                            // The instant replay view is built back on the dispatcher with the
                            // zoom area and level carried by the request.
                            dispatcher.SafeAccessAsync(() =>
                            {
                                this.SwitchToIstantReplay(editTileVm, m.RecordedStreamUid, m.TopLeftZoommed, m.ZoomLevel, timstampForInstantReplay);
                            }, () => { return !disposed; });
                        }
                    }
                );

            this.broker
                .Subscribe<SwitchToLiveRequested>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        // The sender is a tile content view model; only a non-full-screen content
                        // owned by one of this quad's tiles is switched back to live.
                        dispatcher.SafeAccessAsync(() =>
                        {
                            var editTileVM = getEditTileViewModelForTileContentViewModel(s);
                            if (editTileVM != null)
                            {
                                this.SwitchTileMode(editTileVM, QuadMode.Live);
                            }
                        }, () => { return !disposed; });
                    }
                );

            this.broker
                .Subscribe<UndoTileRequest>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        // Undo rebuilds the sender's tile from the saved quad entity, discarding
                        // any on-the-fly content.
                        dispatcher.SafeAccessAsync(() =>
                        {
                            var editTileVM = getEditTileViewModelForTileContentViewModel(s);
                            if (editTileVM != null)
                            {
                                this.ResetTileView(editTileVM);
                            }
                        }, () => { return !disposed; });
                    }
                );

            this.broker
                .Subscribe<EmptyTileRequest>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        // Senders that are not content of one of this quad's tiles are ignored, so
                        // several open quads can share the broker.
                        dispatcher.SafeAccessAsync(() =>
                        {
                            if (this.isOneOfMineViewModel(s))
                            {
                                // The tile entity with the same index is removed from the quad, if
                                // one exists, before the view is emptied.
                                var tile = this.Quad.Tiles.FirstOrDefault(qt => qt.Index == m.Index);
                                if (tile != null)
                                {
                                    Quad.RemoveTile(tile);
                                    tile = null;
                                }

                                // Passing false for isFullScreen makes EmptyTile call
                                // CancelContent with true, marking the quad as saved.
                                this.EmptyTile(m.Index, false);
                            }
                        }, () => { return !disposed; });
                    }
                );

            this.broker.Subscribe<MapLayerRemoved>(
                this,
                InvocationModel.Default,
                (s, m) =>
                {
                    // Every tile showing the removed map layer loses its entity in the quad and is
                    // emptied in the view.
                    dispatcher.SafeAccessAsync(() =>
                        {
                            this.Quad.Tiles.Where(x => x.ContentUid == m.MapLayer.Uid).ForEach(tile =>
                            {
                                this.Quad.RemoveTile(tile);
                                this.EmptyTile(tile.Index, false);
                            });
                        }
                    );
                }
            );

            this.broker
                .Subscribe<EditTileRequest>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                    }
                );

            this.broker
                .Subscribe<DiscardedChanges>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        // Compares the current grid size with the quad held in the parameters to
                        // decide how to revert.
                        dispatcher.SafeAccess(() =>
                        {
                            // If we added rows or columns
                            if (Columns > parameters.Quad.Columns || Rows > parameters.Quad.Rows)
                            {
                                // If the grid grew, ChangeQuad is re-run with the current quad,
                                // rebuilding the tiles from the quad entity.
                                ChangeQuad(this.Quad);
                            }
                            else if (Columns < parameters.Quad.Columns || Rows < parameters.Quad.Rows)
                            {
                                // If the grid shrank, the whole document is asked to close instead
                                // of being rebuilt.
                                this.broker.Broadcast(this, new CloseDocumentRequested(Quad.Uid));
                            }
                            else
                            {
                                // With an unchanged grid size each tile is reset from the quad
                                // entity, dropping unsaved contents.
                                this.Tiles.ForEach(x =>
                                    {
                                        var editTileVm = x.DataContext as EditTileViewModel;
                                        if (editTileVm == null) { return; }
                                        this.ResetTileView(editTileVm);
                                    });

                            }
                        }, () => { return !disposed; });
                    }
                );

            this.broker
                .Subscribe<ReloadOnConfigurationChanged>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        // On a configuration reload each tile gets the current SetupMode and is
                        // rebuilt from the quad entity; this class broadcasts the same message
                        // itself when the directory reconnects.
                        dispatcher.SafeAccess(() =>
                        {
                            this.Tiles.ForEach(x =>
                            {
                                var editTileVm = x.DataContext as EditTileViewModel;
                                if (editTileVm == null) { return; }
                                editTileVm.SetupMode = this.SetupMode;
                                this.ResetTileView(editTileVm);
                            });
                        }, () => { return !disposed; });
                    }
                );

            this.broker
                .Subscribe<QaudTileContentUidAppeared>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        dispatcher.SafeAccess(() =>
                        {
                            // Indexes beyond the built tiles are ignored, for example index 9 in a
                            // 3x3 quad whose Tiles hold 0 to 8.
                            if (m.TileIndex >= this.Tiles.Count)
                            {
                                return;
                            }

                            var tileView = this.Tiles[m.TileIndex];
                            if (tileView != null)
                            {
                                // Only a tile still showing a WaitingForResourceTileViewModel is
                                // filled; tiles that already show content are left unchanged.
                                var tileVm = tileView.DataContext as EditTileViewModel;

                                //Popolate this waiting tile (if necessary)
                                if (tileVm != null && tileVm.TileContentViewModel is WaitingForResourceTileViewModel)
                                {
                                    if (m.Resource is IVideoInput)
                                    {
                                        var videoInput = m.Resource as IVideoInput;
                                        // The startup stream uid from the parameters is used both
                                        // as the stream and as the last live stream of the new
                                        // camera view.
                                        UserControl uc = BuildCameraViewAndViewModel(m.TileIndex, videoInput, this.parameters.QuadMode, this.parameters.StartupStreamUid, this.parameters.StartupStreamUid, false, Settings.Default.UseTheStartTimeOfTheLastRecordingAsStartTime, this.parameters.ForceBuffering, this.parameters.StartTimeUTC, this.parameters.AreAnalyticsEnabled, this.parameters.PlaybackOnly);
                                        if (uc != null)
                                        {
                                            tileVm.Initialize(m.TileIndex, uc, true);
                                        }
                                    }
                                    else if (m.Resource is IMapLayer)
                                    {
                                        //Initialize the map view
                                        var mapView = userControlResolver.GetUserControl<MapView, MapViewModel>(vm =>
                                        {
                                            // ContentId holds the quad uid as a string, set in
                                            // Initialize, so it is parsed back to a Guid for the
                                            // child view model.
                                            vm.QuadContainerId = new Guid(ContentId); //set the QuadContainerId of this child (here we cast the string to a Guid)
                                            vm.Initialize(m.Resource.Uid, m.TileIndex, sourceIDListToMonitorAlarms); //special initialize method
                                        });

                                        if (mapView != null)
                                        {
                                            tileVm.Initialize(m.TileIndex, mapView, true);
                                        }
                                    }
                                }
                            }
                        }, () => { return !disposed; });
                    }
                );

            this.broker
                .Subscribe<SelectedControlKeyboardChanged>(
                    this,
                    InvocationModel.Default,
                    (s, m) =>
                    {
                        // Stored in the parameters so later camera views receive the newly
                        // selected control keyboard uid; tiles already built keep theirs.
                        this.parameters.SelectedControlKeyboardUid = m.ControlKeyboardUid;
                    }
                );
        }
        #endregion

        #region [ Setup Mode ]
        /// <summary>
        /// Pushes the new SetupMode to every edit tile, and when entering setup mode resets any
        /// tile whose content was changed on the fly so the saved quad content shows again.
        /// </summary>
        protected override void SetupMode_OnChanged(PropertyValueChangedArgs<bool> pvc)
        {
            this.Tiles.ForEach(x =>
                {
                    var tileVm = x.DataContext as EditTileViewModel;
                    if (tileVm == null) { return; }
                    tileVm.SetupMode = this.SetupMode;

                    if (this.SetupMode == true)
                    {
                        if (tileVm.TileContentViewModel is AbstractDockableViewModel &&
                            (tileVm.TileContentViewModel as AbstractDockableViewModel).OnFlyChange == true)
                        {
                            // OnFlyChange is set on content dropped outside setup mode, so this
                            // reset discards drops that were never written to the quad entity.
                            ResetTileView(tileVm);
                        }
                    }
                });

            // The base handler runs after the tiles have been updated.
            base.SetupMode_OnChanged(pvc);
        }
        #endregion

        #region [ Initialization ]

        /// <summary>
        /// Builds the whole tile grid from the parameters; a repeated call clears the old tiles
        /// first and rebuilds everything.
        /// </summary>
        public virtual void Initialize(
            QuadViewModelInitializeParameters parameters,
            IEnumerable<IAlarmResource> sourceIDListToMonitorAlarms = null
        )
        {
            log.Debug(string.Format("Initialize BEGIN - Quad {0} ShowBusyStatusManager = {1}", parameters.Quad == null ? "NOT INITIALIZED" : parameters.Quad.Name, this.ShowBusyStatusManager));

            this.parameters = parameters;

            // A null list keeps the alarm resources from an earlier call.
            if (sourceIDListToMonitorAlarms != null)
            {
                this.sourceIDListToMonitorAlarms = sourceIDListToMonitorAlarms;
            }

            // Only Live and Playback set the quad mode here; for LiveAndPlayback neither case
            // runs, the earlier values remain and each video tile picks its own mode below.
            switch (this.parameters.QuadMode)
            {
                case QuadMode.Live:
                    {
                        this.IsQuadInPlaybackMode = false;
                        this.StatusQuadString = Localization.Strings.Live;
                        break;
                    }
                case QuadMode.Playback:
                    {
                        this.IsQuadInPlaybackMode = true;
                        this.StatusQuadString = Localization.Strings.Playback;
                        break;
                    }
            }

            // IamBusy drives the overlay through its change handler and is set back to false once
            // the build below returns.
            this.IamBusy = true;
            this.dispatcher.SafeAccess(() =>
            {
                try
                {
                    // Clearing first detaches and releases the views of a previous Initialize so
                    // the new tiles are not appended after them.
                    ClearTiles();

                    // These values are set without change notification, so the Rows and Columns
                    // setter callbacks do not run; updateTileIndexes is therefore called
                    // explicitly afterwards.
                    SetPropertyValueNotificationSuspended(() => Rows, this.parameters.Quad.Rows);
                    SetPropertyValueNotificationSuspended(() => Columns, this.parameters.Quad.Columns);

                    SetPropertyValueNotificationSuspended(() => Quad, this.parameters.Quad);

                    SetPropertyValueNotificationSuspended(() => Title, this.parameters.Quad.Name);
                    // ContentId is the quad uid as a string; child view models parse it back into
                    // their QuadContainerId.
                    SetPropertyValueNotificationSuspended(() => ContentId, this.parameters.Quad.Uid.ToString());

                    this.QuadContainerId = this.parameters.Quad.Uid;

                    // Rebuilds the index list from the new rows and columns, for example 3x4 gives
                    // indexes 0 to 11.
                    updateTileIndexes();

                    log.Debug(string.Format("Initialize parameters: {0}", this.parameters));

                    // These counts feed the status-string visibility decision after the loop.
                    int mapTilesCount = 0;
                    int emptyTilesCount = 0;
                    int videoInputTilesCount = 0;


                    //Initialize Camera views
                    foreach (ushort tileIndex in tilesIndexes)
                    {
                        try
                        {
                            // Each index gets one EditTileView, configured inside the resolver
                            // callback before it is added.
                            this.Tiles.Add(userControlResolver.GetUserControl<EditTileView, EditTileViewModel>(tileVm =>
                            {
                                //DROP
                                if (this.parameters.IsDragAndDropEnabled)
                                {
                                    // Drag and drop handlers are hooked only when the parameters
                                    // enable it; tiles created later by ChangeQuad hook them
                                    // unconditionally.
                                    tileVm.DragOver += this.Tile_DragOverEvent;
                                    tileVm.DropEvent += this.Tile_DropEvent;
                                }

                                var quadTile = this.parameters.Quad.Tiles.FirstOrDefault(qt => qt.Index == tileIndex);
                                // No entity for this index, or an entity with an empty content
                                // uid, gives an empty tile.
                                if (quadTile == null || (quadTile != null && quadTile.ContentUid == Guid.Empty))
                                {
                                    //Empty tile...
                                    tileVm.Initialize(tileIndex, true);
                                    emptyTilesCount++;
                                    return;
                                }
                                // The content uid is resolved through the SDK; the result type
                                // selects camera, map or waiting content.
                                var resourcee = this.clientSdk.GetResource(quadTile.ContentUid);

                                //Check if is an avaiable videoinput...


                                if (resourcee is IVideoInput)
                                {
                                    videoInputTilesCount++;
                                    var videoInput = resourcee as IVideoInput;
                                    QuadMode mode = this.parameters.QuadMode;
                                    // In mixed mode the tile's own mode comes from QuadTileModes
                                    // at the tile index.
                                    if (mode == QuadMode.LiveAndPlayback)
                                    {
                                        try
                                        {
                                            // A failing lookup, such as a missing entry for this
                                            // index, is logged and the tile falls back to Live.
                                            mode = this.parameters.QuadTileModes[quadTile.Index].ToQuadMode();
                                        }
                                        catch (Exception ex)
                                        {
                                            log.Debug(string.Format("Error in tile modes list at index {0}", quadTile.Index), ex);
                                            mode = QuadMode.Live;
                                        }
                                    }
                                    //Build the VideoInputView and the ViewModel together
                                    UserControl uc = BuildCameraViewAndViewModel(quadTile.Index, videoInput, mode, this.parameters.StartupStreamUid, this.parameters.StartupStreamUid, false, Settings.Default.UseTheStartTimeOfTheLastRecordingAsStartTime, this.parameters.ForceBuffering, this.parameters.StartTimeUTC, this.parameters.AreAnalyticsEnabled, this.parameters.PlaybackOnly);
                                    // A null result, which BuildCameraViewAndViewModel returns for
                                    // modes other than Live and Playback, leaves the tile
                                    // uninitialized.
                                    if (uc != null)
                                    {
                                        tileVm.Initialize(quadTile.Index, uc, true);
                                    }
                                }
                                else if (resourcee is IMapLayer)
                                {
                                    mapTilesCount++;
                                    //Initialize the map view
                                    var mapView = userControlResolver.GetUserControl<MapView, MapViewModel>(vm =>
                                    {
                                        vm.QuadContainerId = new Guid(ContentId); //set the QuadContainerId of this child (here we cast the string to a Guid)
                                        vm.Initialize(quadTile.ContentUid, quadTile.Index, this.sourceIDListToMonitorAlarms); //special initialize method
                                    });

                                    if (mapView != null)
                                    {
                                        tileVm.Initialize(quadTile.Index, mapView, true);
                                    }
                                }
                                else
                                {
                                    // An unresolved or unknown resource gets a placeholder that
                                    // waits for it; QaudTileContentUidAppeared later replaces it.
                                    var resourceWaitUserControl = userControlResolver.GetUserControl<WaitingForResourceTileView, WaitingForResourceTileViewModel>(vm =>
                                    {
                                        vm.Initialize(tileIndex, quadTile.ContentUid);
                                    });

                                    tileVm.Initialize(quadTile.Index, resourceWaitUserControl, true);
                                }
                            }
                            ));
                        }
                        catch (Exception ex)
                        {
                            // A tile that fails to build is logged and the loop continues with the
                            // next index.
                            log.Error(String.Format("Failed to load quad tile {0}", tileIndex), ex);
                        }
                    }

                    //This will hide the big String when there are no videoinputs to show.
                    this.IsStatusQuadStringVisible = false;
                    // The big live or playback label shows only if at least one video input tile
                    // was built; quads of only empty or map tiles hide it.
                    if (videoInputTilesCount > 0)
                    {
                        this.IsStatusQuadStringVisible = true;
                    }
                    else
                    {
                        if (this.Tiles.Count == emptyTilesCount)
                        {
                            this.IsStatusQuadStringVisible = false;
                        }
                        else if (this.Tiles.Count == mapTilesCount)
                        {
                            this.IsStatusQuadStringVisible = false;
                        }
                    }

                    // Width is at least ten tiles' worth; 4 columns give max(80, 200) = 200 and 12
                    // columns give max(240, 200) = 240.
                    ContentMinWidth = Math.Max(Quad.Columns * MIN_TILE_WIDTH, MIN_TILE_WIDTH * 10);
                    ContentMinHeight = Quad.Rows * MIN_TILE_HEIGHT;

                    // Window minimums are capped at the work area minus 20; the height adds 50 to
                    // the content height, so 3 rows give min(110, work area height - 20).
                    this.MinWidth = Math.Min(ContentMinWidth, SystemParameters.WorkArea.Width - 20);
                    this.MinHeight = Math.Min(ContentMinHeight + 50, SystemParameters.WorkArea.Height - 20);
                }
                catch (Exception ex)
                {
                    log.Error("Failed to load quad.", ex);
                }
            });
            // Cleared after the dispatcher call returns, even when the build logged an error.
            this.IamBusy = false;

            log.Debug(string.Format("Initialize END - Quad {0} ShowBusyStatusManager = {1}", parameters.Quad == null ? "NOT INITIALIZED" : parameters.Quad.Name, this.ShowBusyStatusManager));
        }
        #endregion

        /// <summary>
        /// Decides whether a drag over a tile is refused by setting e.Cancel; the drop is allowed
        /// only when Cancel stays false or is set to false.
        /// </summary>
        private void Tile_DragOverEvent(object sender, DragOverEventArgs e)
        {
            object dataCamera;

            // Camera
            if ((dataCamera = e.DragOverArgs.Data.GetData("Camera")) != null)
            {
                // The uid of the video input the target tile already shows, or Guid.Empty when the
                // tile has no single video input content.
                Guid videoinputuid = (sender as EditTileViewModel)?.TileContentViewModel is AbstractSingleVideoInputDeviceViewModel singleVideoInputDeviceViewModel && singleVideoInputDeviceViewModel.VideoInput != null
                    ? singleVideoInputDeviceViewModel.VideoInput.Uid
                    : Guid.Empty;

                // A sensor dragged as a camera is accepted only over a map tile.
                if (dataCamera is ICIASSensor && (sender as EditTileViewModel).TileContentViewModel != null && (sender as EditTileViewModel).TileContentViewModel is MapViewModel)
                {
                    e.Cancel = false;
                }
                else if (dataCamera is IDevice)
                {
                    // A device is refused if it has no video inputs or if one of its inputs is
                    // already shown in this tile.
                    if ((dataCamera as IDevice).VideoInputs.None() || (dataCamera as IDevice).VideoInputs.Any(vi => vi.Uid == videoinputuid))
                    {
                        e.Cancel = true;
                    }
                }
                else if (dataCamera is IVideoInput)
                {
                    // Dropping the video input already shown in this tile is refused.
                    if (videoinputuid == (dataCamera as IVideoInput).Uid)
                    {
                        e.Cancel = true;
                    }
                }
                else if (dataCamera is IAuxOutput)
                {
                    if (videoinputuid == (dataCamera as IAuxOutput).Uid)
                    {
                        e.Cancel = true;
                    }
                }
                else
                {
                    // Any other object under the camera format is refused.
                    e.Cancel = true;
                }
            }
            // MapLayer
            else if ((dataCamera = e.DragOverArgs.Data.GetData("MapLayer")) != null && e.DragOverArgs.Data.GetData("MapLayer") is IMapLayer)
            {
                // The map layer currently shown in the target tile, or null if the tile is not a
                // map.
                IMapLayer dataMapLayer = (sender as EditTileViewModel)?.TileContentViewModel is MapViewModel mapViewModel
                    ? mapViewModel.CurrentMapLayerVM.MapLayer
                    : null;

                // The drop is refused only when the dragged layer is the one already shown; over a
                // non-map tile null does not equal the dragged uid, so the drop is allowed.
                e.Cancel = dataMapLayer?.Uid == (e.DragOverArgs.Data.GetData("MapLayer") as IMapLayer)?.Uid;
            }
            else
            {
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Applies an accepted drop; camera and map layer drops are handled in two independent
        /// blocks, and only in setup mode is the quad entity changed.
        /// </summary>
        private void Tile_DropEvent(object sender, DropArgs e)
        {
            // We get here if drop is permitted.
            var quadTile = this.parameters.Quad.Tiles.FirstOrDefault(qt => qt.Index == (sender as EditTileViewModel)?.Index);
            object dataCamera;
            // Camera drops build a camera tile in the quad's current mode.
            if ((dataCamera = e.Data.GetData("Camera")) != null)
            {
                //drop CamerasListView + CameraView
                if (dataCamera is IDevice || dataCamera is IVideoInput)
                {
                    if (sender is EditTileViewModel)
                    {
                        EditTileViewModel editTileVMSender = (EditTileViewModel)sender;

                        QuadMode instMode;
                        // The dropped camera opens in playback when the quad is in playback, else
                        // in live.
                        if (IsQuadInPlaybackMode)
                        {
                            instMode = QuadMode.Playback;
                        }
                        else
                        {
                            instMode = QuadMode.Live;
                        }

                        IVideoInput videoInput = dataCamera as IVideoInput;
                        // A dropped device contributes its first video input; if it has none the
                        // drop does nothing.
                        if (videoInput == null && (dataCamera as IDevice).VideoInputs != null)
                        {
                            videoInput = (dataCamera as IDevice).VideoInputs.FirstOrDefault();
                        }
                        if (videoInput == null)
                        {
                            return;
                        }

                        // In setup mode the quad entity is updated so the change is saved; outside
                        // it only the view changes.
                        if (SetupMode == true)
                        {
                            // Create tile entity.
                            var tile = this.Quad.Tiles.FirstOrDefault(p => p.Index == editTileVMSender.Index);
                            if (tile == null)
                            {
                                quadTile = Quad.CreateTile(editTileVMSender.Index, videoInput.Uid);
                            }
                            else
                            {
                                // A tile entity that holds a map layer is not overwritten by a
                                // camera drop.
                                if (clientSdk.GetResource(tile.ContentUid) is IMapLayer)
                                {
                                    return;
                                }

                                if (quadTile != null)
                                {
                                    quadTile.ContentUid = videoInput.Uid;
                                }
                                else
                                {
                                    log.Error("Failed inserting a camera into a tile. quadTile is null.");
                                }
                            }
                            if (quadTile != null)
                            {
                                // The index is rewritten to the target tile's index after the
                                // entity is created or updated.
                                quadTile.Index = editTileVMSender.Index;
                            }
                            else
                            {
                                log.Error("Failed inserting a camera into a tile while updating quad index. quadTile is null.");
                            }

                        }
                        // Build camera tile.

                        UserControl uc = BuildCameraViewAndViewModel(editTileVMSender.Index, videoInput, instMode, Guid.Empty, Guid.Empty, false, Settings.Default.UseTheStartTimeOfTheLastRecordingAsStartTime, this.parameters.ForceBuffering, this.parameters.StartTimeUTC, parameters.AreAnalyticsEnabled, this.parameters.PlaybackOnly);
                        // Empty stream uids are passed here, unlike Initialize, which uses the
                        // startup stream.
                        if (uc != null)
                        {
                            // OnFlyChange is the opposite of SetupMode, so a drop outside setup
                            // mode is marked for SetupMode_OnChanged to reset.
                            if (uc.DataContext is AbstractDeviceViewModel)
                            {
                                (uc.DataContext as AbstractDeviceViewModel).SetupMode = this.SetupMode;
                                (uc.DataContext as AbstractDeviceViewModel).OnFlyChange = !this.SetupMode;
                            }
                            // The edit tile gets the same flags as its new content before being
                            // initialized with it.
                            editTileVMSender.SetupMode = this.SetupMode;
                            editTileVMSender.OnFlyChange = !this.SetupMode;
                            editTileVMSender.Initialize((sender as EditTileViewModel).Index, uc, true);
                        }
                    }
                }
            }

            // MapLayer dropped
            if ((dataCamera = e.Data.GetData("MapLayer")) != null && dataCamera is IMapLayer && sender is EditTileViewModel)
            {
                // Map layer drops follow the same setup-mode rule: create or retarget the tile
                // entity only when SetupMode is true.
                IMapLayer dataMapLayer = (IMapLayer)dataCamera;
                EditTileViewModel editTileVMSender = (EditTileViewModel)sender;
                // Outside setup mode no entity is touched and the map is shown only as an
                // on-the-fly change.
                if (SetupMode == true)
                {
                    // Create tile entity.
                    var tile = this.Quad.Tiles.FirstOrDefault(p => p.Index == editTileVMSender.Index);
                    if (tile == null)
                    {
                        quadTile = Quad.CreateTile(editTileVMSender.Index, dataMapLayer.Uid);
                    }
                    else
                    {
                        quadTile.ContentUid = dataMapLayer.Uid;
                    }

                    quadTile.Index = editTileVMSender.Index;
                }

                // The new map view model takes the quad's setup, on-the-fly and playback flags so
                // it matches the other tiles.
                var mapView = userControlResolver.GetUserControl<MapView, MapViewModel>(vm =>
                    {
                        vm.QuadContainerId = new Guid(ContentId); //set the QuadContainerId of this child (here we cast the string to a Guid)
                        vm.Initialize(dataMapLayer.Uid, editTileVMSender.Index, this.sourceIDListToMonitorAlarms); //special initialize method
                        vm.SetupMode = this.SetupMode;
                        vm.OnFlyChange = !this.SetupMode;
                        vm.IsQuadInPlaybackMode = this.IsQuadInPlaybackMode;
                    }
                );
                // Set user control resource
                editTileVMSender.Initialize(editTileVMSender.Index, mapView, true);
                editTileVMSender.SetupMode = this.SetupMode;
                editTileVMSender.OnFlyChange = !this.SetupMode;
            }
        }

        #region [ Properties ]

        /// <summary>
        /// Gets the Quad.
        /// </summary>
        public IQuad Quad
        {
            // Setting the quad also raises change notifications for QuadFormat and ContentId
            // through the cascade set up in the constructor.
            get { return GetPropertyValue(() => Quad); }
            private set { SetPropertyValue(() => Quad, value); }
        }

        /// <summary>
        /// Gets the quad format.
        /// </summary>
        public QuadFormats QuadFormat
        {
            // The getter returns this fixed format and does not read the stored property value.
            get { return QuadFormats.TwentyFourByNine; }
        }

        /// <summary>
        /// Gets the maximum rows.
        /// </summary>
        public int Rows
        {
            get { return GetPropertyValue(() => Rows); }
            private set
            {
                // Every change of Rows rebuilds the tile index list, so it always covers
                // Rows*Columns entries.
                SetPropertyValue(() => Rows, value,
                    pvc =>
                    {
                        updateTileIndexes();

                    });
            }
        }

        /// <summary>
        /// Gets the maximum columns.
        /// </summary>
        public int Columns
        {
            get { return GetPropertyValue(() => Columns); }
            private set
            {
                // Same as Rows: the index list is rebuilt whenever the column count changes.
                SetPropertyValue(() => Columns, value,
                    pvc =>
                    {
                        updateTileIndexes();
                    });
            }
        }

        /// <summary>
        /// Gets the tiles.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EditTileView> Tiles
        {
            // Bound by the view; items are EditTileView controls whose DataContext is normally an
            // EditTileViewModel.
            get { return GetPropertyValue(() => Tiles); }
            private set { SetPropertyValue(() => Tiles, value); }
        }

        /// <summary>
        /// Gets the minimum content width.
        /// </summary>
        public double ContentMinWidth
        {
            // Derived from the column count in Initialize and ChangeQuad; never below 200 units.
            get { return GetPropertyValue(() => ContentMinWidth); }
            private set { SetPropertyValue(() => ContentMinWidth, value); }
        }

        /// <summary>
        /// Gets the minimum content height.
        /// </summary>
        public double ContentMinHeight
        {
            get { return GetPropertyValue(() => ContentMinHeight); }
            private set { SetPropertyValue(() => ContentMinHeight, value); }
        }

        /// <summary>
        /// Gets the Horizontal ScrollBar Visibility.
        /// </summary>
        public System.Windows.Controls.ScrollBarVisibility HorizontalScrollBarVisibility
        {
            get { return GetPropertyValue(() => HorizontalScrollBarVisibility); }
            private set { SetPropertyValue(() => HorizontalScrollBarVisibility, value); }
        }

        /// <summary>
        /// Gets the Vertical ScrollBar Visibility.
        /// </summary>
        public System.Windows.Controls.ScrollBarVisibility VerticalScrollBarVisibility
        {
            get { return GetPropertyValue(() => VerticalScrollBarVisibility); }
            private set { SetPropertyValue(() => VerticalScrollBarVisibility, value); }
        }

        /// <summary>
        /// Created in the constructor; enabled only while the quad is in playback and not
        /// playback-only.
        /// </summary>
        public DelegateCommand SwitchToLiveCommand
        {
            get { return GetPropertyValue(() => SwitchToLiveCommand); }
            private set { SetPropertyValue(() => SwitchToLiveCommand, value); }
        }

        public DelegateCommand SwitchToPlaybackCommand
        {
            get { return GetPropertyValue(() => SwitchToPlaybackCommand); }
            private set { SetPropertyValue(() => SwitchToPlaybackCommand, value); }
        }

        /// <summary>
        /// Gets the text telling whether the quad shows live or playback.
        /// </summary>
        public string StatusQuadString
        {
            // Set to the localized live or playback text whenever the quad mode changes.
            get { return GetPropertyValue(() => StatusQuadString); }
            private set { SetPropertyValue(() => StatusQuadString, value); }
        }

        /// <summary>
        /// True only when at least one video input tile was built during Initialize.
        /// </summary>
        public bool IsStatusQuadStringVisible
        {
            get { return GetPropertyValue(() => IsStatusQuadStringVisible); }
            private set { SetPropertyValue(() => IsStatusQuadStringVisible, value); }
        }

        #endregion [ Properties ]

        #region [ ICanBeBusy Implementation ]

        /// <summary />
        public bool IamBusy
        {
            // Changes trigger the constructor handler that recomputes ShowBusyStatusManager.
            get { return GetPropertyValue(() => IamBusy); }
            private set { SetPropertyValue(() => IamBusy, value); }


        }

        /// <summary />
        public bool ShowBusyStatusManager
        {
            get { return GetPropertyValue(() => ShowBusyStatusManager); }
            // The switch commands set this directly to show the overlay without going through
            // IamBusy; the switch methods clear it when done.
            set { SetPropertyValue(() => ShowBusyStatusManager, value); }
        }

        /// <summary />
        public string ShowBusyStatusManagerMessage
        {
            get { return GetPropertyValue(() => ShowBusyStatusManagerMessage); }
            private set { SetPropertyValue(() => ShowBusyStatusManagerMessage, value); }
        }

        #endregion [ ICanBeBusy Implementation ]

        #region [ Private ]

        /// <summary>
        /// Runs from the live timer on a thread-pool thread, so all tile work is queued on the
        /// dispatcher.
        /// </summary>
        private void SwitchQuadToLive()
        {
            dispatcher.SafeAccessAsync(() =>
            {
                // switch all tiles to live mode
                this.Tiles.ForEach(tile =>
                {
                    // validate
                    var editTileVm = tile.DataContext as EditTileViewModel;

                    // switch to live mode
                    var newEditTileContentViewModel = this.SwitchTileMode(editTileVm, QuadMode.Live);

                    // Map tiles return their existing view model and camera tiles a new one; each
                    // gets the quad's live flag.
                    if (newEditTileContentViewModel != null)
                    {
                        newEditTileContentViewModel.IsQuadInPlaybackMode = false;
                    }
                });

                // The quad-level flags and overlay are reset after all tiles are switched, which
                // also re-enables the playback command condition.
                this.IsQuadInPlaybackMode = false;
                this.StatusQuadString = Localization.Strings.Live;

                // The overlay opened by the command is hidden and its default message restored.
                this.ShowBusyStatusManager = false;
                this.ShowBusyStatusManagerMessage = Localization.Strings.LoadingPleaseWait;
            }, () => { return !disposed; });
        }

        /// <summary>
        /// Switches the specified tile to playback mode.
        /// </summary>
        /// <param name="tileIndex"></param>
        public void SwitchTileToPlayback(int tileIndex)
        {
            // Switches a single tile to playback, then marks the whole quad as in playback and
            // clears the overlay.
            dispatcher.SafeAccessAsync(() =>
            {
                // An index at or beyond Tiles.Count does nothing, not even the quad-level flag
                // changes.
                if (tileIndex < Tiles.Count)
                {
                    // validate
                    var tile = Tiles[tileIndex];
                    if (tile != null)
                    {
                        var editTileVm = tile.DataContext as EditTileViewModel;
                        var newEditTileContentViewModel = this.SwitchTileMode(editTileVm, QuadMode.Playback);

                        if (newEditTileContentViewModel != null)
                        {
                            newEditTileContentViewModel.IsQuadInPlaybackMode = true;
                        }
                    }

                    // These quad-level values are set even when the tile itself did not switch.
                    this.IsQuadInPlaybackMode = true;
                    this.StatusQuadString = Localization.Strings.Playback;

                    this.ShowBusyStatusManager = false;
                    this.ShowBusyStatusManagerMessage = Localization.Strings.LoadingPleaseWait;
                }
            }, () => { return !disposed; });
        }

        /// <summary>
        /// Playback counterpart of SwitchQuadToLive, run from the playback timer.
        /// </summary>
        private void SwitchQuadToPlayback()
        {
            dispatcher.SafeAccessAsync(() =>
            {
                // switch all tiles to playback mode
                this.Tiles.ForEach(tile =>
                {
                    // validate
                    var editTileVm = tile.DataContext as EditTileViewModel;

                    // switch to playback mode
                    var newEditTileContentViewModel = this.SwitchTileMode(editTileVm, QuadMode.Playback);

                    if (newEditTileContentViewModel != null)
                    {
                        newEditTileContentViewModel.IsQuadInPlaybackMode = true;
                    }
                });

                this.IsQuadInPlaybackMode = true;
                this.StatusQuadString = Localization.Strings.Playback;

                this.ShowBusyStatusManager = false;
                this.ShowBusyStatusManagerMessage = Localization.Strings.LoadingPleaseWait;
            }, () => { return !disposed; });
        }

        /// <summary>
        /// Sends the specified tile to full screen mode.
        /// </summary>
        /// <param name="tileIndex">Index of the tile.</param>
        public void SendTileToFullScreen(int tileIndex)
        {
            // Out-of-range indexes are ignored; only device content can go full screen, other tile
            // types are skipped.
            if (tileIndex < 0 || tileIndex >= Tiles.Count)
            {
                return;
            }
            var tile = Tiles[tileIndex];
            if (tile != null)
            {
                var editTileVm = tile.DataContext as EditTileViewModel;
                if (editTileVm != null)
                {
                    if (editTileVm.TileContentViewModel is AbstractDeviceViewModel)
                    {
                        var deviceVM = editTileVm.TileContentViewModel as AbstractDeviceViewModel;
                        deviceVM.GoToFullScreen();
                    }
                }
            }
        }

        /// <summary>
        /// Creates the view tile.
        /// </summary>
        /// <param name="editViewModel">The edit view model.</param>
        /// <returns></returns>
        private AbstractDockableViewModel CreateUnsupportedPlaybackTile(EditTileViewModel editViewModel)
        {
            // Fallback when an instant replay view cannot be built; returns the new view model, or
            // null if the tile does not show a single video input.
            AbstractDockableViewModel newEditTileContentViewModel = null;
            if (editViewModel != null)
            {
                if (editViewModel.TileContentViewModel is AbstractSingleVideoInputDeviceViewModel singleVideoInputDeviceViewModel)
                {
                    UnsupportedPlaybackTileView tileView = userControlResolver.GetUserControl<UnsupportedPlaybackTileView, UnsupportedPlaybackTileViewModel>(vm =>
                    {
                        var initParams = this.initializeParametersResolver.GetInitializeParameters<SingleVideoInputDeviceViewModelInitializeParameters>();
                        initParams.Device = singleVideoInputDeviceViewModel.Device;
                        initParams.VideoInput = singleVideoInputDeviceViewModel.VideoInput;
                        // Keeps the stream that was selected in the tile, or Guid.Empty if none
                        // was selected.
                        initParams.StreamUid = (singleVideoInputDeviceViewModel.SelectedStream != null) ? singleVideoInputDeviceViewModel.SelectedStream.Uid : Guid.Empty;
                        initParams.SelectedControlKeyboardUid = this.parameters.SelectedControlKeyboardUid;
                        vm.Initialize(initParams);
                        vm.QuadContainerId = new Guid(ContentId); //set the QuadContainerId of this child (here we cast the string to a Guid)
                        vm.TilePositionInQuadContainer = singleVideoInputDeviceViewModel.TilePositionInQuadContainer;

                        // Tile selection is carried over by toggling it on in the new view model.
                        if (singleVideoInputDeviceViewModel.IsTileSelected && vm.CanToggleTileSelection)
                        {
                            vm.ToggleTileSelection();
                        }

                        newEditTileContentViewModel = vm;
                    });

                    var abstractDockableTileViewModel = tileView.DataContext as AbstractDockableViewModel;

                    if (abstractDockableTileViewModel != null)
                    {
                        abstractDockableTileViewModel.OnFlyChange = editViewModel.OnFlyChange;
                        abstractDockableTileViewModel.SetupMode = editViewModel.SetupMode;

                    }

                    // The tile position from the old content is used as the edit tile index.
                    editViewModel.Initialize(singleVideoInputDeviceViewModel.TilePositionInQuadContainer, tileView, true);
                }
            }

            return newEditTileContentViewModel;
        }


        /// <summary>
        /// Cancels the content of the tile at tileIndex; out-of-range indexes or tiles without an
        /// EditTileViewModel do nothing.
        /// </summary>
        public void EmptyTile(int tileIndex, bool isFullScreen)
        {
            if (tileIndex < 0 || tileIndex >= Tiles.Count)
            {
                return;
            }
            var tile = Tiles[tileIndex];
            if (tile != null)
            {
                var editTileVm = tile.DataContext as EditTileViewModel;
                if (editTileVm != null)
                {
                    // A full-screen empty request cancels without marking the quad as saved; any
                    // other request marks it saved.
                    var isQuadSaved = !isFullScreen;
                    editTileVm.CancelContent(isQuadSaved);
                }
            }
        }

        /// <summary>
        /// Places an existing view model back into the tile at its TilePositionInQuadContainer,
        /// creating the matching view type for it.
        /// </summary>
        public void InsertTile(AbstractViewModel abstractViewModel)
        {
            var tile = Tiles[abstractViewModel.TilePositionInQuadContainer];
            var editTileVm = tile.DataContext as EditTileViewModel;
            if (editTileVm != null)
            {
                UserControl tileContent = null;

                // Only live, playback, instant replay and map view models have a view here; any
                // other type leaves the tile unchanged.
                if (abstractViewModel is SingleVideoInputDeviceLiveViewModel)
                {
                    tileContent = new SingleVideoInputDeviceLiveView();
                }
                else if (abstractViewModel is SingleVideoInputDevicePlaybackViewModel)
                {
                    tileContent = new SingleVideoInputDevicePlaybackView();
                }
                else if (abstractViewModel is SingleVideoInputDeviceInstantReplayViewModel)
                {
                    tileContent = new SingleVideoInputDeviceInstantReplayView();
                }
                else if (abstractViewModel is MapViewModel)
                {
                    tileContent = new MapView();
                }

                if (tileContent != null)
                {
                    // The given view model becomes the DataContext directly, with no resolver
                    // involved.
                    tileContent.DataContext = abstractViewModel;
                    editTileVm.Initialize(abstractViewModel.TilePositionInQuadContainer, tileContent, true);
                }
            }
        }

        /// <summary>
        /// Builds a camera view and viewModel object
        /// </summary>
        /// <returns>UserControl</returns>
        private UserControl BuildCameraViewAndViewModel(ushort tileIndex, IVideoInput videoInput, QuadMode quadMode, Guid streamUid, Guid lastLiveStreamUid, Boolean previousTileWasSelected, bool useTheStartTimeOfTheLastRecordingAsStartTime, bool forceBuffering, DateTime? startTimeUTC, bool areAnalyticsEnabled, bool playbackOnly = false)
        {
            // Central builder for camera tiles; Live and Playback get their own view and view
            // model pair, and any other mode returns null.
            var videoDevice = (videoInput != null) ? videoInput.ParentDevice : null;
            switch (quadMode)
            {
                case QuadMode.Live:
                    {
                        return userControlResolver.GetUserControl<SingleVideoInputDeviceLiveView, SingleVideoInputDeviceLiveViewModel>(vm =>
                            {
                                var initParams = this.initializeParametersResolver.GetInitializeParameters<SingleVideoInputDeviceViewModelInitializeParameters>();
                                initParams.Device = videoDevice;
                                initParams.VideoInput = videoInput;
                                initParams.StreamUid = streamUid;
                                initParams.AreAnalyticsEnabled = areAnalyticsEnabled;
                                initParams.SelectedControlKeyboardUid = this.parameters.SelectedControlKeyboardUid;
                                vm.Initialize(initParams);
                                vm.QuadContainerId = new Guid(ContentId); //set the QuadContainerId of this child (here we cast the string to a Guid)
                                vm.TilePositionInQuadContainer = tileIndex;

                                // Selection is restored only when asked for and when the new view
                                // model allows toggling it.
                                if (previousTileWasSelected && vm.CanToggleTileSelection)
                                {
                                    vm.ToggleTileSelection();
                                }
                                // Live tiles start playing at once when they can.
                                if (vm.CanPlay)
                                {
                                    vm.Play();
                                }
                            }
                        );
                    }
                case QuadMode.Playback:
                    {
                        return userControlResolver.GetUserControl<SingleVideoInputDevicePlaybackView, SingleVideoInputDevicePlaybackViewModel>(vm =>
                            {
                                var initParams = this.initializeParametersResolver.GetInitializeParameters<SingleVideoInputDevicePlaybackViewModelInitializeParameters>();
                                initParams.Device = videoDevice;
                                initParams.VideoInput = videoInput;
                                initParams.StreamUid = streamUid;
                                // Without a start time playback begins 30 seconds before the
                                // current UTC time.
                                initParams.StartTimeUTC = startTimeUTC.HasValue ? startTimeUTC.Value : DateTime.UtcNow - new TimeSpan(0, 0, 30);
                                initParams.PlaybackOnly = playbackOnly;
                                initParams.UseTheStartTimeOfTheLastRecordingAsStartTime = useTheStartTimeOfTheLastRecordingAsStartTime;
                                initParams.IsBufferingEnabled = forceBuffering;
                                initParams.BufferingPath = this.parameters.BufferingPath;
                                initParams.BufferingMinFreeBytesToLeaveOnDisk = this.parameters.BufferingMinFreeBytesToLeaveOnDisk;
                                initParams.AreAnalyticsEnabled = areAnalyticsEnabled;
                                initParams.AreAlarmsSupported = this.parameters.AreAlarmsSupported;
                                initParams.IsShowStreamTypeInfoWithRecordingButton = this.parameters.IsShowStreamTypeInfoWithRecordingButton;
                                initParams.IsManualRecordingSupported = this.parameters.IsManualRecordingSupported;
                                initParams.ShouldAutoplay = this.parameters.ShouldAutoplay;
                                initParams.SelectedControlKeyboardUid = this.parameters.SelectedControlKeyboardUid;
                                vm.Initialize(initParams);
                                vm.QuadContainerId = new Guid(ContentId); //set the QuadContainerId of this child (here we cast the string to a Guid)
                                vm.TilePositionInQuadContainer = tileIndex;
                                // Remembering the last live stream lets a later switch back to
                                // live reopen the same stream.
                                vm.LastLiveStreamUid = lastLiveStreamUid;

                                if (previousTileWasSelected && vm.CanToggleTileSelection)
                                {
                                    vm.ToggleTileSelection();
                                }
                            }
                        );
                    }
                // LiveAndPlayback and any other mode yield no view; callers check for null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Rebuilds one tile's content in the target mode and returns its new view model; map tiles
        /// keep their content and return it unchanged.
        /// </summary>
        private AbstractDockableViewModel SwitchTileMode(EditTileViewModel editTileVm, QuadMode mode)
        {
            AbstractDockableViewModel newEditTileContentViewModel = null;

            if (editTileVm != null)
            {
                switch (mode)
                {
                    case QuadMode.Live:
                        // A map has no live or playback variant, so its current view model is
                        // returned as it is.
                        if (editTileVm.TileContentViewModel is MapViewModel)
                        {
                            newEditTileContentViewModel = editTileVm.TileContentViewModel as AbstractDockableViewModel;
                        }
                        else if (editTileVm.TileContentViewModel is AbstractSingleVideoInputDeviceViewModel)
                        {
                            AbstractSingleVideoInputDeviceViewModel singleVideoInputDeviceVm = editTileVm.TileContentViewModel as AbstractSingleVideoInputDeviceViewModel;
                            // Switching to live reopens the stream recorded as the last live one.
                            Guid lastLiveStreamUid = singleVideoInputDeviceVm.LastLiveStreamUid;
                            bool areAnalyticsEnabledInSourceWindow = singleVideoInputDeviceVm.AreAnalyticsEnabled;

                            // The old tile's selection and analytics setting carry over into the
                            // new live view.
                            var videoTileUc = BuildCameraViewAndViewModel(editTileVm.Index, singleVideoInputDeviceVm.VideoInput, QuadMode.Live, lastLiveStreamUid, singleVideoInputDeviceVm.LastLiveStreamUid, singleVideoInputDeviceVm.IsTileSelected, Settings.Default.UseTheStartTimeOfTheLastRecordingAsStartTime, this.parameters.ForceBuffering, this.parameters.StartTimeUTC, areAnalyticsEnabledInSourceWindow, this.parameters.PlaybackOnly);
                            if (videoTileUc != null)
                            {
                                editTileVm.Initialize(editTileVm.Index, videoTileUc, true);
                                newEditTileContentViewModel = videoTileUc.DataContext as AbstractDockableViewModel;
                                if (newEditTileContentViewModel != null)
                                {
                                    newEditTileContentViewModel.SetupMode = editTileVm.SetupMode;
                                    newEditTileContentViewModel.OnFlyChange = editTileVm.OnFlyChange;
                                }
                            }
                        }
                        break;
                    case QuadMode.Playback:
                        // Map tiles again keep their content in playback.
                        if (editTileVm.TileContentViewModel is MapViewModel)
                        {
                            newEditTileContentViewModel = editTileVm.TileContentViewModel as AbstractDockableViewModel;
                        }
                        else if (editTileVm.TileContentViewModel is AbstractSingleVideoInputDeviceViewModel)
                        {
                            AbstractSingleVideoInputDeviceViewModel singleVideoInputDeviceVm = editTileVm.TileContentViewModel as AbstractSingleVideoInputDeviceViewModel;
                            if (singleVideoInputDeviceVm.VideoInput != null)
                            {
                                // Default to select 'live' stream in the new playback tile.
                                Guid streamUid = Guid.Empty;

                                // Build an ordered list of our streams.
                                var videoStreamViewModelsOrdededByPriority = new Queue<VideoStreamViewModel>();

                                // Insert selected stream as the first element in the list.
                                var selectedVideoStreamViewModel = singleVideoInputDeviceVm.SelectedStream as VideoStreamViewModel;

                                // The stream selected in the live tile is tried first; only
                                // VideoStreamViewModel instances are queued.
                                if (selectedVideoStreamViewModel != null)
                                {
                                    videoStreamViewModelsOrdededByPriority.Enqueue(selectedVideoStreamViewModel);
                                }

                                // Insert our remaining streams, excluding the tile stream, in the list.
                                singleVideoInputDeviceVm.Streams
                                    .Where(s => s.Uid != singleVideoInputDeviceVm.SelectedStream?.Uid)
                                    .ForEach(s =>
                                    {
                                        // The other streams follow in their list order, skipping
                                        // instant replay streams; for streams A (selected), B and
                                        // C (instant replay) the queue is A, B.
                                        if (s is VideoStreamViewModel videoStreamViewModel &&
                                            !videoStreamViewModel.Tags.Contains(VideoStreamTags.InstantReplay))
                                        {
                                            videoStreamViewModelsOrdededByPriority.Enqueue(videoStreamViewModel);
                                        }
                                    });

                                // Look for a recorded stream with playback privileges.
                                IRecordedStream recordedStream = null;

                                // The first queued stream whose best recorded stream passes the
                                // playback permission check wins; the rest are not examined.
                                while (videoStreamViewModelsOrdededByPriority.Any() && recordedStream == null)
                                {
                                    var candidateViewModel = videoStreamViewModelsOrdededByPriority.Dequeue();
                                    var candidateVideoStream = candidateViewModel?.VideoStream;
                                    var bestRecordedStream = candidateVideoStream?.SelectBestRecordedStream();

                                    if (bestRecordedStream != null && bestRecordedStream.CheckPermissionToStartStreaming(StreamType.Playback) == StreamCheckPermissionResult.Ok)
                                    {
                                        recordedStream = bestRecordedStream;
                                    }
                                }

                                // Validate & set
                                if (recordedStream != null)
                                {
                                    streamUid = recordedStream.Uid;
                                }
                                else
                                {
                                    // With no permitted recording the playback tile is still
                                    // built, with Guid.Empty as its stream.
                                    log.Warn("No recorded stream found with acquired playback privilege.");
                                }


                                var areAnalyticsEnabled = singleVideoInputDeviceVm.AreAnalyticsEnabled;

                                var videoTileUc = BuildCameraViewAndViewModel(editTileVm.Index, singleVideoInputDeviceVm.VideoInput, QuadMode.Playback, streamUid, singleVideoInputDeviceVm.LastLiveStreamUid, singleVideoInputDeviceVm.IsTileSelected, Settings.Default.UseTheStartTimeOfTheLastRecordingAsStartTime, this.parameters.ForceBuffering, this.parameters.StartTimeUTC, areAnalyticsEnabled, this.parameters.PlaybackOnly);
                                if (videoTileUc != null)
                                {
                                    editTileVm.Initialize(editTileVm.Index, videoTileUc, true);
                                    newEditTileContentViewModel = videoTileUc.DataContext as AbstractDockableViewModel;
                                }
                            }

                            if (newEditTileContentViewModel != null)
                            {
                                newEditTileContentViewModel.SetupMode = editTileVm.SetupMode;
                                newEditTileContentViewModel.OnFlyChange = editTileVm.OnFlyChange;
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            return newEditTileContentViewModel;
        }

        /// <summary>
        /// Replaces a camera tile's content with an instant replay view on the given recorded
        /// stream, falling back to the unsupported-playback tile if the replay view model is not
        /// created.
        /// </summary>
        private AbstractDockableViewModel SwitchToIstantReplay(EditTileViewModel editTileVm, Guid recordedStreamUid, Point topLeftZoomed, double zoomLevel, DateTime? startTimeUtc = null)
        {
            AbstractDockableViewModel newEditTileContentViewModel = null;
            if (editTileVm != null)
            {
                var singleVideoInputDeviceVm = editTileVm.TileContentViewModel as AbstractSingleVideoInputDeviceViewModel;
                if (singleVideoInputDeviceVm != null)
                {
                    SingleVideoInputDeviceInstantReplayViewModel singleVideoInputDeviceInstantViewModel = null;

                    //Create Instant replay view
                    var uc = userControlResolver.GetUserControl<SingleVideoInputDeviceInstantReplayView, SingleVideoInputDeviceInstantReplayViewModel>(vm =>
                        {
                            var initParams = this.initializeParametersResolver.GetInitializeParameters<SingleVideoInputDeviceInstantReplayViewModelInitializeParameters>();
                            initParams.Device = singleVideoInputDeviceVm.Device;
                            initParams.VideoInput = singleVideoInputDeviceVm.VideoInput;
                            initParams.StreamUid = recordedStreamUid;
                            // Without a timestamp the replay starts three seconds before now.
                            initParams.StartTimeUTC = startTimeUtc.HasValue ? startTimeUtc.Value : DateTime.UtcNow - new TimeSpan(0, 0, 3);
                            initParams.PlaybackOnly = false;
                            initParams.UseTheStartTimeOfTheLastRecordingAsStartTime = false;
                            initParams.IsBufferingEnabled = this.parameters.ForceBuffering;
                            initParams.BufferingPath = this.parameters.BufferingPath;
                            initParams.BufferingMinFreeBytesToLeaveOnDisk = this.parameters.BufferingMinFreeBytesToLeaveOnDisk;
                            initParams.TopLeftZoomed = topLeftZoomed;
                            initParams.ZoomLevel = zoomLevel;
                            initParams.AreAnalyticsEnabled = singleVideoInputDeviceVm.AreAnalyticsEnabled;
                            initParams.AreAlarmsSupported = this.parameters.AreAlarmsSupported;
                            initParams.IsShowStreamTypeInfoWithRecordingButton = this.parameters.IsShowStreamTypeInfoWithRecordingButton;
                            initParams.IsManualRecordingSupported = this.parameters.IsManualRecordingSupported;
                            vm.Initialize(initParams);
                            vm.QuadContainerId = new Guid(ContentId); //set the QuadContainerId of this child (here we cast the string to a Guid)
                            vm.TilePositionInQuadContainer = singleVideoInputDeviceVm.TilePositionInQuadContainer;
                            vm.LastLiveStreamUid = singleVideoInputDeviceVm.LastLiveStreamUid;

                            if (singleVideoInputDeviceVm.IsTileSelected && vm.CanToggleTileSelection)
                            {
                                vm.ToggleTileSelection();
                            }

                            singleVideoInputDeviceInstantViewModel = vm;
                        });

                    // Both the control and the captured view model must exist; otherwise the
                    // unsupported tile takes the place.
                    if (uc != null && singleVideoInputDeviceInstantViewModel != null)
                    {
                        editTileVm.Initialize(editTileVm.Index, uc, true);
                        newEditTileContentViewModel = singleVideoInputDeviceInstantViewModel;
                    }
                    else
                    {
                        //the unsupported instant replay
                        newEditTileContentViewModel = CreateUnsupportedPlaybackTile(editTileVm);
                    }

                    if (newEditTileContentViewModel != null)
                    {
                        newEditTileContentViewModel.SetupMode = editTileVm.SetupMode;
                        newEditTileContentViewModel.OnFlyChange = editTileVm.OnFlyChange;
                    }
                }
            }

            return newEditTileContentViewModel;

        }

        /// <summary>
        /// True when the given object is the non-full-screen content of one of this quad's tiles.
        /// </summary>
        private bool isOneOfMineViewModel(object vm)
        {
            return (getEditTileViewModelForTileContentViewModel(vm) != null);
        }


        /// <summary>
        /// Finds the edit tile whose content view model is this exact object; null or full-screen
        /// content never matches.
        /// </summary>
        private EditTileViewModel getEditTileViewModelForTileContentViewModel(object tileContentViewModel)
        {
            var editTileView = this.Tiles.FirstOrDefault(editTile =>
                {
                    var editTileVm = editTile.DataContext as EditTileViewModel;

                    return (editTileVm != null && editTileVm.TileContentViewModel == tileContentViewModel && editTileVm.TileContentViewModel != null && !editTileVm.TileContentViewModel.IsFullScreen);
                });

            if (editTileView != null)
            {
                return editTileView.DataContext as EditTileViewModel;
            }

            return null;
        }

        /// <summary>
        /// Fills tilesIndexes with 0 to Rows*Columns-1; 2 rows and 3 columns give 0 to 5.
        /// </summary>
        private void updateTileIndexes()
        {
            tilesIndexes.Clear();
            var max = Rows * Columns;
            for (ushort ii = 0; ii < max; ii++)
            {
                tilesIndexes.Add(ii);
            }
        }

        /// <summary>
        /// Fills an edit tile from a quad tile entity in the quad's current mode: camera, map or a
        /// waiting placeholder when the resource is not resolved.
        /// </summary>
        private void replaceTileContentViewModel(ushort index, IQuadTile quadTile, EditTileViewModel tileVm)
        {
            var resource = clientSdk.GetResource(quadTile.ContentUid);

            if (resource is IVideoInput)
            {
                var videoInput = clientSdk.GetResource<IVideoInput>(quadTile.ContentUid);

                Guid streamUid = parameters.StartupStreamUid;

                // The mode follows IsQuadInPlaybackMode at call time, and the startup stream is
                // used for both stream and last live stream.
                UserControl uc = BuildCameraViewAndViewModel(quadTile.Index, videoInput, this.IsQuadInPlaybackMode ? QuadMode.Playback : QuadMode.Live, streamUid, streamUid, false, Settings.Default.UseTheStartTimeOfTheLastRecordingAsStartTime, this.parameters.ForceBuffering, this.parameters.StartTimeUTC, parameters.AreAnalyticsEnabled, this.parameters.PlaybackOnly);
                if (uc != null)
                {
                    tileVm.Initialize(quadTile.Index, uc, true);
                }
            }
            else if (resource is IMapLayer)
            {
                var mapView = userControlResolver.GetUserControl<MapView, MapViewModel>(vm =>
               {
                   vm.QuadContainerId = new Guid(ContentId); //set the QuadContainerId of this child (here we cast the string to a Guid)
                   vm.Initialize(quadTile.ContentUid, quadTile.Index, sourceIDListToMonitorAlarms); //special initialize method
                   vm.SetupMode = this.SetupMode;
               }
                    );

                if (mapView != null)
                {
                    tileVm.Initialize(quadTile.Index, mapView, true);
                }
            }
            else
            {
                var waitingResource = userControlResolver.GetUserControl<WaitingForResourceTileView, WaitingForResourceTileViewModel>(vm =>
                {
                    vm.Initialize(quadTile.Index, quadTile.ContentUid);
                });

                tileVm.Initialize(quadTile.Index, waitingResource, true);
            }
        }

        /// <summary>
        /// Rebuilds a tile from the saved quad entity in the current quad mode, dropping any
        /// on-the-fly content; with no entity for the index the tile is emptied.
        /// </summary>
        private void ResetTileView(EditTileViewModel editTileViewModel)
        {

            IQuadTile tile = null;

            QuadMode mode = QuadMode.Live;

            if (this.IsQuadInPlaybackMode == true)
            {
                mode = QuadMode.Playback;
            }

            if (this.Quad != null)
            {
                tile = this.Quad.Tiles.FirstOrDefault(k => k.Index == editTileViewModel.Index);
            }

            if (tile == null)
            {
                this.EmptyTile(editTileViewModel.Index, false);
                return;
            }

            var resource = clientSdk.GetResource(tile.ContentUid);

            if (resource is IVideoInput)
            {
                var videoInput = clientSdk.GetResource<IVideoInput>(tile.ContentUid);
                // Resetting opens the camera with empty stream uids, letting the view model choose
                // its stream.
                UserControl uc = BuildCameraViewAndViewModel(editTileViewModel.Index, videoInput, mode, Guid.Empty, Guid.Empty, false, Settings.Default.UseTheStartTimeOfTheLastRecordingAsStartTime, this.parameters.ForceBuffering, this.parameters.StartTimeUTC, parameters.AreAnalyticsEnabled, this.parameters.PlaybackOnly);
                if (uc != null)
                {
                    var vmInUc = uc?.DataContext as AbstractDeviceViewModel;
                    if (vmInUc != null)
                    {
                        vmInUc.SetupMode = this.SetupMode;
                        // The rebuilt tile matches the saved quad, so both it and its content are
                        // marked as not changed on the fly.
                        vmInUc.OnFlyChange = false;
                    }
                    editTileViewModel.SetupMode = this.SetupMode;
                    editTileViewModel.OnFlyChange = false;
                    editTileViewModel.Initialize(editTileViewModel.Index, uc, true);
                }
            }
            else if (resource is IMapLayer)
            {
                // The old map view model is disposed before a new map view replaces it.
                if (editTileViewModel.TileContentViewModel is MapViewModel)
                {
                    (editTileViewModel.TileContentViewModel as MapViewModel).Dispose();
                }

                var mapView = userControlResolver.GetUserControl<MapView, MapViewModel>(vm =>
                {
                    vm.QuadContainerId = new Guid(ContentId); //set the QuadContainerId of this child (here we cast the string to a Guid)
                    vm.Initialize(tile.ContentUid, tile.Index, sourceIDListToMonitorAlarms); //special initialize method
                    vm.SetupMode = this.SetupMode;
                }
                );

                if (mapView != null)
                {
                    editTileViewModel.Initialize(tile.Index, mapView, true);
                }
            }
            else
            {
                var waitingResource = userControlResolver.GetUserControl<WaitingForResourceTileView, WaitingForResourceTileViewModel>(vm =>
                {
                    vm.Initialize(tile.Index, tile.ContentUid);
                });

                editTileViewModel.Initialize(tile.Index, waitingResource, true);
            }
        }

        /// <summary>
        /// Applies an updated quad with the same uid by adjusting Tiles in place; returns true once
        /// the update is queued, before it has run, and false for a null or different quad.
        /// </summary>
        public bool ChangeQuad(IQuad quad)
        {
            // The dispatcher condition below also skips the update while the SDK is disconnecting
            // or disconnected.
            if (quad != null && quad.Uid == Quad.Uid)
            {

                dispatcher.SafeAccessAsync(() =>
                {
                    Title = quad.Name;
                    // Setting Rows and Columns rebuilds tilesIndexes through their setter
                    // callbacks, so the loop below walks the new grid size.
                    this.Rows = quad.Rows;
                    this.Columns = quad.Columns;
                    try
                    {
                        foreach (ushort tileIndex in tilesIndexes)
                        {
                            var tile = quad.Tiles.FirstOrDefault(qt => qt.Index == tileIndex);

                            if (tile != null)
                            {
                                // Indexes beyond the current Tiles get a new edit tile with drag
                                // and drop hooked, then are filled from the entity.
                                if (tileIndex > Tiles.Count - 1)
                                {
                                    EditTileViewModel editVm = null;
                                    this.Tiles.Insert(tileIndex, userControlResolver.GetUserControl<EditTileView, EditTileViewModel>(tileVm =>
                                    {
                                        editVm = tileVm;
                                        editVm.DragOver += this.Tile_DragOverEvent;
                                        editVm.DropEvent += this.Tile_DropEvent;
                                    }
                                    ));
                                    replaceTileContentViewModel(tileIndex, tile, editVm);
                                }
                                else
                                {
                                    EditTileViewModel existingEditVm = Tiles[tileIndex].DataContext as EditTileViewModel;
                                    var singleVideoInputDeviceVm = existingEditVm?.TileContentViewModel as AbstractSingleVideoInputDeviceViewModel;
                                    // A camera tile is rebuilt only if its video input differs
                                    // from the entity's content; the same camera keeps running.
                                    if (existingEditVm?.TileContentViewModel is MapViewModel == false && singleVideoInputDeviceVm != null)
                                    {
                                        if (singleVideoInputDeviceVm.VideoInput != null && singleVideoInputDeviceVm.VideoInput.Uid != tile.ContentUid)
                                        {
                                            releaser.Release(existingEditVm.TileContentViewModel);
                                            replaceTileContentViewModel(tileIndex, tile, existingEditVm);
                                        }
                                    }
                                    else
                                    {
                                        if (existingEditVm != null)
                                        {
                                            releaser.Release(existingEditVm.TileContentViewModel);
                                        }
                                        // Map, empty or other content is always released and
                                        // rebuilt from the entity.
                                        replaceTileContentViewModel(tileIndex, tile, existingEditVm);
                                    }
                                }
                            }
                            else // add an empty tile
                            {
                                // Indexes without an entity become empty tiles, either newly
                                // inserted or by resetting existing non-empty content.
                                if (tileIndex > Tiles.Count - 1)
                                {
                                    this.Tiles.Insert(tileIndex, userControlResolver.GetUserControl<EditTileView, EditTileViewModel>(tileVm =>
                                    {
                                        tileVm.Initialize(tileIndex, true);
                                        tileVm.DragOver += this.Tile_DragOverEvent;
                                        tileVm.DropEvent += this.Tile_DropEvent;
                                    }
                                    ));
                                }
                                else
                                {
                                    EditTileViewModel existingEditVm = Tiles[tileIndex].DataContext as EditTileViewModel;
                                    // Only non-empty content is disposed and replaced, so an
                                    // already empty tile is left as it is.
                                    if (existingEditVm.TileContentViewModel as EmptyTileViewModel == null)
                                    {
                                        existingEditVm.TileContentViewModel.Dispose();
                                        existingEditVm.Initialize(tileIndex, true);
                                    }
                                }
                            }
                        }
                        var tilesCount = Tiles.Count;
                        // When the grid shrank, tiles past the new count are removed from the end
                        // backwards, unhooking drag and drop and disposing their content first.
                        if (tilesIndexes.Count < Tiles.Count) // remove excess tiles
                        {
                            // For example 12 tiles and 6 indexes remove positions 11 down to 6.
                            for (int ii = tilesCount - 1; ii >= tilesIndexes.Count; ii--)
                            {
                                EditTileViewModel existingEditVm = Tiles[(ushort)ii].DataContext as EditTileViewModel;
                                if (existingEditVm != null)
                                {
                                    existingEditVm.DragOver -= this.Tile_DragOverEvent;
                                    existingEditVm.DropEvent -= this.Tile_DropEvent;

                                    if (existingEditVm.TileContentViewModel is AbstractTileBaseViewModel)
                                    {
                                        (existingEditVm.TileContentViewModel as AbstractTileBaseViewModel).Dispose();
                                    }

                                    this.Tiles.RemoveAt((ushort)ii);
                                }
                            }
                        }
                        // Minimum sizes are recomputed with the same formulas as in Initialize.
                        ContentMinWidth = Math.Max(Quad.Columns * MIN_TILE_WIDTH, MIN_TILE_WIDTH * 10);
                        ContentMinHeight = Quad.Rows * MIN_TILE_HEIGHT;

                        MinWidth = Math.Min(ContentMinWidth, SystemParameters.WorkArea.Width - 20);
                        MinHeight = Math.Min(ContentMinHeight + 50, SystemParameters.WorkArea.Height - 20);
                    }
                    catch (Exception ex)
                    {
                        log.Error(ex.Message);
                    }
                }, () => { return (!disposed && !clientSdk.IsDisconnecting && !clientSdk.IsDisconnected); });
                // The caller gets true as soon as the work is queued.
                return true;
            }
            return false;
        }

        //this event fire everytime we change the state of Directory...
        private void QuadViewModel_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            // Only a change to connected triggers a reload; disconnects are ignored.
            if (e.Entity.IsConnected == true)
            {
                //But, if we are connected we let's broadcast the necessary info
                broker.Broadcast(this, new ReloadOnConfigurationChanged());
            }
        }

        /// <summary>
        /// Unhooks drag and drop from every edit tile, releases each view through the resolver,
        /// then empties the collection.
        /// </summary>
        private void ClearTiles()
        {
            if (Tiles != null)
            {
                this.Tiles.ForEach(editTile =>
                {
                    var editVm = editTile.DataContext as EditTileViewModel;
                    if (editVm != null)
                    {
                        editVm.DragOver -= Tile_DragOverEvent;
                        editVm.DropEvent -= Tile_DropEvent;
                    }
                    // Views are released whether or not their DataContext is an edit tile view
                    // model.
                    userControlResolver.Release(editTile);
                }
                );
            }

            Tiles?.Clear();
        }
        #endregion [ Private ]

        #region [ Event Delegates]

        /// <summary>
        /// Handles the BusyManagerSystemBusyChanged.
        /// </summary>
        /// <param name="e">The <see cref="Spark.Utils.Entity.PropertyValueChangedArgs"/> instance containing the event data.</param>
        private void BusyManager_OnSystemBusyChanged(Spark.Utils.Entity.PropertyValueChangedArgs<bool> e)
        {
            // Uses the event's new value rather than reading the busy manager again.
            dispatcher.SafeAccess(() =>
            {
                ShowBusyStatusManager = (IamBusy || e.NewValue) && IsFloating;

            }, () => { return !disposed; });
        }
        #endregion [ Event Delegates]

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            // Cleanup runs once; a second call skips straight to the base.
            if (!disposed)
            {
                if (disposing)
                {
                    var lTimer = switchQuadToLiveTimer;
                    if (lTimer != null)
                    {
                        // Each timer is disarmed before disposal so no pending switch fires.
                        lTimer.Change(-1, -1);
                        lTimer.Dispose();
                    }

                    var pTimer = switchQuadToPlaybackTimer;
                    if (pTimer != null)
                    {
                        pTimer.Change(-1, -1);
                        pTimer.Dispose();
                    }


                    if (directoryServiceModule != null)
                    {
                        directoryServiceModule.OnIsConnectedChanged -= QuadViewModel_OnIsConnectedChanged;
                    }

                    if (busyManager != null)
                    {
                        busyManager.SystemBusyChanged -= this.BusyManager_OnSystemBusyChanged;
                    }

                    // Any full-screen view of this quad is told to close, keyed by ContentId.
                    broker.Broadcast(this, new FullScreenViewModelClosed(ContentId));

                    ClearTiles();
                }

                // References are cleared and disposed set even when not disposing managed
                // resources, so later dispatcher work is skipped.
                clientSdk = null;
                directoryServiceModule = null;
                parameters = null;

                disposed = true;
            }

            // The base Dispose runs on every call, including repeated ones.
            base.Dispose(disposing);
        }
    }
}
