/*
 * Keeps a map device's designer view model in step with its backing IMapDevice and with the label
 * view model that moves alongside it. Initialize(sensor, parent, alarmMode) attaches the device
 * and sets the alarm display for the mode. It then calls the parameterless Initialize, which
 * copies size, position and rotation into view properties, keeps the device inside the parent
 * layer and rebuilds the label. Observers registered in the constructor push later Width, Height
 * and RotationAngle edits back to the device. Top and Left changes move the device and shift the
 * label by the same amount. Subclasses supply the SDK resource appear and expire handlers.
 */
using System;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Client.Sdk;
using System.Windows;
using System.Windows.Media;
using Topics.Radical.Model;
using Topics.Radical.Observers;
using Topics.Radical.ComponentModel.Messaging;
using System.Linq.Expressions;
using Spark.Localization;
using Spark.Utils.Services;
using Spark.DAL;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
	public abstract class MapDeviceBaseDesignerItemViewModel : MapItemRoteableDesignerViewModel
	{
		#region private values

		/// <summary>
		/// Floor applied to MinWidth and MinHeight in the constructor.
		/// </summary>
		private const double MIN_MAP_SIZE = 25;

		private readonly IViewModelResolver viewModelResolver;
		private readonly IClientSdk clientSdk;

		/// <summary>
		/// Set once in Dispose and read by the dispatcher condition in Resource_OnSetAlarmStatus,
		/// so alarm updates queued before disposal can be skipped.
		/// </summary>
		private bool disposed;

		#endregion

		#region Public properties

		/// <summary>
		/// The constructor's observers and cascade handlers dereference Resource, so Initialize
		/// must assign it before any of the observed properties change.
		/// </summary>
		public IMapDevice Resource { get; set; }

		public int NumActiveDeviceAlarms
		{
			get { return GetPropertyValue(() => NumActiveDeviceAlarms); }
			protected set { SetPropertyValue(() => NumActiveDeviceAlarms, value); }
		}

		public MapLabelDesignerItemViewModel LabelVM
		{
			get { return GetPropertyValue(() => LabelVM); }
			set { SetPropertyValue(() => LabelVM, value); }
		}

		public string Alias
		{ 
			get { return GetPropertyValue(() => Alias); }
			set { SetPropertyValue(() => Alias, value); }
		}

		public IMapLabel Label
		{
			get { return GetPropertyValue(() => Label); }
			set 
			{ 
				SetPropertyValue(() => Label, value); 
			}
		}

		#endregion

		#region Constructor

		public MapDeviceBaseDesignerItemViewModel(IMessageBroker broker, IViewModelResolver viewModelResolver, ISmartDispatcher dispatcher, 
			IClientSdkFactory clientSdkFactory, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			this.viewModelResolver = viewModelResolver;

			// Each instance creates its own SDK client; the two handlers attached here are
			// detached in Dispose.
			clientSdk = clientSdkFactory.Create();

			clientSdk.OnResourceAppear += ClientSdk_OnResourceAppear;
			clientSdk.OnResourceExpire += ClientSdk_OnResourceExpire;

			SetInitialPropertyValue(() => IsMoveable, true);
			SetInitialPropertyValue(() => IsResizeable, true);
			SetInitialPropertyValue(() => IsRoteable, true);
			SetInitialPropertyValue(() => IsSelectable, true);
			SetInitialPropertyValue(() => IsSelected, false);
			SetInitialPropertyValue(() => MinWidth, MIN_MAP_SIZE);
			SetInitialPropertyValue(() => MinHeight, MIN_MAP_SIZE);
			SetInitialPropertyValue(() => LabelVM, () => null);
			

			// The handlers write the new coordinate to the device and move the label by the same
			// delta, which keeps the label's offset. For example, Top going from 100 to 130 adds
			// 30 to LabelVM.Top.
			GetPropertyMetadata(() => Top).OnChanged(pcv => CascadeNotificationTop(pcv.OldValue, pcv.NewValue));
			GetPropertyMetadata(() => Left).OnChanged(pcv => CascadeNotificationLeft(pcv.OldValue, pcv.NewValue));

			// Only the changed dimension is replaced; the device keeps its other dimension.
			PropertyObserver.For(this).
				Observe(vm => vm.Width).
				PropertyChanged += (s, e) => Resource.Size = new Size(Width, Resource.Size.Height);
			
			PropertyObserver.For(this).
				Observe(vm => vm.Height).
				PropertyChanged += (s, e) => Resource.Size = new Size(Resource.Size.Width, Height);

			PropertyObserver.For(this).
				Observe(vm => vm.RotationAngle).
				PropertyChanged += (s, e) => Resource.RotationAngle = Convert.ToInt16(RotationAngle);

			// LabelVM is created by InitializeLabel, so this relies on the label already existing
			// when selection changes.
			PropertyObserver.For(this).
				Observe(vm => vm.IsSelected).
				PropertyChanged += (s, e) => LabelVM.IsSelected = IsSelected;
		}

		#endregion

		#region Public methods

		public void Initialize(IMapDevice sensor, IMapLayerViewModel parent, AlarmMode alarmMode)
		{
			// Detaches from the previous device so re-initializing doesn't leave this view model
			// listening to two devices.
			if (Resource != null)
			{
				Resource.OnSetAlarmStatus -= Resource_OnSetAlarmStatus;
			}

			Resource = sensor;

			// Runs before the parameterless Initialize, which reads ParentLayerViewModel.
			Initialize(parent, null);

			AlarmMode = alarmMode;

			// Only Normal mode subscribes to live alarm status. The other two modes pin IsAlarmed
			// and hide the alarm count.
			switch (alarmMode)
			{
				case AlarmMode.Normal:
					SetInitialPropertyValue(() => IsAlarmed, Resource.IsAlarmed);

					Resource.OnSetAlarmStatus += Resource_OnSetAlarmStatus;

					SetInitialPropertyValue(() => IsNumAlarmsVisible, IsAlarmed);
					break;

				case AlarmMode.AlwaysNotAlarmed:
					SetInitialPropertyValue(() => IsAlarmed, false);

					SetInitialPropertyValue(() => IsNumAlarmsVisible, false);

					NumActiveDeviceAlarms = 0;
					break;

				case AlarmMode.AlwaysAlarmed:
					SetInitialPropertyValue(() => IsAlarmed, true);

					SetInitialPropertyValue(() => IsNumAlarmsVisible, false);

					NumActiveDeviceAlarms = 0;
					break;
			}

			Initialize();
		}

		public virtual void Initialize()
		{
			// The device gets a 50 by 50 default only when both dimensions are zero; a device with
			// one zero dimension keeps its size.
			if (Resource.Size.Height == 0)
			{
				if (Resource.Size.Width == 0)
				{
					Resource.Size = new Size(50, 50);
				}
			}

			SetInitialPropertyValue(() => Width, Resource.Size.Width);
			SetInitialPropertyValue(() => Height, Resource.Size.Height);

			SetInitialPropertyValue(() => Top, Resource.Position.Y);

			// Pulls the device left so its right edge sits on the layer edge. With a layer width
			// of 800, X of 780 and width of 50, 830 exceeds 800, so X becomes 750. A layer width
			// of 0 skips the clamp.
			if (Resource.Position.X + Resource.Size.Width > (ParentLayerViewModel as MapLayerViewModel).Width
				&& (ParentLayerViewModel as MapLayerViewModel).Width != 0)
			{
				Resource.Position = new Point((ParentLayerViewModel as MapLayerViewModel).Width - Resource.Size.Width, Resource.Position.Y);
			}

			SetInitialPropertyValue(() => Left, Resource.Position.X);

			// Same clamp vertically. Top is therefore set again afterwards, because the earlier
			// Top was taken before this adjustment.
			if (Resource.Position.Y + Resource.Size.Height > (ParentLayerViewModel as MapLayerViewModel).Height
				&& (ParentLayerViewModel as MapLayerViewModel).Height != 0)
			{
				Resource.Position = new Point(Resource.Position.X, (ParentLayerViewModel as MapLayerViewModel).Height - Resource.Size.Height);
			}

			SetInitialPropertyValue(() => Top, Resource.Position.Y);

			SetInitialPropertyValue(() => RotationAngle, Resource.RotationAngle);

			SetInitialPropertyValue(() => NumActiveDeviceAlarms, Resource.NumActiveAlarms);

			InitializeLabel();
		}

		/// <summary>
		/// Clears the layer's selection first if this item is selected. It then disposes any old
		/// label and resolves a fresh one bound to Resource.Label, copying the selectable and
		/// selected flags onto it.
		/// </summary>
		void InitializeLabel()
		{
			if (IsSelected)
			{
				ParentLayerViewModel.ClearSelectedItemsCommand.Execute(null);
			}

			if (LabelVM != null)
			{
				LabelVM.Dispose();
				LabelVM = null;
			}

			LabelVM = viewModelResolver.GetViewModel<MapLabelDesignerItemViewModel>();
			LabelVM.Initialize(Resource.Label, ParentLayerViewModel, this);
			LabelVM.IsSelectable = IsSelectable;
			LabelVM.IsSelected = IsSelected;
		}

		protected virtual void Resource_OnSetAlarmStatus(object sender, ResourceAlarmEventArgs e)
		{
			var mapDevice = e.Resource as IMapDevice;
			if (mapDevice != null)
			{
				// Applies the device's alarm state and count through the dispatcher, passing a
				// condition that checks the view model hasn't been disposed.
				dispatcher.SafeAccessAsync(() =>
				{
					IsAlarmed = mapDevice.IsAlarmed;
					NumActiveDeviceAlarms = mapDevice.NumActiveAlarms;
				}
				, () => !disposed);
			}
		}

		/// <summary>
		/// Fills the device's existing label from the device with fixed text styling, places it 40
		/// units below the device, and returns the same device instance.
		/// </summary>
		public static IMapDevice SetNewDeviceLabel(IMapDevice device)
		{
			device.Label.Alias = device.Alias;
			device.Label.Text = device.Alias;
			device.Label.AngularSize = device.AngularSize;

			device.Label.FontFamilyName = "Arial";
			device.Label.FontSize = 14;
			device.Label.ForegroundColor = Colors.Black;

			device.Label.Bold = false;
			device.Label.Italic = false;
			device.Label.Underlined = false;

			device.Label.GripSize = device.GripSize;
			device.Label.Position = new Point(device.Position.X, device.Position.Y + 40);
			
			device.Label.RotationAngle = device.RotationAngle;

			return device;
		}

		protected virtual void CascadeNotificationTop(double oldValue, double newValue)
		{
			// Convert.ToInt16 rounds to the nearest integer, with halves going to even, and throws
			// OverflowException outside -32768 to 32767.
			Resource.Position = new Point(Resource.Position.X, Convert.ToInt16(newValue));
			LabelVM.Top += newValue - oldValue;
		}

		protected virtual void CascadeNotificationLeft(double oldValue, double newValue)
		{
			Resource.Position = new Point(Convert.ToInt16(newValue), Resource.Position.Y);
			LabelVM.Left += newValue - oldValue;
		}

		protected abstract void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e);

		protected abstract void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e);

		#endregion

		#region Abstract entity base overrides

		/// <summary>
		/// Handlers are detached only on the first call. The base Dispose runs on every call.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					LabelVM?.Dispose();

					if (Resource != null)
					{
						Resource.OnSetAlarmStatus -= Resource_OnSetAlarmStatus;
					}

					if (clientSdk != null)
					{
						clientSdk.OnResourceAppear -= ClientSdk_OnResourceAppear;
						clientSdk.OnResourceExpire -= ClientSdk_OnResourceExpire;
					}
				}

				disposed = true;
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
