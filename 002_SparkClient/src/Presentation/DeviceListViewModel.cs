/*
 * Keeps a dockable tool pane's list of node view models in step with the client SDK, covering
 * IRecorderNode and ICIASNode nodes. Initialize rebuilds the whole list from the SDK's current
 * nodes, while the SDK's appear and expire events add or remove single entries through the
 * dispatcher. Each new entry is moved into its sorted place as it is added. Tree selection arrives
 * through a command that carries the routed change arguments, and touch support decides the
 * panning mode and whether drag-and-drop can be toggled. Dispose unhooks the SDK events and
 * disposes every node view model, and the disposed flag also stops queued work from touching the
 * list afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using log4net;

using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Observers;
using Topics.Radical.Windows.Input;

using Spark.Client.Presentation.ComponentModel;
using Spark.Client.Sdk;
using Spark.UserControls;
using Spark.UserControls.Messaging;

using Spark.Utils;
using Spark.Utils.Services;
using Spark.Utils.MVVM;
using Spark.Utils.Extensions;

using Spark.DAL;

using Spark.Client.Presentation.Docking;

using Spark.Localization;

namespace Spark.Client.Presentation
{
    public class DeviceListViewModel : AbstractDockableToolViewModel
    {
        private readonly IViewModelResolver viewModelResolver;
        private readonly IClientSdk clientSdk;
        /// <summary>
        /// Set by Dispose and read by the selection command and by the dispatcher guards, so
        /// handlers that run after disposal leave the list alone.
        /// </summary>
        private bool disposed;

        public DeviceListViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IClientSdkFactory clientSdkFactory,
            IViewModelResolver viewModelResolver,
            ICommonSettingsFactory commonSettingsFactory) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
            // The SDK's events keep a reference to this instance, so Dispose must remove both
            // handlers.
            this.clientSdk = clientSdkFactory.Create();

            clientSdk.OnNodeAppear += ClientSdk_OnNodeAppear;
            clientSdk.OnNodeExpire += ClientSdk_OnNodeExpire;

            this.disposed = false;

            this.SetInitialPropertyValue(() => this.Title, Strings.Devices);
            this.SetInitialPropertyValue(() => this.ContentId, ToolPanesContentIds.DeviceList.ToString());
            this.SetInitialPropertyValue(() => this.Nodes, new ObservableCollection<SparkNodeViewModel>());
            // The null is cast to the item type so the generic initial-value call can infer the
            // property type.
            this.SetInitialPropertyValue(() => this.SelectedTreeViewItem, () => (HierarchicalDeviceTreeViewItemViewModel)null);
            // Touch enabled starts with panning on both axes; without touch, panning starts off.
            this.SetInitialPropertyValue(() => this.PanningMode, this.IsTouchControlEnable ? PanningMode.Both : PanningMode.None);
            this.SetInitialPropertyValue(() => this.IsBlinking, false);
            this.SetInitialPropertyValue(() => this.MinHeight, 500);
            this.SetInitialPropertyValue(() => this.MinWidth, 400);

            PropertyObserver.For(this).Observe(m => m.SelectedCulture).Changed += (m, p) => { this.Title = Strings.Devices; };
            // CanActiveDragAndDropOnDeviceList is computed from IsTouchControlEnable and raises no
            // notification of its own, so it is raised here whenever touch support changes.
            PropertyObserver.For(this).Observe(m => m.IsTouchControlEnable).Changed += (m, p) => { this.OnPropertyChanged(() => CanActiveDragAndDropOnDeviceList); };

            this.SelectedTreeViewItemChanged = DelegateCommand
              .Create()
              .OnExecute(o =>
                  {
                      try
                      {
                          if (!this.disposed)
                          {
                              // Only routed property-change arguments are accepted; any other
                              // parameter leaves the selection as it is, and a new value of
                              // another item type sets the selection to null.
                              var eventArgs = o as RoutedPropertyChangedEventArgs<object>;
                              if (eventArgs != null)
                              {
                                  this.SelectedTreeViewItem = eventArgs.NewValue as HierarchicalDeviceTreeViewItemViewModel;
                              }
                          }
                      }
                      catch (Exception) { }
                  })
              .OnCanExecute(o => true);

            this.broker.Subscribe<ShowDeviceViewRequest>(this, InvocationModel.Safe, (s, m) =>
            {
                // True then false raises two change notifications and leaves the property false,
                // so a binding that reacts to the change to true sees one pulse for each broadcast
                // request.
                this.IsBlinking = true;
                this.IsBlinking = false;
            });
        }

        protected override void SetupMode_OnChanged(Topics.Radical.Model.PropertyValueChangedArgs<bool> pvc)
        {
            // The drag-and-drop availability is re-announced when setup mode changes, before the
            // base class reacts to the change.
            this.OnPropertyChanged(() => CanActiveDragAndDropOnDeviceList);

            base.SetupMode_OnChanged(pvc);
        }

        public void Initialize()
        {
            // Existing entries are disposed and removed first, so calling Initialize again does
            // not duplicate nodes.
            ClearNodesList();
            CreateNodesList();
        }


        public ObservableCollection<SparkNodeViewModel> Nodes
        {
            get { return this.GetPropertyValue(() => Nodes); }
            set { this.SetPropertyValue(() => Nodes, value); }
        }

        public HierarchicalDeviceTreeViewItemViewModel SelectedTreeViewItem
        {
            get { return this.GetPropertyValue(() => SelectedTreeViewItem); }
            set { this.SetPropertyValue(() => SelectedTreeViewItem, value); }
        }

        public bool IsBlinking
        {
            get { return this.GetPropertyValue(() => IsBlinking); }
            set { this.SetPropertyValue(() => IsBlinking, value); }
        }


        public PanningMode PanningMode
        {
            get { return this.GetPropertyValue(() => PanningMode); }
            set { this.SetPropertyValue(() => PanningMode, value); }
        }

        public ICommand SelectedTreeViewItemChanged
        {
            get { return this.GetPropertyValue(() => SelectedTreeViewItemChanged); }
            set { this.SetPropertyValue(() => SelectedTreeViewItemChanged, value); }
        }

        #region Private helper methods

        /// <summary>
        /// Recorder nodes are added before ICIASNode nodes, but each entry is sorted as it is
        /// added, so the final order depends only on name and address.
        /// </summary>
        private void CreateNodesList()
        {
            //Create recorder items.
            foreach (var recorderNode in this.clientSdk.GetNodes<IRecorderNode>())
            {
                var nodeViewModel = viewModelResolver.GetViewModel<SparkRecorderNodeViewModel>();
                nodeViewModel.Initialize(null, recorderNode);

                Nodes.Add(nodeViewModel);

                // The list stays sorted after each insertion, so SortChildren only has to place
                // the item just added.
                SortChildren(nodeViewModel);
            }

            //Create camera items.
            foreach (var cameraNode in this.clientSdk.GetNodes<ICIASNode>())
            {
                var nodeViewModel = viewModelResolver.GetViewModel<SparkCIASNodeViewModel>();
                nodeViewModel.Initialize(null, cameraNode);

                Nodes.Add(nodeViewModel);

                SortChildren(nodeViewModel);
            }
        }

        private void ClearNodesList()
        {
            Nodes.ForEach(nodeVm => nodeVm.Dispose());

            Nodes.Clear();
        }

        public bool CanActiveDragAndDropOnDeviceList
        {
            get { return this.IsTouchControlEnable; }
        }


        public void ActiveDragAndDropOnDeviceList()
        {
            // Toggles panning: Both goes to None, and any other value goes to Both.
            if (this.PanningMode == PanningMode.Both)
            {
                this.PanningMode = PanningMode.None;
            }
            else
            {
                this.PanningMode = PanningMode.Both;
            }
        }


        #endregion

        #region ClientSdk event handlers

        private void ClientSdk_OnNodeExpire(object sender, NodeEventArgs e)
        {
            var device = e.Node;
            // A null node is ignored; otherwise the list is changed on the dispatcher because it
            // is bound to the view.
            if (device != null)
            {
                dispatcher.SafeAccessAsync(() =>
                                           {
                                               // Matches by Uid and removes only the first match;
                                               // an unknown Uid changes nothing.
                                               var nodeVm = Nodes.FirstOrDefault(rvm => rvm.Uid == device.Uid);
                                               if (nodeVm != null)
                                               {
                                                   this.Nodes.Remove(nodeVm);
                                                   nodeVm.Dispose();
                                               }
                                           }, () => !disposed);
            }
        }


        private void ClientSdk_OnNodeAppear(object sender, NodeEventArgs e)
        {
            var device = e.Node;
            if (device != null)
            {
                dispatcher.SafeAccessAsync(() =>
                                           {
                                               SparkNodeViewModel nodeViewModel = null;

                                               // ICIASNode is tested first, so a node that
                                               // implements both interfaces gets the ICIASNode view
                                               // model; nodes of any other type are not added.
                                               if (device is ICIASNode)
                                               {
                                                   nodeViewModel = viewModelResolver.GetViewModel<SparkCIASNodeViewModel>();
                                                   nodeViewModel.Initialize(null, device);
                                               }
                                               else if (device is IRecorderNode)
                                               {
                                                   nodeViewModel = viewModelResolver.GetViewModel<SparkRecorderNodeViewModel>();
                                                   nodeViewModel.Initialize(null, device);
                                               }

                                               if (nodeViewModel != null)
                                               {
                                                   this.Nodes.Add(nodeViewModel);

                                                   SortChildren(nodeViewModel);
                                               }
                                           }, () => !disposed);
            }
        }

        #endregion

        /// <summary>
        /// Sort the children by name first and then by IP address.
        /// </summary>
        /// <param name="item">Children item just added, that has to be placed properly.</param>
        private void SortChildren(SparkNodeViewModel item)
        {
            // Nothing to place with fewer than two nodes or a null item.
            if (Nodes != null && Nodes.Count > 1 && item != null)
            {
                //Initialize helper comparers.
                var stringComparer = new StringAlphanumericComparer();
                var ipComparer = new StringIpComaprer();

                var oldIndex = Nodes.IndexOf(item);
                // Sorts a copy of the list and reads the item's position there. For example, with
                // [A, C, B] after adding B, the sorted copy is [A, B, C], so B moves from index 2
                // to index 1. Nodes with the same name are ordered by address.
                var newIndex = Nodes
                                .Where(it => (it != null))
                                .OrderBy(i => i.Name, stringComparer)   //Order by name first, in case has no IP (may have)
                                .ThenBy(i => i.IpAddress, ipComparer)      //Order by IP - but equality check by IPs can't be done, because username "x" doesn't have IP address!!!
                                .ToList()
                                .IndexOf(item);

                // Moving only when the index differs avoids a needless collection-change
                // notification.
                if (oldIndex != newIndex)
                {
                    Nodes.Move(oldIndex, newIndex);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Repeated calls skip the cleanup, but the base Dispose is still called each time.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.clientSdk.OnNodeAppear -= ClientSdk_OnNodeAppear;
                    this.clientSdk.OnNodeExpire -= ClientSdk_OnNodeExpire;

                    // Disposes every node view model and empties the list after the handlers are
                    // removed, so no event adds a node back.
                    ClearNodesList();
                }

                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
