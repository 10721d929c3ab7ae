/*
 * Drives a dockable tool pane that shows map folders and map layers as a tree under a single
 * public root node. Initialize builds that root from the active directory service module's folders
 * and layers. Broker messages and SDK resource events then keep the tree and the edit and remove
 * permission flags in step with changes made here or on the server. Selection is tracked in
 * SelectedItem, and the Guid of the item to reselect is kept in
 * hierarchicalItemdToSelectOnInitialize, so that Initialize can restore the selection when the
 * tree is rebuilt. Work coming from outside the UI thread is marshalled through the dispatcher and
 * skipped once the view model has been disposed.
 */
using log4net;
using Spark.Client.Messaging;
using Spark.Client.Presentation.ComponentModel;
using Spark.Client.Presentation.Docking;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Messaging;
using Spark.Utils.Messaging.UI;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.Membership;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Topics.Radical.ComponentModel;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.ComponentModel.Windows.Input;
using Topics.Radical.Linq;
using Topics.Radical.Observers;
using Topics.Radical.Windows.Input;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.Localization;


namespace Spark.Client.Presentation.VideoMaps
{
    /// <summary>
    /// View model for the map list pane. It builds the tree nodes, answers the six Can… flags used
    /// by the folder and layer commands, and turns those commands into broker requests or model
    /// removals.
    /// </summary>
    public class MapListViewModel : AbstractDockableToolViewModel
    {
        /// <summary>
        /// One logger shared by all instances, used for failures while removing from the
        /// configuration or discarding changes.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(MapListViewModel));

        /// <summary>
        /// Creates the tree node view models (root, folder and layer) that are added to the tree.
        /// </summary>
        private readonly IViewModelResolver viewModelResolver;
        /// <summary>
        /// SDK handle made by the factory in the constructor. It supplies resource appear/expire
        /// events, pending-change handling and the list of modules.
        /// </summary>
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// Active directory service module, or null when there is no SDK or no active module. Every
        /// Can… flag returns false while it is null.
        /// </summary>
        private readonly IDirectoryServiceModule directoryServiceModule;

        /// <summary>
        /// Set once by Dispose. Every dispatcher call in this class passes a guard built on it, so
        /// callbacks still queued after disposal are skipped.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Uid of the tree item to select when Initialize rebuilds the tree. Guid.Empty means
        /// nothing has been recorded. It is written by the SelectedItem setter, by the
        /// HierarchicalItemChanged, DiscardedChanges and ReloadOnConfigurationChanged handlers, and
        /// by every removal path, which points it at the parent of the removed node.
        /// </summary>
        private Guid hierarchicalItemdToSelectOnInitialize = Guid.Empty;

        /// <summary>
        /// Sets the initial property values, hooks SDK and directory service events, and wires the
        /// mouse and selection commands. It also subscribes to the broker messages that add,
        /// refresh or rebuild nodes. Initialize is not called here, so the tree stays empty until
        /// Initialize is called or a DiscardedChanges or ReloadOnConfigurationChanged message
        /// arrives.
        /// </summary>
        public MapListViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver,
            IClientSdkFactory clientSdkFactory,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;

            disposed = false;

            // Starts as an empty collection. Initialize later fills it with the single public
            // root.
            this.SetInitialPropertyValue(() => GhostMapFolders, new ObservableCollection<GhostMapFolderTreeViewItemViewModel>());
            this.SetInitialPropertyValue(() => Title, Strings.MapFoldersAndLayers);
            this.SetInitialPropertyValue(() => ContentId, ToolPanesContentIds.MapList.ToString());
            // The root stays null until Initialize runs. The TreeviewItemSearch and
            // SelectedCulture code must cope with that.
            this.SetInitialPropertyValue(() => PublicGhostMapFolder, () => null);
            // Touch support enables panning in both directions. Without touch, panning is turned
            // off.
            this.SetInitialPropertyValue(() => PanningMode, IsTouchControlEnable ? PanningMode.Both : System.Windows.Controls.PanningMode.None);
            this.SetInitialPropertyValue(() => IsBlinking, false);
            this.SetInitialPropertyValue(() => MinHeight, 500);
            this.SetInitialPropertyValue(() => MinWidth, 300);

            clientSdk = clientSdkFactory.Create();
            if (clientSdk != null)
            {
                // The module may be null. In that case none of the event handlers below are
                // attached, and Initialize builds a root named "Server" with no folders or layers.
                directoryServiceModule = clientSdk.GetActiveDirectoryServiceModule();
                if (directoryServiceModule != null)
                {
                    // Seeds the connection flag from the module's current state. Later changes
                    // arrive through DirectoryServiceModuleOnIsConnectedChanged.
                    SetInitialPropertyValue(() => IsDirectoryServiceConnected, directoryServiceModule.IsConnected);

                    // Resource events are hooked only when both the SDK and a directory service
                    // module exist. Dispose removes the same handlers.
                    clientSdk.OnResourceExpire += MapListViewModel_OnResourceExpire;
                    clientSdk.OnResourceAppear += MapListViewModel_OnResourceAppear;

                    directoryServiceModule.OnMapsClientAccessPrivilegeChanged += DirectoryServiceModuleOnMapsClientAccessPrivilegeChanged;
                    directoryServiceModule.OnIsConnectedChanged += DirectoryServiceModuleOnIsConnectedChanged;
                }
            }

            // Changing the selection or the connection state re-raises every Can… flag, so that
            // bound commands query them again.
            GetPropertyMetadata(() => SelectedItem).OnChanged(pcv => UpdateCans());
            GetPropertyMetadata(() => IsDirectoryServiceConnected).OnChanged(pcv => UpdateCans());
            // On a language change the pane title and the public root name are re-read from
            // Strings. The root keeps the literal name "Server" when it was built without a
            // directory service module.
            GetPropertyMetadata(() => SelectedCulture).OnChanged(pcv =>
                {
                    Title = Strings.MapFoldersAndLayers;

                    if (PublicGhostMapFolder != null && PublicGhostMapFolder.Name != "Server")
                    {
                        PublicGhostMapFolder.Name = Strings.PublicMaps;
                    }
                });

