/*
 * Keeps a device-tree node for a CIAS group in step with its SDK entity. Initialize binds the node
 * to an ICIASGroup and subscribes to four of its events. It then copies name, id, address and port
 * into bindable properties and builds one CIASSensorViewModel child per sensor, kept in Id order.
 * After that, SDK events drive the updates: property changes, sensor arrival and expiry, and
 * connection changes are queued on the dispatcher with a guard on the disposed flag. Connection
 * state flows downward, because every change of IsConnected is copied to all children, and Dispose
 * detaches the event handlers.
 */
namespace Spark.Client.Presentation.ComponentModel
{
    #region Using Directives

    using System;
    using System.Collections.Generic;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Linq;
    using Topics.Radical.Observers;
    using Spark.Client.Sdk;
    using Spark.Utils;
    using Spark.Utils.Extensions;
    using Spark.Utils.MVVM;
    using Spark.Utils.Services;
    using Spark.DAL;

    #endregion

    #region CIAS

    /// <summary>
    /// Class which represents a cias group.
    /// </summary>
    public class CIASGroupViewModel : HierarchicalDeviceTreeViewItemViewModel
    {
        /// <summary>
        /// Creates the sensor child view models, both when CreateChildrenList builds the initial
        /// list and when a sensor appears at run time.
        /// </summary>
        private readonly IViewModelResolver viewModelResolver;
        private readonly IClientSdk clientSdk;

        /// <summary>
        /// Set once by Dispose. The dispatcher calls in the event handlers are given !disposed as
        /// their guard, so queued work can see that the node has been torn down.
        /// </summary>
        private Boolean disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="CIASGroupViewModel"/> class.
        /// </summary>
        /// <param name="broker">The broker.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="systemTouchSupported"></param>
        /// <param name="clientSdkFactory"></param>
        /// <param name="commonSettingsFactory"></param>
        public CIASGroupViewModel(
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

            // Id, IpAddress and Port start as empty strings so bindings have a value before
            // Initialize supplies a group.
            SetInitialPropertyValue(() => Id, string.Empty);
            SetInitialPropertyValue(() => IpAddress, string.Empty);
            SetInitialPropertyValue(() => Port, string.Empty);

            // Any change of IsConnected, whether it comes from the parent in Initialize or from
            // the device event, is pushed to every current child, so the whole subtree shares one
            // connection state.
            PropertyObserver.For(this).Observe(vm => vm.IsConnected).PropertyChanged += delegate
                                                                               {
                                                                                   Children.ForEach(x => x.IsConnected = IsConnected);
                                                                               };

            // The icon follows the expanded state: the opened-group geometry while expanded, the
            // closed-group geometry otherwise. InitializeDeviceProperties applies the same choice
            // once, so the icon is right before any toggle.
            PropertyObserver.For(this).Observe(vm => vm.IsExpanded).PropertyChanged += delegate
                                                                             {
                                                                                 if (IsExpanded)
                                                                                 {
                                                                                     Icon =
                                                                                         (StreamGeometry)
                                                                                         Application.Current.Resources[
                                                                                             "SrkMapCIASOpenedGroup"];
                                                                                 }
                                                                                 else
                                                                                 {
                                                                                     Icon =
                                                                                         (StreamGeometry)
                                                                                         Application.Current.Resources[
                                                                                             "SrkMapCIASClosedGroup"];
                                                                                 }
                                                                             };
        }

        /// <summary>
        /// Gets or sets the device.
        /// </summary>
        /// <value>The device.</value>
        public ICIASGroup Device
        {
            get { return GetPropertyValue(() => Device); }
            set { SetPropertyValue(() => Device, value); }
        }

        /// <summary>
        /// Gets or sets the id.
        /// </summary>
        /// <value>The id.</value>
        public String Id
        {
            get { return GetPropertyValue(() => Id); }
            set { SetPropertyValue(() => Id, value); }
        }

        /// <summary>
        /// Gets or sets the IP.
        /// </summary>
        /// <value>The IP.</value>
        public String IpAddress
        {
            get { return GetPropertyValue(() => IpAddress); }
            set { SetPropertyValue(() => IpAddress, value); }
        }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        /// <value>The port.</value>
        public String Port
        {
            get { return GetPropertyValue(() => Port); }
            set { SetPropertyValue(() => Port, value); }
        }

        /// <summary>
        /// Initializes the specified parent.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entity">The entity.</param>
        public override void Initialize(HierarchicalDeviceTreeViewItemViewModel parent, IEntity entity)
        {
            base.Initialize(parent, entity);
            // Handlers are removed from the previously bound group before Device is replaced.
            // Without this, calling Initialize again would subscribe twice to the same group or
            // leave the old group raising events into this node.
            if (Device != null)
            {
                Device.OnResourceAppear -= Device_OnResourceAppear;
                Device.OnResourceExpire -= Device_OnResourceExpire;
                Device.OnResourceChanged -= Device_OnResourceChanged;
                Device.OnIsConnectedChanged -= Device_OnIsConnectedChanged;
            }

            // Any entity that is not an ICIASGroup yields null here; the node then shows empty
            // properties and gets no children.
            Device = entity as ICIASGroup;

            if (Device != null)
            {
                Device.OnResourceAppear += Device_OnResourceAppear;
                Device.OnResourceExpire += Device_OnResourceExpire;
                Device.OnResourceChanged += Device_OnResourceChanged;
                Device.OnIsConnectedChanged += Device_OnIsConnectedChanged;
            }

            // Connection state is inherited from the parent at bind time, and the IsConnected
            // observer forwards it to any children that already exist.
            IsConnected = parent.IsConnected;

            // Properties are filled before children are built, so this node's state is complete
            // when each sensor view model is initialized with it as parent.
            InitializeDeviceProperties(Device);
            CreateChildrenList();
        }

