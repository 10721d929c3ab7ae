/*
 * Represents a CIAS IB system as a tree node whose children are CIAS group nodes. Initialize binds
 * it to an ICIASIBSystem and subscribes to its resource and IB-connection events and to the
 * availability event of its Module. It then copies the system's properties and builds one
 * CIASGroupViewModel per group, and each group node in turn builds its sensor children. The node
 * counts as connected only when the IB link, the system connection and the module availability are
 * all true. Event work is queued on the dispatcher with a guard on the disposed flag, and Dispose
 * detaches every handler.
 */
namespace Spark.Client.Presentation.ComponentModel
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Linq;
    using Topics.Radical.Observers;
    using Spark.Client.Sdk;
    using Spark.Utils;
    using Spark.Utils.MVVM;
    using Spark.Utils.Services;
    using Spark.DAL;

    #endregion

    #region CIAS

    /// <summary>
    /// Class which represents a cias device.
    /// </summary>
    public class CIASIBSystemViewModel : HierarchicalDeviceTreeViewItemViewModel
    {
        /// <summary>
        /// Resolves the CIASGroupViewModel children, both at build time and when a group appears.
        /// </summary>
        private readonly IViewModelResolver viewModelResolver;
        private readonly IClientSdk clientSdk;

        /// <summary>
        /// Set by Dispose; all queued event work here is guarded by !disposed.
        /// </summary>
        private Boolean disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="CIASIBSystemViewModel"/> class.
        /// </summary>
        /// <param name="broker">The broker.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="systemTouchSupported"></param>
        /// <param name="clientSdkFactory"></param>
        /// <param name="commonSettingsFactory"></param>
        public CIASIBSystemViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IClientSdkFactory clientSdkFactory,
            IViewModelResolver viewModelResolver,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;
            this.viewModelResolver = viewModelResolver;
            clientSdk = clientSdkFactory.Create();
            SetInitialPropertyValue(() => IpAddress, string.Empty);
            SetInitialPropertyValue(() => Port, string.Empty);
            // ConnectionType holds the enum name as text. Before binding it shows the name of
            // CIASConnectionType.None, and BackupMode starts false.
            SetInitialPropertyValue(() => ConnectionType, CIASConnectionType.None.ToString());
            SetInitialPropertyValue(() => BackupMode, false);

            // Every change of IsConnected is copied to all current group children, which pass it
            // on to their sensors through their own observer.
            PropertyObserver.For(this).Observe(vm => vm.IsConnected).PropertyChanged += delegate
                                                                               {
                                                                                   Children.ForEach(x => x.IsConnected = IsConnected);
                                                                               };
        }


        /// <summary>
        /// Text form of the bound system's connection type, set in
        /// InitializeCIASIBSystemProperties.
        /// </summary>
        public String ConnectionType
        {
            get { return GetPropertyValue(() => ConnectionType); }
            set { SetPropertyValue(() => ConnectionType, value); }
        }

        /// <summary>
        /// Starts false and is reset to false when InitializeCIASIBSystemProperties gets no system.
        /// </summary>
        public Boolean BackupMode
        {
            get { return GetPropertyValue(() => BackupMode); }
            set { SetPropertyValue(() => BackupMode, value); }
        }

        public ICIASIBSystem CIASIBSystem
        {
            get { return GetPropertyValue(() => CIASIBSystem); }
            set { SetPropertyValue(() => CIASIBSystem, value); }
        }

        public String IpAddress
        {
            get { return GetPropertyValue(() => IpAddress); }
            set { SetPropertyValue(() => IpAddress, value); }
        }

        public String Port
        {
            get { return GetPropertyValue(() => Port); }
            set { SetPropertyValue(() => Port, value); }
        }

        public override void Initialize(HierarchicalDeviceTreeViewItemViewModel parent, IEntity entity)
        {
            base.Initialize(parent, entity);
            // The icon is a single fixed geometry, unlike group nodes, which switch their icon
            // with the expanded state.
            Icon = (StreamGeometry)Application.Current.Resources["SrkGeometrySparkCIASIBSystem"];

            // Handlers on the previous system and on its Module are removed before the property is
            // replaced. This keeps re-initialization from duplicating subscriptions or leaving the
            // old system's events wired to this node.
            if (CIASIBSystem != null)
            {
                CIASIBSystem.OnResourceAppear -= CIASIBSystem_OnResourceAppear;
                CIASIBSystem.OnResourceExpire -= CIASIBSystem_OnResourceExpire;
                CIASIBSystem.OnResourceChanged -= CIASIBSystem_OnResourceChanged;
                CIASIBSystem.OnIsIBSystemConnectedChanged -= CIASIBSystem_OnIsIBSystemConnectedChanged;

                CIASIBSystem.Module.OnAvailableStatusChanged -= Module_OnAvailableStatusChanged;
            }

            // An entity that is not an ICIASIBSystem yields null, leaving the node with empty
            // properties and no children.
            CIASIBSystem = entity as ICIASIBSystem;

            if (CIASIBSystem != null)
            {
                CIASIBSystem.OnResourceAppear += CIASIBSystem_OnResourceAppear;
                CIASIBSystem.OnResourceExpire += CIASIBSystem_OnResourceExpire;
                CIASIBSystem.OnResourceChanged += CIASIBSystem_OnResourceChanged;
                CIASIBSystem.OnIsIBSystemConnectedChanged += CIASIBSystem_OnIsIBSystemConnectedChanged;

                CIASIBSystem.Module.OnAvailableStatusChanged += Module_OnAvailableStatusChanged;
            }

            InitializeCIASIBSystemProperties(CIASIBSystem);
            CreateChildrenList();
        }

        private void InitializeCIASIBSystemProperties(ICIASIBSystem ibsystem)
        {
            if (ibsystem != null)
            {
                Name = ibsystem.Name;
                // Connected requires all three flags to be true. For example, an IB link that is
                // up and a system that is connected, with the module unavailable, gives false,
                // which the observer then pushes to all children. Because the value is computed
                // here, Module_OnAvailableStatusChanged can refresh it simply by calling this
                // method.
                IsConnected = CIASIBSystem.IsIBSystemConnected && CIASIBSystem.IsConnected && CIASIBSystem.Module.IsAvailable;
                IpAddress = ibsystem.Ip.IpAddress;
                Port = ibsystem.Ip.Port.ToString();
                ConnectionType = ibsystem.ConnectionType.ToString();
            }
            else
            {
                Name = String.Empty;
                IpAddress = String.Empty;
                Port = String.Empty;
                ConnectionType = CIASConnectionType.None.ToString();
                BackupMode = false;
            }
            Icon = (StreamGeometry)Application.Current.Resources["SrkGeometrySparkCIASIBSystem"];
        }

        protected override void CreateChildrenList()
        {
            if (CIASIBSystem != null)
            {
                // One group view model is created per group, in the order the system lists them,
                // and a null from the resolver skips that group. Unlike the sensors inside a
                // group, these children are not re-sorted.
                CIASIBSystem.CIASGroups.ForEach(vi =>
                {
                    var cios = viewModelResolver.GetViewModel<CIASGroupViewModel>();
                    if (cios != null)
                    {
                        cios.Initialize(this, vi);
                        Children.Add(cios);
                    }
                });
            }
        }

        /// <summary>
        /// A module availability change recomputes all properties, including the combined
        /// IsConnected, on the dispatcher.
        /// </summary>
        private void Module_OnAvailableStatusChanged(object sender, BooleanStatusEventArgs e)
        {
            dispatcher.SafeAccessAsync(
                () =>
                    {
                        if (CIASIBSystem != null)
                        {
                            InitializeCIASIBSystemProperties(CIASIBSystem);
                        }
                    },
                () => !disposed);
        }

        /// <summary>
        /// Device resource changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Spark.Client.Sdk.ResourceEventArgs"/> instance containing the event data.</param>
        private void CIASIBSystem_OnResourceChanged(Object sender, ResourceEventArgs e)
        {
            // Locally made changes are skipped. Others re-read the properties from the event's
            // resource, and a resource that is not an ICIASIBSystem takes the empty branch.
            if (!e.Resource.IsLocallyChanged)
            {
                dispatcher.SafeAccessAsync(() => InitializeCIASIBSystemProperties(e.Resource as ICIASIBSystem), () => !disposed);
            }
        }

        /// <summary>
        /// Device resource expire.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Spark.Client.Sdk.ResourceEventArgs"/> instance containing the event data.</param>
        private void CIASIBSystem_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            // Only group resources that were not removed locally are handled; the child with the
            // same Uid is removed from Children and then disposed.
            var ciasDevice = e.Resource as ICIASGroup;
            if (ciasDevice != null && !ciasDevice.IsLocallyRemoved)
            {
                dispatcher.SafeAccessAsync(
                    () =>
                    {
                        var child =
                            Children.FirstOrDefault(c => c.Uid == ciasDevice.Uid) as CIASGroupViewModel;
                        if (child != null)
                        {
                            Children.Remove(child);
                            child.Dispose();
                        }
                    },
                    () => !disposed);
            }
        }

        /// <summary>
        /// Device resource apear.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Spark.Client.Sdk.ResourceEventArgs"/> instance containing the event data.</param>
        private void CIASIBSystem_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            // Only group resources that were not created locally get a child. The group view
            // model, along with its own sensor children, is built on the raising thread, and only
            // the insertion into Children is queued on the dispatcher.
            var ciasDevice = e.Resource as ICIASGroup;
            if (ciasDevice != null && !ciasDevice.IsLocallyCreated)
            {
                var ciasDeviceVm = viewModelResolver.GetViewModel<CIASGroupViewModel>();
                ciasDeviceVm.Initialize(this, ciasDevice);
                dispatcher.SafeAccessAsync(() => Children.Add(ciasDeviceVm), () => !disposed);
            }
        }

        private void CIASIBSystem_OnIsIBSystemConnectedChanged(object sender, BooleanStatusEventArgs e)
        {
            if (CIASIBSystem != null)
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    // The new IB-link value comes from the event arguments, while the system
                    // connection and module availability are read when the queued work runs. The
                    // combined result is then copied to every child.
                    IsConnected = e.NewValue && CIASIBSystem.IsConnected && CIASIBSystem.Module.IsAvailable;
                    Children.ForEach(vi => vi.IsConnected = IsConnected);
                }, () => !disposed);
            }
        }

        #region Dispose


        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes unsubscription from the system and its Module happen at most
            // once, while base.Dispose still runs on every call.
            if (!disposed)
            {
                if (disposing)
                {
                    if (CIASIBSystem != null)
                    {
                        CIASIBSystem.OnResourceAppear -= CIASIBSystem_OnResourceAppear;
                        CIASIBSystem.OnResourceExpire -= CIASIBSystem_OnResourceExpire;
                        CIASIBSystem.OnResourceChanged -= CIASIBSystem_OnResourceChanged;
                        CIASIBSystem.OnIsIBSystemConnectedChanged -= CIASIBSystem_OnIsIBSystemConnectedChanged;

                        CIASIBSystem.Module.OnAvailableStatusChanged -= Module_OnAvailableStatusChanged;
                    }
                }
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }

    #endregion
}