            // On a left button press inside a TreeView, the TreeViewItem under the original source
            // element is found and selected immediately, and its DataContext becomes SelectedItem.
            // Other buttons and events from other sources are ignored.
            PreviewMouseDown = DelegateCommand.Create().OnExecute(o =>
            {
                var e = o as MouseButtonEventArgs;
                if (e != null && e.ChangedButton == System.Windows.Input.MouseButton.Left)
                {
                    var tree = e.Source as System.Windows.Controls.TreeView;
                    if (tree != null)
                    {
                        var item = tree.GetTreeViewItemFromUIElement(e.OriginalSource as UIElement);
                        if (item != null)
                        {
                            SelectedItem = item.DataContext;
                            item.IsSelected = true;
                        }
                    }
                }
            }).OnCanExecute(o => true);

            // Keeps SelectedItem in step with the TreeView's SelectedItemChanged. The old value is
            // saved as PreviousSelectedItem only when the selection really changed.
            SelectedTreeViewItemChanged = DelegateCommand.Create().OnExecute(o =>
            {
                var e = o as RoutedPropertyChangedEventArgs<object>;
                if (e != null)
                {
                    if (e.OldValue != e.NewValue)
                    {
                        PreviousSelectedItem = e.OldValue;
                    }
                    SelectedItem = e.NewValue;
                }
            }).OnCanExecute(o => true);

            // CanActiveDragAndDropOnMapList is computed from IsTouchControlEnable, so its change
            // notification has to be raised by hand whenever that property changes.
            PropertyObserver.For(this).Observe(m => m.IsTouchControlEnable)
                .Changed += (m, p) => OnPropertyChanged(() => CanActiveDragAndDropOnMapList);

            // Adds a newly created folder only when the currently selected node is its parent. The
            // parent is expanded if needed and the new node is selected. The work is queued on the
            // dispatcher and guarded against disposal.
            broker.Subscribe<NewMapFolderAdded>(this, InvocationModel.Default, (s, m) =>
                                                                                      dispatcher.SafeAccessAsync(() =>
                                                                                      {
                                                                                          var root = SelectedItem as HierarchicalTreeViewItemViewModel;
                                                                                          if (root != null && root.EntityUid == m.NewMapFolder.ParentUid)
                                                                                          {
                                                                                              // A new node view model is resolved for each added
                                                                                              // folder and initialized with the selected node as
                                                                                              // its parent.
                                                                                              var mapFolderItem = viewModelResolver.GetViewModel<MapFolderTreeViewItemViewModel>();

                                                                                              mapFolderItem.Initialize(root, m.NewMapFolder, true);

                                                                                              root.Children.Add(mapFolderItem);
                                                                                              if (!root.IsExpanded)
                                                                                              {
                                                                                                  root.IsExpanded = true;
                                                                                              }
                                                                                              mapFolderItem.IsSelected = true;
                                                                                          }
                                                                                      }, () => !disposed));

            // Sets IsBlinking to false and then to true, raising a notification each time.
            // Bindings therefore see a fresh false-to-true change even when the flag was already
            // true from an earlier request.
            broker.Subscribe<ShowMapLayerViewRequest>(this, InvocationModel.Safe, (s, m) =>
            {
                IsBlinking = false;
                OnPropertyChanged(() => IsBlinking);
                IsBlinking = true;
                OnPropertyChanged(() => IsBlinking);
            });

            // Like NewMapFolderAdded: the new layer node is appended and selected only when the
            // selected node is its parent.
            broker.Subscribe<NewMapLayerAdded>(this, InvocationModel.Default, (s, m) =>
                                                                                    dispatcher.SafeAccessAsync(() =>
                                                                                    {
                                                                                        var root = SelectedItem as HierarchicalTreeViewItemViewModel;
                                                                                        if (root != null && root.EntityUid == m.NewMapLayer.ParentUid)
                                                                                        {
                                                                                            var mapLayerVm = viewModelResolver.GetViewModel<MapLayerTreeViewItemViewModel>();

                                                                                            mapLayerVm.Initialize(root, m.NewMapLayer);

                                                                                            root.Children.Add(mapLayerVm);
                                                                                            mapLayerVm.IsSelected = true;
                                                                                        }
                                                                                    }, () => !disposed)); 

            // Refreshes the icon only when the selected node is the modified layer itself. Any
            // other selection ignores the message.
            broker.Subscribe<MapLayerImageModified>(this, InvocationModel.Default, (s, m) =>
                                                                                      dispatcher.SafeAccessAsync(() =>
                                                                                      {
                                                                                          var root = SelectedItem as HierarchicalTreeViewItemViewModel;
                                                                                          if (root != null && root.EntityUid == m.MapLayer.Uid)
                                                                                          {
                                                                                              var mapLayerVm = root as MapLayerTreeViewItemViewModel;
                                                                                              mapLayerVm?.UpdateMapLayerIconTemplate();
                                                                                          }
                                                                                      }, () => !disposed));

            // The uid is recorded before dispatching, so a later rebuild reselects this item even
            // when it is not the current selection. The icon refresh and reselection happen only
            // if the selected node is that layer.
            broker.Subscribe<HierarchicalItemChanged>(this, InvocationModel.Default, (s, m) =>
                                                                                        {
                                                                                            hierarchicalItemdToSelectOnInitialize = m.HierarchicalItem.Uid;
                                                                                            dispatcher.SafeAccessAsync(() =>
                                                                                            {
                                                                                                var mapLayerVm = SelectedItem as MapLayerTreeViewItemViewModel;
                                                                                                if (mapLayerVm != null && mapLayerVm.EntityUid == m.HierarchicalItem.Uid)
                                                                                                {
                                                                                                    mapLayerVm.UpdateMapLayerIconTemplate();
                                                                                                    mapLayerVm.IsSelected = true;
                                                                                                }
                                                                                            }, () => !disposed);
                                                                                        });

