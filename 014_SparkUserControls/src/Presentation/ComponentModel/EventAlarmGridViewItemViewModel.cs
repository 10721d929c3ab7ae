using System;
using System.Linq.Expressions;

using Topics.Radical;
using Topics.Radical.ComponentModel;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;

using Spark;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
namespace Spark.UserControls.Presentation.ComponentModel
{
	/// <summary>
	/// A view model responsible to represent an alarm <see cref="IEvent"/>.
	/// </summary>
	public class EventAlarmGridViewItemViewModel
		: AbstractViewModel
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EventAlarmGridViewItemViewModel"/> class.
		/// </summary>
		public EventAlarmGridViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			this.SetInitialPropertyValue(() => Event, () => default(IEvent));
			this.SetInitialPropertyValue(() => Uid, Guid.Empty);
			this.SetInitialPropertyValue(() => IsSelected, false);
			this.SetInitialPropertyValue(() => Description, "");
			this.SetInitialPropertyValue(() => Category, "");
			this.SetInitialPropertyValue(() => Status, AlarmStatusType.Default);
			this.SetInitialPropertyValue(() => Priority, (ushort)0);
		}

		#endregion

		#region Event
		/// <summary>
		/// Gets or sets the value of the property <see cref="Event"/>.
		/// </summary>
		public IEvent Event
		{
			get { return GetPropertyValue(() => Event); }
			private set { SetPropertyValue(() => Event, value); }
		}
		#endregion
		#region Uid
		/// <summary>
		/// Gets or sets the value of the property <see cref="Uid"/>.
		/// </summary>
		public Guid Uid
		{
			get { return GetPropertyValue(() => Uid); }
			private set { SetPropertyValue(() => Uid, value); }
		}
		#endregion
		#region IsSelected

		/// <summary>
		/// Indicates whether or not the current item is selected.
		/// </summary>
		public bool IsSelected
		{
			get { return GetPropertyValue(() => IsSelected); }
			set { SetPropertyValue(() => IsSelected, value); }
		}

		#endregion

		#region Description
		/// <summary>
		/// Gets or sets the value of the property <see cref="Description"/>.
		/// </summary>
		public string Description
		{
			get { return GetPropertyValue(() => Description); }
			private set { SetPropertyValue(() => Description, value); }
		}
		#endregion

		#region Category
		/// <summary>
		/// Gets or sets the value of the property <see cref="Category"/>.
		/// </summary>
		public string Category
		{
			get { return GetPropertyValue(() => Category); }
			private set { SetPropertyValue(() => Category, value); }
		}
		#endregion

		#region Status
		/// <summary>
		/// Gets or sets the value of the property <see cref="Status"/>.
		/// </summary>
		public AlarmStatusType Status
		{
			get { return GetPropertyValue(() => Status); }
			private set { SetPropertyValue(() => Status, value); }
		}
		#endregion

		#region Priority
		/// <summary>
		/// Gets or sets the value of the property <see cref="Priority"/>.
		/// </summary>
		public ushort Priority
		{
			get { return GetPropertyValue(() => Priority); }
			private set { SetPropertyValue(() => Priority, value); }
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Initializes this instance.
		/// </summary>
		/// <param name="alarm">The alarm event to be presented.</param>
		/// <param name="isSelected">Indicates whether or not this item is selected.</param>
		public void Initialize(IEvent alarm)
		{
			Initialize(alarm, false);
		}

		public void Initialize(IEvent alarm, bool isSelected)
		{
			this.Event = alarm;
			this.Uid = alarm.Uid;
			this.Description = alarm.Name;
			this.Category = alarm.Alarm.Category;
			this.Status = alarm.AlarmStatus;
			this.Priority = (ushort)alarm.Alarm.Priority;
			this.IsSelected = isSelected;
		}
		#endregion
	}
}
