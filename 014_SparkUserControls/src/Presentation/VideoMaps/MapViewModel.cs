namespace Spark.UserControls.Presentation.VideoMaps
{
    #region references
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using Topics.Radical.Linq;
    using Topics.Radical.Messaging;
    using Topics.Radical.Windows.Input;
    using Topics.Radical.Model;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Windows.Presentation.ComponentModel;

    using Spark.DAL;
    using Spark.Media;
    using Spark.Interop.MediaData;
    using Spark.Client.Sdk;
    using Spark.Localization;
    using Spark.UserControls.Behaviour;
    using Spark.UserControls.Messaging;
    using Spark.UserControls.Presentation.ComponentModel;
    using Spark.UserControls.Presentation.VideoMaps.Models;
    using Spark.Utils;
    using Spark.Utils.MVVM;
    using Spark.Utils.Services;
    #endregion

    /// <summary>
    /// The map view model.
    /// </summary>
    public class MapViewModel: AbstractTileBaseViewModel
    {
        #region variables
        /// <summary>
        /// The client sdk.
        /// </summary>
        private readonly IClientSdk clientSdk;

        /// <summary>
        /// The view resolver.
        /// </summary>
        private readonly IViewResolver viewResolver;
        /// <summary>
        /// The model of the views
        /// </summary>
        private readonly IViewModelResolver viewModelResolver;
        /// <summary>
        /// The user controls resolver.
        /// </summary>
        private readonly IUserControlResolver userControlResolver;

        /// <summary>
        /// The directory service module.
        /// </summary>
        private readonly IDirectoryServiceModule directoryServiceModule;

        /// <summary>
        /// The Conventions handler(Attach and detach views).
        /// </summary>
        private readonly IConventionsHandler conventionsHandler;
        /// <summary>
        /// Bool to check if the viewModel is disposed.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// The list of View-Models for the layers.
        /// </summary>
        private ObservableCollection<MapLayerViewModel> mapLayerListViewModels;
        /// <summary>
        /// The list of View-Models for the history to navigate through maps to maps.
        /// </summary>
        private Stack<MapLayerViewModel> mapHistoryNavigationViewModels;
        /// <summary>
        /// The Alarms manger model.
        /// </summary>
        private MapsAlarmsManagerViewModel mapsAlarmsManager;
        /// <summary>
        /// The view-model Guid, used for the responsability of the items(they are in edition 
        /// mode or not).
        /// </summary>
        private Guid MapViewModelGuid = Guid.Empty;
        /// <summary>
        /// The list of id to get the active alarms.
        /// </summary>
        private IEnumerable<IAlarmResource> SourceIDListToMonitorAlarms;
        /// <summary>
        /// The map layer edting item manager. Note: In the application,only exists one.
        /// </summary>
        private static MapLayerEditingItemManager mapLayerEditingItemManager;
        #endregion

        #region constructor
      
        /// <summary>
        ///   Initializes a new instance of the <see cref="MapViewModel" /> class.
        /// </summary>
        public MapViewModel(IMessageBroker broker,IViewResolver viewResolver,IViewModelResolver viewModelResolver, IUserControlResolver userControlResolver,ISmartDispatcher dispatcher, IClientSdkFactory clientSdkFactory, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory,IConventionsHandler conventionsHandler) : base(broker, dispatcher,systemTouchSupported, commonSettingsFactory)
        {
            this.conventionsHandler = conventionsHandler;
            this.clientSdk = clientSdkFactory.Create();
            this.directoryServiceModule = this.clientSdk.GetActiveDirectoryServiceModule();                     
            this.mapHistoryNavigationViewModels = new Stack<MapLayerViewModel>();

            if (this.clientSdk != null && this.directoryServiceModule != null)
            {
                this.directoryServiceModule.OnMapsClientAccessPrivilegeChanged += this.DirectServiceModule_OnMapsClientAccessPrivilegeChanged;
                this.directoryServiceModule.OnIsConnectedChanged += this.DirectServiceModule_OnIsConnectedChanged;                
                if (this.directoryServiceModule.IsConnected)
                {
                    SetInitialPropertyValue(() => this.IsInCriticalError, false);
                    SetInitialPropertyValue(() => this.CriticalErrorMessage, string.Empty);
                }
                else
                {
                    SetInitialPropertyValue(() => this.IsInCriticalError, true);
                    SetInitialPropertyValue(() => this.CriticalErrorMessage, string.Format(Strings.ModuleNotConnected, this.directoryServiceModule?.Name, this.directoryServiceModule?.Node.Name));
                }
            }
            else
            {
                SetInitialPropertyValue(() => this.IsInCriticalError, true);
                SetInitialPropertyValue(() => this.CriticalErrorMessage, string.Format(Strings.CriticalSystemError, this.clientSdk.Name));
            }

            this.viewResolver = viewResolver;          
            this.userControlResolver = userControlResolver;
            this.disposed = false;
            this.viewModelResolver=viewModelResolver;
            SetInitialPropertyValue(() => this.IsEnabledSetupMode, true);
            SetInitialPropertyValue(() => this.PanningMode, this.IsTouchControlEnable ? System.Windows.Controls.PanningMode.Both : System.Windows.Controls.PanningMode.None);
            SetInitialPropertyValue(() => this.MapLayerName, string.Empty);
            SetInitialPropertyValue(() => this.NavigationMapLayers, new ObservableCollection<MapNavigateLayerTreeViewItemViewModel>());
            SetInitialPropertyValue(() => this.TileContent, () => null);            
            this.GetPropertyMetadata(() => this.IsFullScreen).OnChanged(pcv => this.CurrentMapLayerVM.IsFullScreen=pcv.NewValue);
            this.GetPropertyMetadata(() => this.IsInCriticalError).OnChanged(pcv =>
                {
                    if (!pcv.NewValue)
                    {
                        this.CriticalErrorMessage = string.Empty;
                        this.Initialize(this.MapLayerGuid, this.TilePositionInQuadContainer, this.SourceIDListToMonitorAlarms);
                    }
                    else
                    {
                        this.CriticalErrorMessage=string.Format(Strings.ModuleNotConnected, this.directoryServiceModule?.Name, this.directoryServiceModule?.Node.Name);
                    }                      
                }
            );
            this.GetPropertyMetadata(() => this.IsEnabledSetupMode).OnChanged(pcv =>
            {
                if (this.SetupMode&&pcv != null &&! pcv.OldValue && pcv.NewValue) 
                    this.CurrentMapLayerVM.Initialize(this.CurrentMapLayerVM.ResourceMapLayer, this.ContentId, this.CurrentMapLayerVM.TilePositionInQuadContainer, this.SourceIDListToMonitorAlarms, this.CurrentMapLayerVM.IsHomeMap);
            });

            this.GetPropertyMetadata(() => this.IsFullScreen).OnChanged(pcv =>
                 {
                    this.CurrentMapLayerVM.IsFullScreen = pcv.NewValue;
                    if(pcv.NewValue)
                    {
                        this.CurrentMapLayerVM.ParentMapViewModel = this;
                        this.IsActive = false;
                    }                 
                 }

            );
            this.GetPropertyMetadata(() => this.IsActive).OnChanged(pcv =>
               {
                   if (this.IsFullScreen)
                   {
                       this.IsActive = false;
                       return;
                   }
                   mapLayerEditingItemManager.SetActive(this.CurrentMapLayerVM.ResourceMapLayer.Uid, this.MapViewModelGuid, pcv.NewValue);
                   if (this.SetupMode)
                   {
                       this.IsEnabledSetupMode = mapLayerEditingItemManager.IsEnabledSetupMode(this.CurrentMapLayerVM.ResourceMapLayer.Uid, this.MapViewModelGuid, this.QuadContainerId);
                   }
                   else
                   {
                       this.IsEnabledSetupMode = true;
                   }
                   this.OnPropertyChanged(() => this.IsEnabledSetupMode);
               }
            );

            this.GetPropertyMetadata(() => this.CurrentMapLayerVM).OnChanged(pcv =>
            {
                //remove old layer from the switcher
                if(pcv.OldValue != null && mapLayerEditingItemManager!=null)
                {
                    mapLayerEditingItemManager.Remove(pcv.OldValue);
                }

                if (mapLayerEditingItemManager != null)
                {
                    //add new layer to the switcher (newest item is at the the end)
                    mapLayerEditingItemManager.Add(pcv.NewValue);
                    mapLayerEditingItemManager.SetActive(this.CurrentMapLayerVM.ResourceMapLayer.Uid, this.MapViewModelGuid, this.IsActive);
                }                   
            });
            this.GetPropertyMetadata(() => this.IsQuadInPlaybackMode).OnChanged(pcv =>
                {
                    this.broker.Broadcast(this, new ResetEditingStatusLayer());
                }
            );

            this.broker.Subscribe<ResetEditingStatusLayer>(this, InvocationModel.Default, (s, m) =>
            {
                this.dispatcher.SafeAccessAsync(() =>
                {
                    if (this.SetupMode)
                    {
                        this.IsEnabledSetupMode = mapLayerEditingItemManager.IsEnabledSetupMode(this.CurrentMapLayerVM.ResourceMapLayer.Uid, this.MapViewModelGuid, this.QuadContainerId);
                    }
                    else
                    {
                        this.IsEnabledSetupMode = true;
                    }
                    this.OnPropertyChanged(() => this.IsEnabledSetupMode);
                }, () => !this.disposed);
            });

            //-1Subscribe at the publishing
            this.broker.Subscribe<MapLayerLink>(this, InvocationModel.Safe, (s, m) =>
            {
                //its necessary because the subscription is called from the gate in the EN and not in this VM 
                if (m.MapViewGuid != this.MapViewModelGuid)
                    return;
                //-2avoid the History Back map of the same page
                if (!this.mapHistoryNavigationViewModels.Contains(this.CurrentMapLayerVM))
                {
                    this.mapHistoryNavigationViewModels.Push(this.CurrentMapLayerVM);
                    this.OnPropertyChanged(() => this.CanGoBackMap);
                }
                //this/view to modify the VM
                this.dispatcher.SafeAccessAsync(() =>
                {
                    GoToMap(m.MapLayerGuid);
                }, () => !disposed);
            });

            //-1Subscribe at the publishing
            this.broker.Subscribe<MapLayerReferenceChanged>(this, InvocationModel.Default, (s, m) =>
            {
                //this/view to modify the VM
                this.dispatcher.SafeAccessAsync(() =>
                {
                    IMapLayer maplayer = this.mapLayerListViewModels.FirstOrDefault()?.MapLayer;

                    if (maplayer != null)
                    {
                        this.InitNavigationViewModel(maplayer);
                    }
                }, () => !this.disposed);
            });

            //-1Subscribe at the publishing
            this.broker.Subscribe<MapLayerModified>(this, InvocationModel.Default, (s, m) =>
            {
                //this/view to modify the VM
                this.dispatcher.SafeAccessAsync(() =>
                {
                    //if the map has been modified so the tree has to be updated(the name in the 
                    //tree and if is a secondary map or not)
                    if (this.CurrentMapLayerVM.MapLayer.Uid == m.MapLayer.Uid || this.CurrentMapLayerVM.MapLayer.MapLayerReferences.Any(x => x.MapLayerRefID == m.MapLayer.Uid))
                    {
                        IMapLayer maplayer = this.mapLayerListViewModels.FirstOrDefault()?.MapLayer;

                        if (maplayer != null)
                        {
                            this.InitNavigationViewModel(maplayer);
                        }
                    }
                    if (this.CurrentMapLayerVM != null)
                    {
                        this.MapLayerName = this.CurrentMapLayerVM.MapLayerName;
                    }
                }, () => !this.disposed);
            });

            //-1Subscribe at the publishing
            this.broker.Subscribe<MapLayerRemoved>(this, InvocationModel.Default, (s, m) =>
            {
                //this/view to modify the VM
                this.dispatcher.SafeAccessAsync(() =>
                {
                    MapLayerViewModel mapLayerVM;
                    if (this.CurrentMapLayerVM.MapLayer.Uid == m.MapLayer.Uid&&!this.CurrentMapLayerVM.IsHomeMap)
                    {
                        mapLayerVM = this.CurrentMapLayerVM;
                        this.mapLayerListViewModels.Remove(mapLayerVM);
                        this.GoHomeMap();
                        IMapLayer maplayer = this.mapLayerListViewModels.FirstOrDefault()?.MapLayer;

                        if (maplayer != null)
                        {
                            this.InitNavigationViewModel(maplayer);
                        }

                        mapLayerVM.Dispose();
                        return;
                    }
                    else
                    {
                        mapLayerVM = this.mapLayerListViewModels.FirstOrDefault(item => item.MapLayer.Uid == m.MapLayer.Uid);
                        if (mapLayerVM != null)
                        {
                            this.mapLayerListViewModels.Remove(mapLayerVM);
                            this.mapHistoryNavigationViewModels = new Stack<MapLayerViewModel>(this.mapHistoryNavigationViewModels.Where(x => x != mapLayerVM).Reverse());
                            this.OnPropertyChanged(() => this.CanGoBackMap);
                            mapLayerVM.Dispose();
                        }
                    }
                }, () => !this.disposed);
            });

            //Selection changed in the navigation tree
            this.SelectedTreeViewItemChanged = DelegateCommand.Create().OnExecute(o =>
            {
                if (this.SetupMode)
                    return;

                var eventArgs = o as RoutedPropertyChangedEventArgs<object>;
                if (eventArgs == null 
                    || eventArgs.NewValue == null 
                    || eventArgs.OldValue == null
                    || eventArgs.NewValue == eventArgs.OldValue
                    || (eventArgs.NewValue as MapNavigateLayerTreeViewItemViewModel)?.MapLayer == null)
                    return;

                IMapLayer mapLayer = (eventArgs.NewValue as MapNavigateLayerTreeViewItemViewModel)?.MapLayer;
                if (this.CurrentMapLayerVM.MapLayer != null && this.CurrentMapLayerVM.MapLayer.Uid != mapLayer.Uid && mapLayer.Uid != Guid.Empty) 
                {
                    this.IsOpenedNavigationTreeView = false;
                    this.OnPropertyChanged(() => this.IsOpenedNavigationTreeView);
                    this.broker.Broadcast(this,new MapLayerLink(this.CurrentMapLayerVM.MapViewModelGuid, mapLayer.Uid));
                }
              
            }).OnCanExecute(o => !this.disposed);

            //Click once in the tree of the view(navigation)
            this.HierarchicalTreeViewMapItemMouseUpCommand = DelegateCommand.Create().OnExecute(o =>
            {
                this.IsOpenedNavigationTreeView = false;
            }).OnCanExecute(o => !this.disposed);

        }
        #endregion

        #region properties
        /// <summary>
        /// The PanningMode when is touch or not touch
        /// </summary>
        public PanningMode PanningMode
        {
            get { return this.GetPropertyValue(() => this.PanningMode); }
            set { this.SetPropertyValue(() => this.PanningMode, value); }
        }

        public bool ParentSetupMode { get; set; }

        /// <summary>
        /// Gets or sets the current map layer view model.
        /// </summary>
        /// <value>The current map layer view model.</value>
        public MapLayerViewModel CurrentMapLayerVM
        {
            get { return this.GetPropertyValue(() => this.CurrentMapLayerVM); }
            set { this.SetPropertyValue(() => this.CurrentMapLayerVM, value); }
        }

        /// <summary>
        /// Gets the selected TreeView item changed.
        /// </summary>
        /// <value>The selected TreeView item changed.</value>
        public ICommand SelectedTreeViewItemChanged
        {
            get { return this.GetPropertyValue(() => this.SelectedTreeViewItemChanged); }
            protected set { this.SetPropertyValue(() => this.SelectedTreeViewItemChanged, value); }
        }

        /// <summary>
        /// Gets the Hierarchical TreeView Map Command Mouse Up command, to set visible false the hierarchical
        /// tree view when click once and after make double click (to solve the problem with the open tree view)
        /// </summary>
        /// <value>The Hierarchical TreeView Map Item MouseUp Command.</value>
        public ICommand HierarchicalTreeViewMapItemMouseUpCommand
        {
            get { return this.GetPropertyValue(() => this.HierarchicalTreeViewMapItemMouseUpCommand); }
            protected set { this.SetPropertyValue(() => this.HierarchicalTreeViewMapItemMouseUpCommand, value); }
        }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is enabled setup mode.
        /// </summary>
        /// <value><c>true</c> if this instance is enabled setup mode; otherwise, <c>false</c>.</value>
        public virtual bool IsEnabledSetupMode
        {
            get { return this.GetPropertyValue(() => this.IsEnabledSetupMode); }
            set { this.SetPropertyValue(() => this.IsEnabledSetupMode, value); }
        }

        /// <summary>
        /// Gets or sets the name of the map layer.
        /// </summary>
        /// <value>The name of the map layer.</value>
        public string MapLayerName
        {
            get { return this.GetPropertyValue(() => this.MapLayerName); }
            set { this.SetPropertyValue(() => this.MapLayerName, value); }
        }

        /// <summary>
        /// Gets or sets the user control.
        /// </summary>
        /// <value>The tile content.</value>
        public UserControl TileContent
        {
            get { return this.GetPropertyValue(() => this.TileContent); }
            protected set { this.SetPropertyValue(() => this.TileContent, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Map is loaded.
        /// </summary>
        /// <value><c>true</c> if this instance is map layer loaded; otherwise, <c>false</c>.</value>
        public virtual bool IsMapLayerLoaded
        {
            get { return this.GetPropertyValue(() => this.IsMapLayerLoaded); }
            set { this.SetPropertyValue(() => this.IsMapLayerLoaded, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is in critical error due to the network connection error.
        /// </summary>
        /// <value><c>true</c> if this instance is in critical error; otherwise, <c>false</c>.</value>
        public virtual bool IsInCriticalError
        {
            get { return this.GetPropertyValue(() => this.IsInCriticalError); }
            set { this.SetPropertyValue(() => this.IsInCriticalError, value); }
        }

        /// <summary>
        /// Gets or sets the critical error message.
        /// </summary>
        /// <value>The critical error message.</value>
        public virtual string CriticalErrorMessage
        {
            get { return this.GetPropertyValue(() => this.CriticalErrorMessage); }
            set { this.SetPropertyValue(() => this.CriticalErrorMessage, value); }
        }

     
        /// <summary>
        ///   Gets a value indicating whether this instance can go to the home map.
        /// </summary>
        /// <remarks>
        ///   Will become true if the current map is not the home map and the quad is not in playback mode.
        /// </remarks>
        public bool CanGoHomeMap
        {
            get { return !this.IsQuadInPlaybackMode && !this.CurrentMapLayerVM.IsHomeMap; }
        }

        /// <summary>
        /// Sets to the main map and clear the of the History to go back to the firststate .
        /// </summary>
        public void GoHomeMap()
        {
            //-1Reset and clear the history
            var homeLayer = this.mapLayerListViewModels.First();
            this.SetLayerViewModel(homeLayer);
            this.mapHistoryNavigationViewModels.Clear();
            this.OnPropertyChanged(() => this.CanGoBackMap);
        }

        /// <summary>
        ///   Gets a value indicating whether this instance can go back to a sub-map.
        /// </summary>
        /// <remarks>
        ///   Will become true if the current map is not the main map.
        /// </remarks>
        public bool CanGoBackMap
        {
            get { return this.CanGoHomeMap; }
        }

        /// <summary>
        /// Goes to the last map link.
        /// </summary>
        public void GoBackMap()
        {
            if (this.mapHistoryNavigationViewModels.Any())
            {
                var mapLayerVm = this.mapHistoryNavigationViewModels.Count == 1 ? this.mapHistoryNavigationViewModels.Peek() : this.mapHistoryNavigationViewModels.Pop();
                this.OnPropertyChanged(() => this.CanGoBackMap);
                this.SetLayerViewModel(mapLayerVm);
            }
        }

        /// <summary>
        /// Gets or sets the MapLayerGuid used to know the map layer resource id.
        /// </summary>
        /// <value>The name of the map layer.</value>
        public Guid MapLayerGuid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is toolbar visible.
        /// </summary>
        /// <value><c>true</c> if this instance is toolbar visible; otherwise, <c>false</c>.</value>
        public override bool IsToolbarVisible
        {
            get
            {
                return this.SetupMode && !this.IsQuadInPlaybackMode ?
                       false :
                       base.IsToolbarVisible;
            }
            set
            {
                base.IsToolbarVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is toolbar visible.
        /// </summary>
        /// <value><c>true</c> if this instance is toolbar visible; otherwise, <c>false</c>.</value>
        public override bool IsToolbarTouchVisible
        {
            get
            {
                return this.SetupMode && !this.IsQuadInPlaybackMode ?
                       false :
                       base.IsToolbarTouchVisible;
            }
            set
            {
                base.IsToolbarTouchVisible = value;
            }
        }
        #endregion

        #region functions

        protected override void OnFlyChange_OnChanged(PropertyValueChangedArgs<bool> pvc)
        {
            this.CurrentMapLayerVM.OnFlyChange = this.OnFlyChange;
            base.OnFlyChange_OnChanged(pvc);
        }

        protected override void SetupMode_OnChanged(PropertyValueChangedArgs<bool> pvc)
        {
            this.IsOpenedNavigationTreeView = false;
            this.OnPropertyChanged(() => this.IsOpenedNavigationTreeView);

            this.IsToolbarVisible = false;
            this.OnPropertyChanged(() => this.IsToolbarVisible);

            this.IsToolbarTouchVisible = false;
            this.OnPropertyChanged(() => this.IsToolbarTouchVisible);
            //user has to have the privilige if the module is connected
            if (this.SetupMode && this.directoryServiceModule != null && this.directoryServiceModule.IsConnected && !this.directoryServiceModule.IsMapsClientAccessPrivilegeAcquired)
            {
                this.SetupMode = false;
                this.OnPropertyChanged(() => this.SetupMode);
                return;
            }

            if (!this.SetupMode && (!this.IsEnabledSetupMode))
            {
                //-2reload and do not show it because is some map of the esponder
                this.CurrentMapLayerVM.Initialize(this.CurrentMapLayerVM.ResourceMapLayer, this.ContentId, this.CurrentMapLayerVM.TilePositionInQuadContainer, this.SourceIDListToMonitorAlarms, this.CurrentMapLayerVM.IsHomeMap);
            }

            this.CurrentMapLayerVM.SetupMode = this.SetupMode;
            if (this.SetupMode)
            {
                this.IsEnabledSetupMode = mapLayerEditingItemManager.IsEnabledSetupMode(this.CurrentMapLayerVM.ResourceMapLayer.Uid, this.MapViewModelGuid, this.QuadContainerId);
            }
            else
                this.IsEnabledSetupMode = true;

            this.OnPropertyChanged(() => this.IsEnabledSetupMode);

            base.SetupMode_OnChanged(pvc);
        }

        /// <summary>
        /// Initializes the specified map layer guid.
        /// </summary>
        /// <param name="mapLayerGuid">The map layer guid.</param>
        /// <param name="index">The index quad of the tile.</param>
        /// <param name="sourceIDListToMonitorAlarms">The source list to Monitor The Alarms.if null, a list is used
        /// from the layers of the mapResource</param>
        public void Initialize(Guid mapLayerGuid, ushort index,IEnumerable<IAlarmResource> sourceIDListToMonitorAlarms =null)
        {
            //Alarms needed...
            if (sourceIDListToMonitorAlarms != null)
                this.SourceIDListToMonitorAlarms = sourceIDListToMonitorAlarms;

            //reset
            this.MapLayerGuid = mapLayerGuid;
            if (this.mapLayerListViewModels != null)
            {
                this.mapLayerListViewModels.ForEach(x => x.Dispose());
                this.mapLayerListViewModels.Clear();
            }
            else
            {
                this.mapLayerListViewModels = new ObservableCollection<MapLayerViewModel>();
            }

            //map layerEditing has to be one per VM(if there would be two or more will be a bad editing system, the map 
            //layers could not know if the current map is the current proprietary for the maplayer that they are using
            if (mapLayerEditingItemManager == null)
            {
                mapLayerEditingItemManager = new MapLayerEditingItemManager(this.broker);
            }

            //dispose the previous one
            if (this.mapsAlarmsManager != null)
                this.mapsAlarmsManager.Dispose();
            this.mapsAlarmsManager = this.viewModelResolver.GetViewModel<MapsAlarmsManagerViewModel>();
      

            MapViewModelGuid = Guid.NewGuid();

            if (this.TileContent != null)
            {
                this.userControlResolver.Release(this.TileContent);
                this.TileContent = null;
            }

            this.TilePositionInQuadContainer = index;
            //-1Edition support
            if(this.CurrentMapLayerVM != null)
            {
                mapLayerEditingItemManager?.Remove(this.CurrentMapLayerVM);
            }

            var elem = this.userControlResolver.GetUserControl<MapLayerView, MapLayerViewModel>(vm =>
            {
                var resourceLayer = this.clientSdk.GetResource<IMapLayer>(mapLayerGuid);

                vm.Initialize(resourceLayer, this.ContentId,  index, this.SourceIDListToMonitorAlarms,true);
                vm.MapViewModelGuid = this.MapViewModelGuid;
                vm.QuadContainerId = this.QuadContainerId;

                vm.SwitchToFullScreen+= this.SwitchToFullScreenEvent;
                vm.CancelContentEvent+= this.CancelContentEvent;
                vm.IsFullScreen = this.IsFullScreen;
                vm.SetupMode = this.SetupMode; //it was necessary to synchronize the setup state with the children 

                this.CurrentMapLayerVM = vm;
                //add the Main Home MapLayer(in vm.Initialize is determined that is home.)
                this.MapLayerName = this.CurrentMapLayerVM.MapLayerName;
                this.mapLayerListViewModels.Add(vm);
                this.InitNavigationViewModel(resourceLayer);
            });

            if (elem != null)
            {
                this.TileContent = elem;
            }
        }

        private void InitNavigationViewModel( IMapLayer mapLayerResource)
        {
            this.NavigationMapLayers.ForEach(it => it.Dispose());
            this.NavigationMapLayers.Clear();

            this.HomeMapLayerTreeViewItem = this.viewModelResolver.GetViewModel<MapNavigateLayerTreeViewItemViewModel>();
            this.HomeMapLayerTreeViewItem.Initialize(null, mapLayerResource);
            // the tree starts on the home layer, so the first layer picked in it is a move (SelectedTreeViewItemChanged skips a selection without a previous one)
            this.HomeMapLayerTreeViewItem.IsSelected = true;
            this.NavigationMapLayers.Add(this.HomeMapLayerTreeViewItem);

            this.CurrentMapLayerVM.NavigationMapLayers = this.NavigationMapLayers;
            this.mapsAlarmsManager.Initialize(this.NavigationMapLayers);
        }
        /// <summary>
        /// the function created to avoid using broker on the commands "DrillDown",like a call from 
        /// multiple Map Views, because is not managed.
        /// </summary>
        /// <param name="mapLayerGuid">The map layer unique identifier.</param>
        private void GoToMap(Guid mapLayerGuid)
        {
            var mapLayerVm = this.mapLayerListViewModels.FirstOrDefault(x => x.ResourceMapLayer.Uid == mapLayerGuid);
            if (mapLayerVm != null)
            {
                SetLayerViewModel(mapLayerVm);
                return;
            }
                        
            var mapLayerResource = this.clientSdk.GetResource<IMapLayer>(mapLayerGuid);
            var elem = this.userControlResolver.GetUserControl<MapLayerView, MapLayerViewModel>(vm =>
            {
                vm.Initialize(mapLayerResource,this.ContentId, this.TilePositionInQuadContainer, this.SourceIDListToMonitorAlarms,false);

                vm.MapViewModelGuid = this.MapViewModelGuid;
                vm.QuadContainerId = this.QuadContainerId;
                vm.IsPinToolbar = this.CurrentMapLayerVM.IsPinToolbar;
                vm.SetupMode = this.SetupMode;
                vm.IsToolbarTouchVisible = this.CurrentMapLayerVM.IsToolbarTouchVisible;

                this.CurrentMapLayerVM.SwitchToFullScreen -= this.SwitchToFullScreenEvent;
                this.CurrentMapLayerVM.CancelContentEvent -= this.CancelContentEvent;
                this.CurrentMapLayerVM.IsHotZoneChecked = false;
                this.CurrentMapLayerVM.IsInsertTextChecked = false;

                this.CurrentMapLayerVM = vm;
                this.CurrentMapLayerVM.SwitchToFullScreen += this.SwitchToFullScreenEvent;
                this.CurrentMapLayerVM.CancelContentEvent+= this.CancelContentEvent;
                this.CurrentMapLayerVM.IsFullScreen = this.IsFullScreen;
                this.CurrentMapLayerVM.NavigationMapLayers = this.NavigationMapLayers;

                this.mapLayerListViewModels.Add(vm);
            });

            if (this.TileContent != null)
                this.userControlResolver.DetachViewBehaviors(this.TileContent);

            this.TileContent = elem;
            this.MapLayerName = this.CurrentMapLayerVM.MapLayerName;
            this.OnPropertyChanged(() => this.CanGoHomeMap);
            this.OnPropertyChanged(() => this.CanGoBackMap);
        }

        private void CancelContentEvent(object sender, EventArgs e)
        {
            this.broker.Broadcast(this, new EmptyTileRequest(this.TilePositionInQuadContainer));
        }

        /// <summary>
        /// The Function Catch The Event Full Screen
        /// </summary>
        /// <param name="sender"> object catch has to be a mapLayerViewModel</param>
        /// <param name="e"></param>
        private void SwitchToFullScreenEvent(object sender, FullScreenEventArgs e)
        { 
            this.SwitchToFullScreenView(null);
            if (!this.SetupMode)
            {
                this.CurrentMapLayerVM.OpenPopupsFromAlarm();
            }
        }

        /// <summary>
        /// Gets or sets the navigation maps that can selected to navigate
        /// </summary>
        /// <value>
        /// The navigation map list
        /// </value>
        public ObservableCollection<MapNavigateLayerTreeViewItemViewModel> NavigationMapLayers
        {
            get { return this.GetPropertyValue(() => this.NavigationMapLayers); }
            private set { this.SetPropertyValue(() => this.NavigationMapLayers, value); }
        }

        /// <summary>
        /// Gets or sets the home map layer tree view item.
        /// </summary>
        /// <value>
        /// The home map layer tree view item.
        /// </value>
        public MapNavigateLayerTreeViewItemViewModel HomeMapLayerTreeViewItem
        {
            get { return this.GetPropertyValue(() => this.HomeMapLayerTreeViewItem); }
            private set { this.SetPropertyValue(() => this.HomeMapLayerTreeViewItem, value); }
        }

        /// <summary>
        /// Gets a value indicating whether it can print the snapshot.
        /// </summary>
        /// <value>
        /// <c>true</c> if it can print the snapshot; otherwise, <c>false</c>.
        /// </value>
        public override bool CanPrintSnapshot
        {
            get { return this.CurrentMapLayerVM?.FullFrame != null; }
        }

        /// <summary>
        /// Prints the current content of the view model.
        /// </summary>
        public override void PrintSnapshot()
        {
            this.CurrentMapLayerVM?.PrintSnapshot();
        }

        /// <summary>
        /// Gets a value indicating whether it can save the snapshot.
        /// </summary>
        /// <value>
        /// <c>true</c> if it can save the snapshot; otherwise, <c>false</c>.
        /// </value>
        public override bool CanSaveSnapshot
        {
            get { return this.CurrentMapLayerVM?.FullFrame != null; }
        }

        /// <summary>
        /// Saves the snapshot.
        /// </summary>
        public override void SaveSnapshot()
        {
            this.CurrentMapLayerVM?.SaveSnapshot();
        }

        /// <summary>
        /// Determines whether this instance can switch to full screen view.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can switch to full screen view; otherwise, <c>false</c>.
        /// </value>
        public override bool CanSwitchToFullScreenView
        {
            get
            {
                return !this.disposed &&
                    this.CurrentMapLayerVM != null &&
                    !this.IsQuadInPlaybackMode; // In PB mode, only buttons to switch to FS/Exit FS is displayed
            }
        }

        /// <summary>
        /// Switches to full screen view.
        /// </summary>
        public override void SwitchToFullScreenView(FullScreenBehaviorArgs args)
        {
            if (args != null)
            {
                args.SenderElement = this.userControlResolver.GetUserControl<MapLayerView, MapLayerViewModel>(vm =>
                {
                });
            }
            base.SwitchToFullScreenView(args);
        }
        private void SetLayerViewModel(MapLayerViewModel viewModel)
        {
            if (viewModel != null)
            {
                var view=this.conventionsHandler.GetViewOfViewModel(viewModel) as MapLayerView;
                //create the map
                if (view!= null)
                {
                    //-4reset position of the mapLayerrefences and the zoom
                    viewModel.ResetMapLayerReferencesPositions();
                    viewModel.ZoomLevel = 1;
                    viewModel.SetupMode = this.CurrentMapLayerVM.SetupMode;
                    viewModel.IsPinToolbar = this.CurrentMapLayerVM.IsPinToolbar;
                    viewModel.IsToolbarTouchVisible = this.CurrentMapLayerVM.IsToolbarTouchVisible;

                    this.CurrentMapLayerVM.SwitchToFullScreen -= this.SwitchToFullScreenEvent;
                    this.CurrentMapLayerVM.CancelContentEvent -= this.CancelContentEvent;
                    this.CurrentMapLayerVM.IsHotZoneChecked = false;
                    this.CurrentMapLayerVM.IsInsertTextChecked = false;
                
                    this.CurrentMapLayerVM = viewModel;
                    //-5full screen must be initialized, because when you hit on the full screen 
                    //button, when you go back, the value may be lost since you have not assigned to the
                    //current layer
                    this.CurrentMapLayerVM.SwitchToFullScreen += this.SwitchToFullScreenEvent;
                    this.CurrentMapLayerVM.CancelContentEvent+=this.CancelContentEvent;
                    this.CurrentMapLayerVM.IsFullScreen= this.IsFullScreen;
                    this.CurrentMapLayerVM.NavigationMapLayers = this.NavigationMapLayers;
                    this.MapLayerName = this.CurrentMapLayerVM.MapLayerName;
              
                    if (this.TileContent != null)
                        this.userControlResolver.DetachViewBehaviors(this.TileContent);

                    this.TileContent = view;

                    //create the Attach and detch view behaviors
                    this.conventionsHandler.AttachViewBehaviors(this.TileContent as DependencyObject);

                    //invocate the propertyChanged for the backWays and homeWays
                    this.OnPropertyChanged(() => this.CanGoHomeMap);
                    this.OnPropertyChanged(() => this.CanGoBackMap);
                }
            }
        }

        /// <inheritdoc />
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
        /// </param>
        /// <filterpriority>2</filterpriority>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    if (this.directoryServiceModule != null)
                    {
                        this.directoryServiceModule.OnMapsClientAccessPrivilegeChanged -= this.DirectServiceModule_OnMapsClientAccessPrivilegeChanged;
                        this.directoryServiceModule.OnIsConnectedChanged -= this.DirectServiceModule_OnIsConnectedChanged;
                    }
                    if (this.mapLayerListViewModels != null)
                    {
                        this.mapLayerListViewModels.ForEach(x => x.Dispose());
                        this.mapLayerListViewModels.Clear();
                    }
                    if (this.mapHistoryNavigationViewModels != null)
                    {
                        this.mapHistoryNavigationViewModels.ForEach(x => x.Dispose());
                        this.mapHistoryNavigationViewModels.Clear();
                    }

                    this.HomeMapLayerTreeViewItem = null;
                    if (this.NavigationMapLayers != null)
                    {
                        this.NavigationMapLayers.ForEach(x => x.Dispose());
                        this.NavigationMapLayers.Clear();
                    }

                    if (mapLayerEditingItemManager != null)
                    {
                        mapLayerEditingItemManager.Remove(this.CurrentMapLayerVM);
                        this.broker.Broadcast(this, new ResetEditingStatusLayer());
                    }

                    if (this.CurrentMapLayerVM != null)
                    {
                        this.CurrentMapLayerVM.CancelContentEvent -= this.CancelContentEvent;
                        this.CurrentMapLayerVM.SwitchToFullScreen -= this.SwitchToFullScreenEvent;
                        this.CurrentMapLayerVM.Dispose();
                    }

                    this.mapsAlarmsManager?.Dispose();
                    //is important to release, because it was releases previously instantiated without dispose
                    if (this.TileContent != null)
                        this.userControlResolver.Release(this.TileContent);
                    //dispose VM
                    if (this.mapLayerListViewModels != null)
                    {
                        this.mapLayerListViewModels.ForEach(x => x.Dispose());
                        this.mapLayerListViewModels.Clear();
                    }
                }
                this.disposed = true;
            }

            base.Dispose(disposing);
        }

        private void DirectServiceModule_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() =>
            {
                this.IsInCriticalError = !e.Entity.IsConnected;
                this.OnPropertyChanged(() => this.IsInCriticalError);
            }, () => !this.disposed);
        }

        private void DirectServiceModule_OnMapsClientAccessPrivilegeChanged(object sender, PrivilegeChangedEventArgs e)
        {
            this.dispatcher.SafeAccessAsync(() =>
            {
                if (this.directoryServiceModule.IsConnected)
                {
                    //the privilege has to be removed to the setup user(administrator uses the click.Thinking of the profesional competences)
                    if (!this.directoryServiceModule.IsMapsClientAccessPrivilegeAcquired)
                    {
                        this.SetupMode = false;
                    }
                        //in search mode never has to be a setup view, to save the possibility to do a
                        //command publish, otherwise, it could be lost.
                        else if (this.ParentSetupMode)
                    {
                        this.SetupMode = true;
                    }
                    this.OnPropertyChanged(() => this.SetupMode);
                }
            }, () => !this.disposed);
        }
        #endregion
    }
}
