/*
 * Shows a recorder as a tree node whose children are its devices and the IB systems of the active
 * bridge module. Initialize stores the entity as IRecorderNode, sets the icon and address, and
 * builds the initial child list. SDK events then keep the list current: resource events add or
 * remove devices, and module events add or remove IB systems. Each change is posted to the
 * dispatcher together with a !disposed predicate. Children are repositioned one at a time as they
 * are added or renamed, and Dispose detaches the SDK handlers and stops monitoring the children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;

using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;

using Spark.Interop.MediaData;
using Spark.Interop.MediaSources;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.Services;

namespace Spark.Client.Presentation.ComponentModel
{
	/// <summary>
	/// Model element.
	/// </summary>
	public class SparkRecorderNodeViewModel : SparkNodeViewModel
	{
		private readonly IViewModelResolver viewModelResolver;

		private readonly IClientSdk clientSdk;

		/// <summary>
		/// Read by the !disposed predicates passed with every queued dispatcher action, tying that
		/// queued work to this node's lifetime.
		/// </summary>
		private bool disposed;

		public SparkRecorderNodeViewModel(
			IMessageBroker broker,
			ISmartDispatcher dispatcher,
			ISystemTouchSupported systemTouchSupported,
			IClientSdkFactory clientSdkFactory,
			IViewModelResolver viewModelResolver,
			ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			this.viewModelResolver = viewModelResolver;
			this.clientSdk = clientSdkFactory.Create();
			// Subscribed in the constructor; Dispose must detach these handlers, or the SDK would
			// keep calling into this node.
			this.clientSdk.OnResourceAppear += ClientSdk_OnResourceAppear;
			this.clientSdk.OnResourceExpire += ClientSdk_OnResourceExpire;
			this.clientSdk.OnModuleAppear += ClientSdk_OnModuleAppear;
			this.clientSdk.OnModuleExpire += ClientSdk_OnModuleExpire;

			this.disposed = false;

			SetInitialPropertyValue(() => RecorderNode, () => null);
			SetInitialPropertyValue(() => IpAddress, string.Empty);

			//// All children must be expanded otherswise titles are not present
			IsExpanded = true;

			// Re-sorts a DeviceViewModel child whenever its Name or IpAddress changes, so the
			// order follows edits as well as additions.
			Children.Observe(vm => vm.Name)
					.Observe(vm => ((DeviceViewModel)vm).IpAddress)
					.ItemPropertyChanged += (sender, e) =>
						{
							var item = sender as DeviceViewModel;
							if (item != null)
							{
								this.SortChildren(item);
							}
						};
		}

		private void ClientSdk_OnModuleExpire(object sender, ModuleEventArgs e)
		{
			var bridgeModule = e.Module as ICIASBridgeModule;
			if (bridgeModule != null)
			{
				// Work is queued only if at least one listed child matches one of the module's IB
				// systems; each system is then looked up again on the UI thread, because the list
				// may have changed in between.
				if (this.Children != null && this.Children.Any(c => bridgeModule.IBSystems.Any(ib => ib.Uid == c.Uid)))
				{
					bridgeModule.IBSystems.ForEach(
						ibsystem =>
							dispatcher.SafeAccessAsync(
								() =>
									{
										var ibsystemItem =
											this.Children.FirstOrDefault(dev => dev.Uid == ibsystem.Uid) as CIASIBSystemViewModel;

										if (ibsystemItem != null)
										{
											this.Children.Remove(ibsystemItem);
											ibsystemItem.Dispose();
										}
									},
								() => !this.disposed));
				}
			}
		}

		private void ClientSdk_OnModuleAppear(object sender, ModuleEventArgs e)
		{
			var bridgeModule = e.Module as ICIASBridgeModule;
			if (bridgeModule != null)
			{
				if (this.Children != null)
				{
					bridgeModule.IBSystems.ForEach(
						ibsystem =>
							dispatcher.SafeAccessAsync(
								() =>
								{
									// Checked on the UI thread, so an IB system that is already
									// listed, whether from CreateChildrenList or a repeated appear
									// event, is not added twice.
									if (this.Children.Any(c => c.Uid == ibsystem.Uid))
									{
										return;
									}

									var ibsystemViewModel = viewModelResolver.GetViewModel<CIASIBSystemViewModel>();

									if (ibsystemViewModel != null)
									{
										ibsystemViewModel.Initialize(this, ibsystem);
										this.Children.Add(ibsystemViewModel);

										this.SortChildren(ibsystemViewModel);
									}
								},
								() => !this.disposed));
				}
			}
		}

		public override void Initialize(HierarchicalDeviceTreeViewItemViewModel parent, IEntity entity)
		{
			base.Initialize(parent, entity);

			Icon = (StreamGeometry)Application.Current.Resources["SrkGeometrySparkRecorder"];

			RecorderNode = entity as IRecorderNode;
			if (RecorderNode != null)
			{
				IpAddress = RecorderNode.DisplayAddress;
			}
			else
			{
				IpAddress = string.Empty;
			}

			// Must follow the RecorderNode assignment because CreateChildrenList reads it; with no
			// recorder, the child list stays as it is.
			CreateChildrenList();
		}

		public IRecorderNode RecorderNode
		{
			get { return GetPropertyValue(() => RecorderNode); }
			private set { SetPropertyValue(() => RecorderNode, value); }
		}

		protected override void CreateChildrenList()
		{
			if (RecorderNode != null)
			{
				// A null result from the resolver skips that device instead of adding an empty
				// node.
				RecorderNode.FindRelatedDevices().ForEach(
					device =>
					{
						var item = viewModelResolver.GetViewModel<DeviceViewModel>();
						if (item != null)
						{
							item.Initialize(this, device);
							Children.Add(item);

							this.SortChildren(item);
						}
					});

				var activeBridgeModule = this.clientSdk.GetActiveCIASBridgeModule();
				if (activeBridgeModule != null)
				{
					activeBridgeModule.IBSystems.ForEach(
						ibsystem =>
						{
							var ibsystemViewModel = viewModelResolver.GetViewModel<CIASIBSystemViewModel>();

							if (ibsystemViewModel != null)
                            {
								ibsystemViewModel.Initialize(this, ibsystem);
								this.Children.Add(ibsystemViewModel);

								this.SortChildren(ibsystemViewModel);
							}
						});
				}
			}
		}

		private void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
		{
			var device = e.Resource as IDevice;
			// Locally created devices are skipped, and only devices related to this recorder are
			// added; the relation is checked before queueing.
			if (device != null && !device.IsLocallyCreated)
			{
				if (this.RecorderNode != null && this.RecorderNode.FindRelatedDevices().Any(d => d.Uid == device.Uid))
				{
					dispatcher.SafeAccessAsync(
						() =>
							{
								var item = viewModelResolver.GetViewModel<DeviceViewModel>();
								if (item != null)
								{
									item.Initialize(this, device);
									this.Children.Add(item);

									this.SortChildren(item);
								}
							},
						() => !this.disposed);
				}
			}
		}

		private void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
		{
			var device = e.Resource as IDevice;
			// Removal is not filtered by recorder; the Uid lookup among this node's children finds
			// only devices it lists.
			if (device != null && !device.IsLocallyRemoved)
			{
				dispatcher.SafeAccessAsync(
						() =>
							{
								var deviceItem = this.Children.FirstOrDefault(dev => dev.Uid == device.Uid) as DeviceViewModel;

								if (deviceItem != null)
								{
									this.Children.Remove(deviceItem);
									deviceItem.Dispose();
								}
							},
						() => !this.disposed);
			}
		}

		protected override void EntityView_OnIsConnectedChanged(object sender, EntityEventArgs e)
		{
			// The address is refreshed only on connect, so a disconnected node keeps its last
			// known address.
			dispatcher.SafeAccessAsync(
				() =>
					{
						IsConnected = e.Entity.IsConnected;
						if (e.Entity.IsConnected && this.RecorderNode != null)
						{
							IpAddress = this.RecorderNode.DisplayAddress;
						}
					},
				() => !this.disposed);
		}

		private void SortChildren(DeviceViewModel item)
		{
			if (this.Children != null && this.Children.Count > 1 && item != null)
			{
				var alphanumericComparer = new StringAlphanumericComparer();
				var ipComparer = new StringIpComaprer();

				// The target index is the item's rank among DeviceViewModel children in sorted
				// order. Example: children B and C with A appended at index 2 sort as A, B, C, so
				// afterSort is 0 and Move(2, 0) runs.
				var beforeSort = this.Children.IndexOf(item);
				var afterSort = this.Children.OfType<DeviceViewModel>()
					.OrderBy(i => i.Name, alphanumericComparer)
					.ThenBy(i => i.IpAddress, ipComparer)
					.ToList()
					.IndexOf(item);

				if (beforeSort != afterSort)
				{
					this.Children.Move(beforeSort, afterSort);
				}
			}
		}

		private void SortChildren(CIASIBSystemViewModel item)
		{
			if (this.Children != null && this.Children.Count > 1 && item != null)
			{
				var ipComparer = new StringIpComaprer();

				var beforeSort = this.Children.IndexOf(item);
				// IB systems are placed after every non-IB child. Example: 3 devices plus IB
				// systems X and Y, with W appended at index 5: 3 + 0 gives 3, so Move(5, 3) runs.
				// Names here use the default string order, not the alphanumeric comparer.
				var afterSort = this.Children.Count(c => !(c is CIASIBSystemViewModel)) + this.Children.OfType<CIASIBSystemViewModel>()
					.OrderBy(i => i.Name)
					.ThenBy(i => i.IpAddress, ipComparer)
					.ToList()
					.IndexOf(item);

				if (beforeSort != afterSort)
				{
					this.Children.Move(beforeSort, afterSort);
				}
			}
		}

		#region Dispose support

		/// <summary>
		/// Performs tasks defined by associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing">True if disposing.</param>
		protected override void Dispose(bool disposing)
		{
			// The flag makes handler removal run once; base.Dispose is called on every call.
			if (!disposed)
			{
				if (disposing)
				{
					this.clientSdk.OnResourceAppear -= ClientSdk_OnResourceAppear;
					this.clientSdk.OnResourceExpire -= ClientSdk_OnResourceExpire;
					this.clientSdk.OnModuleAppear -= ClientSdk_OnModuleAppear;
					this.clientSdk.OnModuleExpire -= ClientSdk_OnModuleExpire;

					if (Children != null)
					{
						Children.StopMonitoring();
					}
				}

				disposed = true;
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