            // A change of the active docked content re-raises the command flags so that their
            // enabled state is queried again.
            broker.Subscribe<ActiveContentChanged>(this, InvocationModel.Default, (s, m) =>
                                                                                      dispatcher.SafeAccessAsync(() =>
                                                                                                                 {
                                                                                                                     OnPropertyChanged(() => CanShowNewMapLayerView);
                                                                                                                     OnPropertyChanged(() => CanRemoveMapLayer);
                                                                                                                     OnPropertyChanged(() => CanRemoveMapFolder);
                                                                                                                     OnPropertyChanged(() => CanShowNewMapLayerView);
                                                                                                                     OnPropertyChanged(() => CanShowNewMapFolderView);
                                                                                                                     OnPropertyChanged(() => CanEditMapLayer);
                                                                                                                     OnPropertyChanged(() => CanEditMapFolder);
                                                                                                                 }, () => !disposed));

            // Pending edits were discarded. If a selected layer node is current, its uid is
            // remembered and the whole tree is rebuilt from the model by Initialize, which then
            // reselects it.
            broker.Subscribe<DiscardedChanges>(this, InvocationModel.Default, (s, m) =>
                                                                                      dispatcher.SafeAccessAsync(() =>
                                                                                                                 {
                                                                                                                     var mapLayerItem = SelectedItem as MapLayerTreeViewItemViewModel;
                                                                                                                     if ((mapLayerItem != null) && (mapLayerItem.IsSelected))
                                                                                                                     {
                                                                                                                         hierarchicalItemdToSelectOnInitialize = mapLayerItem.EntityUid;
                                                                                                                     }

                                                                                                                     Initialize();
                                                                                                                 }, () => !disposed));

            // Same rebuild as for DiscardedChanges, triggered by a configuration reload.
            broker.Subscribe<ReloadOnConfigurationChanged>(this, InvocationModel.Default, (s, m) =>
                                                                                      dispatcher.SafeAccessAsync(() =>
                                                                                                                 {
                                                                                                                     var mapLayerItem = SelectedItem as MapLayerTreeViewItemViewModel;
                                                                                                                     if ((mapLayerItem != null) && (mapLayerItem.IsSelected))
                                                                                                                     {
                                                                                                                         hierarchicalItemdToSelectOnInitialize = mapLayerItem.EntityUid;
                                                                                                                     }

                                                                                                                     Initialize();
                                                                                                                 }, () => !disposed));

            // Only records the requested layer in SelectedMapLayer. The tree selection is not
            // changed.
            broker.Subscribe<ActivateMapLayerViewRequested>(this, InvocationModel.Safe, (s, m) => SelectedMapLayer = m.MapLayer);
        }

        /// <summary>
        /// Setup mode is part of every Can… flag, so the flags are re-raised before the base class
        /// handles the change.
        /// </summary>
        protected override void SetupMode_OnChanged(Topics.Radical.Model.PropertyValueChangedArgs<bool> pvc)
        {
            UpdateCans();
            base.SetupMode_OnChanged(pvc);
        }