        /// <summary>
        /// Initializes the device properties.
        /// </summary>
        /// <param name="group">The group.</param>
        private void InitializeDeviceProperties(ICIASGroup group)
        {
            // A null group resets Name, Id, IpAddress and Port to empty strings. A non-null group
            // must carry a non-null Ip, whose Port is shown through ToString.
            if (group != null)
            {
                Name = group.Name;
                Id = group.Id;
                IpAddress = group.Ip.IpAddress;
                Port = group.Ip.Port.ToString();
            }
            else
            {
                Name = String.Empty;
                IpAddress = String.Empty;
                Port = String.Empty;
                Id = String.Empty;
            }
            if (IsExpanded)
            {
                Icon = (StreamGeometry)Application.Current.Resources["SrkMapCIASOpenedGroup"];
            }
            else
            {
                Icon = (StreamGeometry)Application.Current.Resources["SrkMapCIASClosedGroup"];
            }
        }

        /// <summary>
        /// Creates the children ilst.
        /// </summary>
        protected override void CreateChildrenList()
        {
            if (Device != null)
            {
                // Each sensor gets its own resolved view model, and a null from the resolver skips
                // that sensor. After each add, SortChildren moves the new item into Id order, so
                // children that start in order stay in order through the loop.
                Device.Sensors.ForEach(vi =>
                {
                    var sensorVm = viewModelResolver.GetViewModel<CIASSensorViewModel>();
                    if (sensorVm != null)
                    {
                        sensorVm.Initialize(this, vi);
                        Children.Add(sensorVm);
                        SortChildren(sensorVm);
                    }
                });
            }
        }

        /// <summary>
        /// Sorts the children.
        /// </summary>
        /// <param name="item">The item.</param>
        private void SortChildren(CIASSensorViewModel item)
        {
            // Sorting acts only when there are at least two children and the item is non-null.
            if (Children != null && Children.Count > 1 && item != null)
            {
                var comparer = new StringIpComaprer();
                var oldIndex = Children.IndexOf(item);
                // The target index is the item's position among the sensor view models ordered by
                // Id, which matches a Children position only while every child is a
                // CIASSensorViewModel. Example: with Ids [A, C], B appended at index 2 sorts to
                // [A, B, C], so B moves from index 2 to index 1.
                var newIndex = Children.OfType<CIASSensorViewModel>().OrderBy(i => i.Id).ToList().IndexOf(item);
                if (oldIndex != newIndex)
                {
                    Children.Move(oldIndex, newIndex);
                }
            }
        }

        /// <summary>
        /// Sensors group resource changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ResourceEventArgs"/> instance containing the event data.</param>
        private void Device_OnResourceChanged(Object sender, ResourceEventArgs e)
        {
            // Changes marked IsLocallyChanged are skipped. Other changes re-read all properties on
            // the dispatcher from the event's resource rather than from Device, and a resource
            // that is not a group resets the properties to empty.
            if (!e.Resource.IsLocallyChanged)
            {
                dispatcher.SafeAccessAsync(() => InitializeDeviceProperties(e.Resource as ICIASGroup), () => !disposed);
            }
        }

        /// <summary>
        /// Device resource expire.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="ResourceEventArgs"/> instance containing the event data.</param>
        private void Device_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            // Only sensor resources that were not removed locally are handled. The matching child
            // is found by Uid, removed from Children and then disposed.
            var ciasDevice = e.Resource as ICIASSensor;
            if (ciasDevice != null && !ciasDevice.IsLocallyRemoved)
            {
                dispatcher.SafeAccessAsync(
                    () =>
                        {
                            var child =
                                Children.FirstOrDefault(c => c.Uid == ciasDevice.Uid) as CIASSensorViewModel;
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
        /// <param name="e">The <see cref="ResourceEventArgs"/> instance containing the event data.</param>
        private void Device_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            // Only sensor resources that were not created locally get a child. The view model is
            // resolved and initialized on the raising thread, and only the insertion into Children
            // goes through the dispatcher.
            var ciasDevice = e.Resource as ICIASSensor;
            if (ciasDevice != null && !ciasDevice.IsLocallyCreated)
            {
                var ciassensorVm = viewModelResolver.GetViewModel<CIASSensorViewModel>();
                ciassensorVm.Initialize(this, ciasDevice);
                dispatcher.SafeAccessAsync(() => Children.Add(ciassensorVm), () => !disposed);
            }
        }

        /// <summary>
        /// Handles the OnIsConnectedChanged event of the Device control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Spark.Client.Sdk.EntityEventArgs"/> instance containing the event data.</param>
        private void Device_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            // The connected state is read from Device when the queued work runs, not when the
            // event is raised. Children are updated explicitly here as well as through the
            // IsConnected observer.
            if (Device != null)
            {
                dispatcher.SafeAccessAsync(() =>
                                               {
                                                   IsConnected = Device.IsConnected;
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
            // The disposed flag makes unsubscription happen at most once, while base.Dispose still
            // runs on every call. Handlers are detached only when disposing is true.
            if (!disposed)
            {
                if (disposing)
                {
                    if (Device != null)
                    {
                        Device.OnResourceAppear -= Device_OnResourceAppear;
                        Device.OnResourceExpire -= Device_OnResourceExpire;
                        Device.OnResourceChanged -= Device_OnResourceChanged;
                        Device.OnIsConnectedChanged -= Device_OnIsConnectedChanged;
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