        /// <summary>
        /// Raised by the directory service module, possibly off the UI thread. The new state is
        /// applied on the dispatcher, and the property's OnChanged hook then calls UpdateCans.
        /// </summary>
        private void DirectoryServiceModuleOnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
                                       {
                                           IsDirectoryServiceConnected = e.Entity.IsConnected;
                                       }, () => !disposed);
        }

        /// <summary>
        /// The privilege is read live by each Can… flag, so a privilege change only needs to
        /// re-raise those flags on the UI thread.
        /// </summary>
        private void DirectoryServiceModuleOnMapsClientAccessPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
                                       {
                                           OnPropertyChanged(() => CanRemoveMapLayer);
                                           OnPropertyChanged(() => CanRemoveMapFolder);
                                           OnPropertyChanged(() => CanShowNewMapLayerView);
                                           OnPropertyChanged(() => CanShowNewMapFolderView);
                                           OnPropertyChanged(() => CanEditMapLayer);
                                           OnPropertyChanged(() => CanEditMapFolder);
                                       }, () => !disposed);
        }

        /// <summary>
        /// Rebuilds the tree from scratch. The old roots are disposed and removed, and a new public
        /// root is created and filled from the directory service module's folders and layers. That
        /// root receives hierarchicalItemdToSelectOnInitialize so it can reselect the remembered
        /// item. Afterwards GhostMapFolders holds exactly this one root.
        /// </summary>
        public void Initialize()
        {
            ClearGhostMapFolders();

            PublicGhostMapFolder = viewModelResolver.GetViewModel<RootMapFolderTreeViewItemViewModel>();

            if (directoryServiceModule != null)
            {
                PublicGhostMapFolder.Initialize(Strings.PublicMaps, directoryServiceModule.Uid,
                                                directoryServiceModule.MapFolders, directoryServiceModule.MapLayers, hierarchicalItemdToSelectOnInitialize);
            }
            else
            {
                // With no directory service module, the root is named "Server", keyed by the
                // client uid and given no folders or layers.
                PublicGhostMapFolder.Initialize("Server", clientSdk.ClientUid,
                                                null, null, hierarchicalItemdToSelectOnInitialize);
            }

            GhostMapFolders.Add(PublicGhostMapFolder);
        }

        public PanningMode PanningMode
        {
            get
            {
                return GetPropertyValue(() => PanningMode);
            }

            set
            {
                SetPropertyValue(() => PanningMode, value);
            }
        }

        /// <summary>
        /// True only while touch control is enabled. Its notification is raised by the
        /// PropertyObserver set up in the constructor.
        /// </summary>
        public bool CanActiveDragAndDropOnMapList
        {
            get
            {
                return IsTouchControlEnable;
            }
        }

        /// <summary>
        /// Toggles panning. Both becomes None, and any other value, None included, becomes Both.
        /// </summary>
        public void ActiveDragAndDropOnMapList()
        {
            if (PanningMode == System.Windows.Controls.PanningMode.Both)
            {
                PanningMode = System.Windows.Controls.PanningMode.None;
            }
            else
            {
                PanningMode = System.Windows.Controls.PanningMode.Both;
            }
        }

        /// <summary>
        /// Pulsed by ShowMapLayerViewRequest. It is only ever set to true after a false, so
        /// bindings see a rising edge each time.
        /// </summary>
        public bool IsBlinking
        {
            get
            {
                return GetPropertyValue(() => IsBlinking);
            }

            set
            {
                SetPropertyValue(() => IsBlinking, value);
            }
        }

        /// <summary>
        /// Written only on the UI thread, at construction and from
        /// DirectoryServiceModuleOnIsConnectedChanged. Every Can… flag except
        /// CanShowNewMapLayerView requires it.
        /// </summary>
        public bool IsDirectoryServiceConnected
        {
            get
            {
                return GetPropertyValue(() => IsDirectoryServiceConnected);
            }
            private set
            {
                SetPropertyValue(() => IsDirectoryServiceConnected, value);
            }
        }

        public ICommand SelectedTreeViewItemChanged
        {
            get
            {
                return GetPropertyValue(() => SelectedTreeViewItemChanged);
            }
            protected set
            {
                SetPropertyValue(() => SelectedTreeViewItemChanged, value);
            }
        }

        public ICommand PreviewMouseDown
        {
            get
            {
                return GetPropertyValue(() => PreviewMouseDown);
            }
            private set
            {
                SetPropertyValue(() => PreviewMouseDown, value);
            }
        }

        /// <summary>
        /// Holds the root node or nodes. It is cleared and refilled only by Initialize, and emptied
        /// on Dispose.
        /// </summary>
        public ObservableCollection<GhostMapFolderTreeViewItemViewModel> GhostMapFolders
        {
            get
            {
                return GetPropertyValue(() => GhostMapFolders);
            }
            private set
            {
                SetPropertyValue(() => GhostMapFolders, value);
            }
        }

        /// <summary>
        /// Selected tree node, which may be a root, folder or layer view model. When a layer node
        /// with a non-null MapLayer is selected, its layer uid is also stored, so a later rebuild
        /// reselects it.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                return GetPropertyValue(() => SelectedItem);
            }
            set
            {
                SetPropertyValue(() => SelectedItem, value,
                                       pvc =>
                                       {
                                           var mapLayerItem = pvc.NewValue as MapLayerTreeViewItemViewModel;
                                           if (mapLayerItem != null)
                                           {
                                               var mapLayer = mapLayerItem.MapLayer;
                                               if (mapLayer != null)
                                               {
                                                   hierarchicalItemdToSelectOnInitialize = mapLayer.Uid;
                                               }
                                           }
                                       });
            }
        }

        /// <summary>
        /// Set only by ActivateMapLayerViewRequested messages, not by tree selection.
        /// </summary>
        public IMapLayer SelectedMapLayer
        {
            get
            {
                return GetPropertyValue(() => SelectedMapLayer);
            }
            private set
            {
                SetPropertyValue(() => SelectedMapLayer, value);
            }
        }

        /// <summary>
        /// The item that was selected before the last real change of selection, as reported by
        /// SelectedTreeViewItemChanged.
        /// </summary>
        public object PreviousSelectedItem
        {
            get
            {
                return GetPropertyValue(() => PreviousSelectedItem);
            }
            set
            {
                SetPropertyValue(() => PreviousSelectedItem, value);
            }
        }

        /// <summary>
        /// Current root node, replaced by each Initialize call. Removal code compares a node's
        /// Parent with it to tell top-level items from items nested in folders.
        /// </summary>
        public GhostMapFolderTreeViewItemViewModel PublicGhostMapFolder
        {
            get
            {
                return GetPropertyValue(() => PublicGhostMapFolder);
            }
            private set
            {
                SetPropertyValue(() => PublicGhostMapFolder, value);
            }
        }

        #region Can Execute and ExecuteCommands

        #region New Map Layer Command

        /// <summary>
        /// True in setup mode with the maps privilege, when a folder or the root is selected.
        /// Unlike the other flags, it does not test IsDirectoryServiceConnected.
        /// </summary>
        public bool CanShowNewMapLayerView
        {
            get
            {
                return SetupMode &&
                       SelectedItem != null &&
                       directoryServiceModule != null &&
                       directoryServiceModule.IsMapsClientAccessPrivilegeAcquired &&
                       (SelectedItem is MapFolderTreeViewItemViewModel ||
                        SelectedItem is GhostMapFolderTreeViewItemViewModel);
            }
        }

        /// <summary>
        /// Only broadcasts a request carrying the selected node's uid as the parent. The layer
        /// itself is created elsewhere and comes back as NewMapLayerAdded.
        /// </summary>
        public void ShowNewMapLayerView()
        {
            var root = SelectedItem as HierarchicalTreeViewItemViewModel;

            if (root != null)
            {
                broker.Broadcast(this, new ShowNewMapLayerViewRequest(root.EntityUid));
            }
        }

        #endregion

        #region Remove Map Layer Command

        /// <summary>
        /// Requires a connected directory service, setup mode, the maps privilege and a selected
        /// layer node.
        /// </summary>
        public bool CanRemoveMapLayer
        {
            get
            {
                return IsDirectoryServiceConnected &&
                   SetupMode &&
                   SelectedItem != null &&
                   SelectedItem is MapLayerTreeViewItemViewModel &&
                   directoryServiceModule != null &&
                   directoryServiceModule.IsMapsClientAccessPrivilegeAcquired;
            }
        }

        /// <summary>
        /// Both this method and RemoveMapFolder are bound to Delete. Each acts only when the
        /// selection has its own node type.
        /// </summary>
        [KeyBinding(Key.Delete)]
        public void RemoveMapLayer()
        {
            // The user is warned with a stronger message when any layer still references the
            // selected one. After a Yes, those references are stripped from every layer (one
            // MapLayerModified broadcast per removed reference), and then the layer resource and
            // its tree node are removed.
            if (directoryServiceModule != null)
            {
                var MapVm = SelectedItem as MapLayerTreeViewItemViewModel;
                if (MapVm != null)
                {
                    var message = Strings.QuestionDeleteMapLayer;

                    if (directoryServiceModule.MapLayers.Any(mapLayer => mapLayer.MapLayerReferences.Any(reference => reference.MapLayerRefID == MapVm.MapLayer.Uid)))
                    {
                        message = Strings.QuestionDeleteMapLayerWithReferences;
                    }

                    // Sent with Dispatch rather than Broadcast, because query.Result is read right
                    // after the call returns.
                    var query = new ShowMetroMessageBoxInsideWindow(message, Strings.Question, MessageBoxButton.YesNo, MessageBoxImage.Question);
                    broker.Dispatch(this, query);
                    if (query.Result == MessageBoxResult.Yes)
                    {
                        //try to delete from all map layers 
                        directoryServiceModule.MapLayers.ForEach(x =>
                        {
                            x.MapLayerReferences.Where(item => item.MapLayerRefID == MapVm.MapLayer.Uid).ForEach(mapRef =>
                            {
                                x.RemoveMapLayerReference(mapRef);
                                broker.Broadcast(this, new MapLayerModified(x));
                            });
                        });

                        // Passing true deletes the layer resource from the model as well as the
                        // node.
                        RemoveMapLayerTreeViewItemViewModel(MapVm, true);
                    }
                }
            }
        }

        #endregion

        #region Edit Map Layer Command

        /// <summary>
        /// Same conditions as CanRemoveMapLayer.
        /// </summary>
        public bool CanEditMapLayer
        {
            get
            {
                return IsDirectoryServiceConnected &&
                   SetupMode &&
                   SelectedItem != null &&
                   SelectedItem is MapLayerTreeViewItemViewModel &&
                   directoryServiceModule != null &&
                   directoryServiceModule.IsMapsClientAccessPrivilegeAcquired;
            }
        }

        /// <summary>
        /// Broadcasts an edit request with the parent node's uid and the layer model. It assumes
        /// the node has a parent.
        /// </summary>
        public void EditMapLayer()
        {
            var mapLayerVm = SelectedItem as MapLayerTreeViewItemViewModel;

            if (mapLayerVm != null)
            {
                broker.Broadcast(this, new ShowEditMapLayerViewRequest(mapLayerVm.Parent.EntityUid, mapLayerVm.MapLayer));
            }
        }

        #endregion

        #region New Map Folder Command

        /// <summary>
        /// Like CanShowNewMapLayerView, but this flag also requires a connected directory service.
        /// </summary>
        public bool CanShowNewMapFolderView
        {
            get
            {
                return IsDirectoryServiceConnected &&
                       SetupMode &&
                       SelectedItem != null &&
                       directoryServiceModule != null &&
                       directoryServiceModule.IsMapsClientAccessPrivilegeAcquired &&
                       (SelectedItem is MapFolderTreeViewItemViewModel ||
                        SelectedItem is GhostMapFolderTreeViewItemViewModel);
            }
        }

        /// <summary>
        /// Broadcasts a request with the selected folder or root as parent. The result comes back
        /// as NewMapFolderAdded.
        /// </summary>
        public void ShowNewMapFolderView()
        {
            var root = SelectedItem as HierarchicalTreeViewItemViewModel;

            if (root != null)
            {
                broker.Broadcast(this, new ShowNewMapFolderViewRequest(root.EntityUid));
            }
        }

        #endregion

        #region Remove Map Folder Command

        /// <summary>
        /// Needs a selected folder node. The final test keeps a ghost root from qualifying even if
        /// it also matches the folder type.
        /// </summary>
        public bool CanRemoveMapFolder
        {
            get
            {
                return IsDirectoryServiceConnected &&
                       SetupMode &&
                       SelectedItem != null &&
                       directoryServiceModule != null &&
                       directoryServiceModule.IsMapsClientAccessPrivilegeAcquired &&
                       SelectedItem is MapFolderTreeViewItemViewModel &&
                       !(SelectedItem is GhostMapFolderTreeViewItemViewModel);
            }
        }

        /// <summary>
        /// After a Yes, the folder is removed from the model first. Only when Remove returns true
        /// are its layers announced as removed, the parent recorded for reselection, the removal
        /// and document close broadcast, and the node detached from its parent. A failure anywhere
        /// shows an error box and is logged.
        /// </summary>
        [KeyBinding(Key.Delete)]
        public void RemoveMapFolder()
        {
            var mapFolderItem = SelectedItem as MapFolderTreeViewItemViewModel;
            if (mapFolderItem != null)
            {
                var messageBox = new ShowMetroMessageBoxInsideWindow(Strings.QuestionDeleteFolder, Strings.Question, MessageBoxButton.YesNo, MessageBoxImage.Question);
                broker.Dispatch(this, messageBox);
                if (messageBox.Result == MessageBoxResult.Yes)
                {
                    try
                    {

                        // Remove map folder from Dvr's config                        
                        var delmapFolder = mapFolderItem.MapFolder;
                        // The parent decides the path: a nested folder, or the public root. Any
                        // other parent leaves the folder in place.
                        var root = mapFolderItem.Parent;
                        var potentialMapFolderItem = root as MapFolderTreeViewItemViewModel;
                        if (potentialMapFolderItem != null)
                        {
                            //All root folder should have MapFolder != null
                            var rootFolder = potentialMapFolderItem.MapFolder;
                            // If Remove returns false, nothing is broadcast and the tree is left
                            // unchanged.
                            if (delmapFolder.Remove())
                            {
                                // Must run before the node is detached, because it walks the
                                // folder's child nodes.
                                RemovedChildMapLayerNotify(mapFolderItem);
                                hierarchicalItemdToSelectOnInitialize = potentialMapFolderItem.EntityUid;

                                broker.Broadcast(this, new MapFolderRemoved(delmapFolder));
                                broker.Broadcast(this, new CloseDocumentRequested(delmapFolder.Uid));

                                potentialMapFolderItem.Children.Remove(mapFolderItem);
                            }
                        }
                        else if (root == PublicGhostMapFolder)
                        {
                            // At the top level the root's uid must match a directory service
                            // module the SDK knows. Otherwise nothing is removed.
                            var publicGhostFolderVm = root as GhostMapFolderTreeViewItemViewModel;
                            if (clientSdk.GetModules<IDirectoryServiceModule>().FirstOrDefault(ds => ds.Uid == publicGhostFolderVm.EntityUid) != null)
                            {
                                if (delmapFolder.Remove())
                                {
                                    RemovedChildMapLayerNotify(mapFolderItem);
                                    hierarchicalItemdToSelectOnInitialize = publicGhostFolderVm.EntityUid;

                                    broker.Broadcast(this, new MapFolderRemoved(delmapFolder));
                                    broker.Broadcast(this, new CloseDocumentRequested(delmapFolder.Uid));

                                    root.Children.Remove(mapFolderItem); 
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The failure message is broadcast rather than dispatched, so this path
                        // does not wait for the user to respond.
                        broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(Strings.FailedToRemoveMapLayerFromConfiguration, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error));
                        log.Error(Strings.FailedToRemoveMapLayerFromConfiguration, ex);
                    }
                }
            }


        }

        #endregion

        #region Edit Map Folder Command

        /// <summary>
        /// Requires a connected directory service, setup mode, the maps privilege and a selected
        /// folder node.
        /// </summary>
        public bool CanEditMapFolder
        {
            get
            {
                return IsDirectoryServiceConnected &&
                       SetupMode &&
                       directoryServiceModule != null &&
                       directoryServiceModule.IsMapsClientAccessPrivilegeAcquired &&
                       SelectedItem != null &&
                       SelectedItem is MapFolderTreeViewItemViewModel;
            }
        }

        /// <summary>
        /// Broadcasts an edit request with the parent node's uid and the folder model.
        /// </summary>
        public void EditMapFolder()
        {
            var mapFolderItem = SelectedItem as MapFolderTreeViewItemViewModel;
            if (mapFolderItem != null)
            {
                broker.Broadcast(this, new ShowEditMapFolderViewRequest(mapFolderItem.Parent.EntityUid, mapFolderItem.MapFolder));
            }
        }
        #endregion

        /// <summary>
        /// The pane always accepts keyboard focus.
        /// </summary>
        public bool CanPreviewGotKeyboardFocus
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Marks the focus event handled, so routing stops here, and makes this pane the active
        /// one.
        /// </summary>
        public void PreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            if (e != null)
            {
                e.Handled = true;
            }
            IsActive = true;
        }

        #endregion

        /// <summary>
        /// Walks a folder node recursively. For each direct child layer it strips references to
        /// that layer from every layer of the directory service module, broadcasting
        /// MapLayerModified per removed reference, and then broadcasts MapLayerRemoved. It then
        /// recurses into child folders. Example: folder A holds layer L1 and subfolder B, and B
        /// holds L2; L1 is handled first, then the recursion into B handles L2.
        /// </summary>
        private void RemovedChildMapLayerNotify(MapFolderTreeViewItemViewModel mapFolderVM)
        {
            //remove from map layers in map folder
            mapFolderVM.Children.ForEach(child =>
            {
                var mapLayerItem = child as MapLayerTreeViewItemViewModel;
                if (mapLayerItem != null)
                {
                    directoryServiceModule?.MapLayers.ForEach(x =>
                    {
                        x.MapLayerReferences.Where(item => item.MapLayerRefID == mapLayerItem.MapLayer.Uid).ForEach(mapRef =>
                        {
                            x.RemoveMapLayerReference(mapRef);
                            broker.Broadcast(this, new MapLayerModified(x));
                        });
                    });

                    broker.Broadcast(this, new MapLayerRemoved(mapLayerItem.MapLayer));
                }
            });

            mapFolderVM.Children.ForEach(item =>
            {
                var mapfolder = item as MapFolderTreeViewItemViewModel;
                if (mapfolder != null)
                {
                    RemovedChildMapLayerNotify(mapfolder);
                }
            });
        }
        /// <summary>
        /// Depth-first lookup by uid. Called without a root, it starts at PublicGhostMapFolder and
        /// first checks the root's own EntityUid. At each level the layer children are compared by
        /// MapLayer.Uid first, then each folder child by MapFolder.Uid, followed at once by a
        /// search inside it. The first match wins, and null means not found.
        /// </summary>
        private HierarchicalTreeViewItemViewModel TreeviewItemSearch(Guid resourceUID, HierarchicalTreeViewItemViewModel root = null)
        {
            if (root == null)
            {
                root = PublicGhostMapFolder;
                if (root.EntityUid == resourceUID)
                {
                    return root;
                }
            }

            // Layers are checked before folders, so a layer directly under this node is found
            // before any search of the subfolders.
            foreach (var child in root.Children.Where(x => x is MapLayerTreeViewItemViewModel))
            {
                var currentMapLayerTreeViewitem = child as MapLayerTreeViewItemViewModel;

                if (currentMapLayerTreeViewitem.MapLayer.Uid == resourceUID)
                {
                    return currentMapLayerTreeViewitem;
                }
            }

            foreach (var item in root.Children.Where(x => x is MapFolderTreeViewItemViewModel))
            {
                var mapFolderVM = item as MapFolderTreeViewItemViewModel;

                if (mapFolderVM.MapFolder.Uid == resourceUID)
                {
                    return mapFolderVM;
                }

                //Recursive Search 
                var potentialTreeItemChild = TreeviewItemSearch(resourceUID, mapFolderVM);
                if (potentialTreeItemChild != null)
                {
                    return potentialTreeItemChild;
                }
            }

            return null;
        }

        /// <summary>
        /// Removes a layer node from its parent and announces the removal. removeMapLayerResource
        /// is true for a user deletion, which also deletes the model resource, and false when the
        /// resource has already expired on the server. The node stays when MapLayer is null or when
        /// the parent is neither a folder nor the public root with a matching module. Errors show a
        /// message box and are logged.
        /// </summary>
        private void RemoveMapLayerTreeViewItemViewModel(MapLayerTreeViewItemViewModel MapVm, bool removeMapLayerResource)
        {
            try
            {
                var root = MapVm.Parent;
                var potentialMapFolderItem = root as MapFolderTreeViewItemViewModel;

                if (MapVm.MapLayer != null)
                {
                    if (removeMapLayerResource)
                    {
                        // The resource is removed before the node, so an exception here leaves the
                        // tree unchanged and goes to the catch.
                        MapVm.MapLayer.Remove();
                    }
                }

                if (potentialMapFolderItem is MapFolderTreeViewItemViewModel)
                {
                    var parentFolderVM = potentialMapFolderItem as MapFolderTreeViewItemViewModel;
                    // The parent folder becomes the item to reselect on the next rebuild.
                    hierarchicalItemdToSelectOnInitialize = parentFolderVM.EntityUid;

                    if (MapVm.MapLayer != null)
                    {
                        broker.Broadcast(this, new MapLayerRemoved(MapVm.MapLayer));
                        broker.Broadcast(this, new CloseDocumentRequested(MapVm.MapLayer.Uid));

                        root.Children.Remove(MapVm);
                    }
                }
                else if (root == PublicGhostMapFolder)
                {
                    var publicGhostFolderVm = root as GhostMapFolderTreeViewItemViewModel;
                    // A top-level layer is removed only when the root's uid belongs to one of the
                    // SDK's directory service modules.
                    if (publicGhostFolderVm != null && clientSdk.GetModules<IDirectoryServiceModule>().FirstOrDefault(ds => ds.Uid == publicGhostFolderVm.EntityUid) != null)
                    {
                        hierarchicalItemdToSelectOnInitialize = publicGhostFolderVm.EntityUid;


                        if (MapVm.MapLayer != null)
                        {
                            broker.Broadcast(this, new MapLayerRemoved(MapVm.MapLayer));
                            broker.Broadcast(this, new CloseDocumentRequested(MapVm.MapLayer.Uid));

                            root.Children.Remove(MapVm);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(Strings.FailedToRemoveMapLayerFromConfiguration, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error));
                log.Error(Strings.FailedToRemoveMapLayerFromConfiguration, ex);
            }
        }

        /// <summary>
        /// Raises change notifications for the six Can… flags that depend on selection, connection,
        /// setup mode and privilege.
        /// </summary>
        private void UpdateCans()
        {
            OnPropertyChanged(() => CanRemoveMapLayer);
            OnPropertyChanged(() => CanRemoveMapFolder);
            OnPropertyChanged(() => CanShowNewMapLayerView);
            OnPropertyChanged(() => CanShowNewMapFolderView);
            OnPropertyChanged(() => CanEditMapLayer);
            OnPropertyChanged(() => CanEditMapFolder);
        }

        /// <summary>
        /// Handles resources that appear without this client having created them. For map content
        /// (CIAS, I/O sensor, layer reference, video camera), pending edits are discarded when
        /// allowed, the user is told, and nothing more happens. A new layer or folder is added as a
        /// node under its parent, found by ParentUid, but only if that parent is already in the
        /// tree.
        /// </summary>
        private void MapListViewModel_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            if (e.Resource != null)
            {
                if (e.Resource is IMapCIAS || e.Resource is IMapIOSensor || e.Resource is IMapLayerReference
                     || e.Resource is IMapVideoCam)
                {
                    // Only remote additions are handled. Items created locally or by this client's
                    // own changes fall through and are ignored, because they fail the same tests
                    // below.
                    if (!e.Resource.IsLocallyCreated && !e.IsOneOfMyChanges)
                    {
                        // Discarding is attempted only when there are changes and the SDK allows
                        // commit or discard. A failure is logged and does not stop the
                        // notification.
                        if (clientSdk.HasChanges && clientSdk.CanCommitDiscardChanges)
                        {
                            try
                            {
                                clientSdk.DiscardChanges();
                            }
                            catch (Exception ex)
                            {
                                log.Error("An error occured while discarding changes.", ex);
                            }
                        }
                        broker.Broadcast(this, new ShowMessageOnConfigurationChanged(e.Resource));
                        return;
                    }
                }
            }

            // A new remote layer whose parent node exists causes pending changes to be discarded,
            // the user to be told, and a node to be added on the UI thread.
            if (e.Resource != null && (e.Resource is IMapLayer) && !e.Resource.IsLocallyCreated && GhostMapFolders != null
                && !e.IsOneOfMyChanges)
            {
                IMapLayer maplayer = e.Resource as IMapLayer;
                // The parent may be the root or any folder. The search returns null when it is not
                // in the tree, and then the layer is not shown.
                var treeItem = TreeviewItemSearch(maplayer.ParentUid);

                if (treeItem != null)
                {
                    try
                    {
                        clientSdk.DiscardChanges().ContinueWith(t =>
                        {
                            var result = t.Result.HasFailures;
                        });
                    }
                    catch (Exception)
                    { }
                    broker.Broadcast(this, new ShowMessageOnConfigurationChanged(maplayer)); 

                    // The node is created on the dispatcher, so the tree collection is changed on
                    // the UI thread.
                    dispatcher.SafeAccessAsync(() =>
                    {
                        var newMapLayerItem = viewModelResolver.GetViewModel<MapLayerTreeViewItemViewModel>();
                        newMapLayerItem.Initialize(treeItem, maplayer);
                        treeItem.Children.Add(newMapLayerItem);
                    }, () => !disposed);
                }
            }
            else if ((e.Resource is IMapFolder) && !e.Resource.IsLocallyCreated && GhostMapFolders != null && !e.IsOneOfMyChanges)
            {
                    IMapFolder folder = e.Resource as IMapFolder;
                    var treeItem = TreeviewItemSearch(folder.ParentUid);

                    if (treeItem != null)
                    {
                        if (clientSdk.HasChanges)
                        {
                            clientSdk.DiscardChanges();
                        }
                        broker.Broadcast(this, new ShowMessageOnConfigurationChanged(folder)); 
                        dispatcher.SafeAccessAsync(() =>
                        {
                            var newMapFolderItem = viewModelResolver.GetViewModel<MapFolderTreeViewItemViewModel>();
                            newMapFolderItem.Initialize(treeItem, folder, false);
                            treeItem.Children.Add(newMapFolderItem);
                        }, () => !disposed);
                    }
            }
        }

        /// <summary>
        /// Handles resources that disappear, running synchronously on the dispatcher. Remote
        /// removal of map content discards pending changes and notifies the user. A remote layer
        /// removal detaches its node without deleting the resource again. A locally removed layer
        /// only has its document closed. A remote folder removal closes its layers' documents and
        /// detaches its node. The later tree changes are queued asynchronously and skipped if
        /// disposal or disconnection has started by then.
        /// </summary>
        private void MapListViewModel_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            //currently DVR will dispatch messages which Resource expired even when client is disconnecting. If we don't drop them, 
            //the program will fall into deadlock. (waiting in queue on dispatcherthread. If we drop them early, they will be never been processed.
            if (clientSdk.IsDisconnecting)
            {
                return;
            }
            // SafeAccess, unlike SafeAccessAsync, runs this block synchronously on the UI thread
            // before the handler returns.
            dispatcher.SafeAccess(() =>
            {
                if (e.Resource != null)
                {
                    if (e.Resource is IMapCIAS || e.Resource is IMapIOSensor
                        || e.Resource is IMapLayerReference || e.Resource is IMapVideoCam)
                    {
                        if (!e.Resource.IsLocallyRemoved && !e.IsOneOfMyChanges)
                        {
                            if (clientSdk.HasChanges )
                            {
                                clientSdk.DiscardChanges();
                            }
                            broker.Broadcast(this, new ShowMessageOnConfigurationChanged(e.Resource));
                            return;
                        }
                    }
                }

                if (e.Resource != null && (e.Resource is IMapLayer) && !e.Resource.IsLocallyRemoved && GhostMapFolders != null
                    && !e.IsOneOfMyChanges)
                {
                    IMapLayer maplayer = e.Resource as IMapLayer;
                    // Looked up by the layer's own uid. A non-layer match is treated as not found.
                    var maplayerVm = TreeviewItemSearch(maplayer.Uid) as MapLayerTreeViewItemViewModel;

                    if (maplayerVm != null)
                    {
                        if (clientSdk.HasChanges)
                        {
                            clientSdk.DiscardChanges();
                        }

                        broker.Broadcast(this, new ShowMessageOnConfigurationChanged(maplayer));

                        // Passes false because the layer is already gone on the server. Only the
                        // node is removed and announced.
                        dispatcher.SafeAccessAsync(() => RemoveMapLayerTreeViewItemViewModel(maplayerVm, false),
                                                   () => !disposed && !clientSdk.IsDisconnecting && !clientSdk.IsDisconnected);
                    }
                }
                else
                {
                    // Reached when the first layer branch does not apply. A layer removed by this
                    // client only has its open document closed, and the tree is left as it is.
                    if (e.Resource != null && (e.Resource is IMapLayer) && e.Resource.IsLocallyRemoved)
                    {
                        IMapLayer maplayer = e.Resource as IMapLayer;
                        broker.Broadcast(this, new CloseDocumentRequested(maplayer.Uid));
                    }
                    else
                    {
                        if (e.Resource != null && (e.Resource is IMapFolder) && !e.Resource.IsLocallyRemoved && GhostMapFolders != null
                            && !e.IsOneOfMyChanges)
                        {
                            try
                            { 
                                IMapFolder mapfolder = e.Resource as IMapFolder;

                                // Documents of the folder's direct layers are closed even when the
                                // folder node is not found in the tree.
                                mapfolder.MapLayers.ForEach(item =>
                                {
                                    broker.Broadcast(this, new CloseDocumentRequested(item.Uid));
                                });

                                var mapfolderVm = TreeviewItemSearch(mapfolder.Uid);

                                if (mapfolderVm != null)
                                {
                                    if (clientSdk.HasChanges)
                                    {
                                        clientSdk.DiscardChanges();
                                    }
                                    broker.Broadcast(this, new ShowMessageOnConfigurationChanged(mapfolder)); 

                                    // Detaches the folder node from its parent, a nested folder or
                                    // the public root. The parent is recorded for reselection, and
                                    // MapFolderRemoved and CloseDocumentRequested are broadcast.
                                    // Unlike the user-initiated removal, the child layers are not
                                    // announced one by one.
                                    dispatcher.SafeAccessAsync(() =>
                                    {
                                        var parent = mapfolderVm.Parent;
                                        var potentialMapFolderItem = parent as MapFolderTreeViewItemViewModel;

                                        if (potentialMapFolderItem is MapFolderTreeViewItemViewModel)
                                        {
                                            var parentFolderVM = potentialMapFolderItem as MapFolderTreeViewItemViewModel;
                                            var parentFolder = parentFolderVM.MapFolder;
                                            hierarchicalItemdToSelectOnInitialize = parentFolderVM.EntityUid;

                                            broker.Broadcast(this, new MapFolderRemoved(mapfolder));
                                            broker.Broadcast(this, new CloseDocumentRequested(mapfolder.Uid));

                                            parent.Children.Remove(mapfolderVm);
                                        }
                                        else if (parent == PublicGhostMapFolder)
                                        {
                                            var publicGhostFolderVm = parent as GhostMapFolderTreeViewItemViewModel;
                                            if (publicGhostFolderVm != null)
                                            {
                                                hierarchicalItemdToSelectOnInitialize = publicGhostFolderVm.EntityUid;
                                            }
                                            broker.Broadcast(this, new MapFolderRemoved(mapfolder));
                                            broker.Broadcast(this, new CloseDocumentRequested(mapfolder.Uid));

                                            parent.Children.Remove(mapfolderVm);
                                        }
                                    }, () => !disposed && !clientSdk.IsDisconnecting && !clientSdk.IsDisconnected);
                                }
                            }
                            catch (Exception ex)
                            {
                                broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(Strings.FailedToRemoveMapLayerFromConfiguration, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error));
                                log.Error(Strings.FailedToRemoveMapLayerFromConfiguration, ex);
                            }
                        }
                    }
                }
            }, () => !disposed);
        }

        /// <summary>
        /// Disposes each root node before the collection is emptied. Initialize and Dispose both
        /// depend on this.
        /// </summary>
        private void ClearGhostMapFolders()
        {
            GhostMapFolders.ForEach(gmf => gmf.Dispose());
            GhostMapFolders.Clear();
        }

        /// <summary>
        /// Runs once. It removes the SDK and directory service handlers attached in the constructor
        /// and disposes the tree roots. It then sets disposed, which makes the guards of queued
        /// dispatcher callbacks false. base.Dispose is called on every call, including repeated
        /// ones.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    if (clientSdk != null)
                    {
                        clientSdk.OnResourceExpire -= MapListViewModel_OnResourceExpire;
                        clientSdk.OnResourceAppear -= MapListViewModel_OnResourceAppear;

                        if (directoryServiceModule != null)
                        {
                            directoryServiceModule.OnMapsClientAccessPrivilegeChanged -= DirectoryServiceModuleOnMapsClientAccessPrivilegeChanged;
                            directoryServiceModule.OnIsConnectedChanged -= DirectoryServiceModuleOnIsConnectedChanged;
                        }
                    }

                    ClearGhostMapFolders();
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
