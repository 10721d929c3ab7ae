using System;

using Topics.Radical;
using Topics.Radical.ComponentModel;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;

using Spark;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
namespace Spark.UserControls.Presentation.ComponentModel
{
	/// <summary>
	/// A view model responsible to represent an item in the <see cref="HashSetPickerViewModel"/>.
	/// </summary>
	public class HashSetPickerItemViewModel
		: AbstractViewModel
	{
		#region Private Fields

		/// <summary>
		/// Indicates whether or not this instance has been disposed.
		/// </summary>
		private bool disposed;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="HashSetPickerItemViewModel"/> class.
		/// </summary>
		public HashSetPickerItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			this.disposed = false;

			this.SetInitialPropertyValue(() => Value, String.Empty);
			this.SetInitialPropertyValue(() => IsSelected, false);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Initializes the current instance.
		/// </summary>
		/// <param name="value">The value represented by this instance.</param>
		/// <param name="isSelected">Indicates whether or not this item is selected.</param>
		public virtual void Initialize(String value, Boolean isSelected)
		{
			this.Value = value;
			this.IsSelected = isSelected;
		}

		#endregion

		#region Value
		/// <summary>
		/// Gets or sets the value of the property <see cref="Value"/>.
		/// </summary>
		public string Value
		{
			get { return GetPropertyValue(() => Value); }
			set { SetPropertyValue(() => Value, value); }
		}
		#endregion

		#region IsSelected
		/// <summary>
		/// Gets or sets the value of the property <see cref="IsSelected"/>.
		/// </summary>
		public bool IsSelected
		{
			get { return GetPropertyValue(() => IsSelected); }
			set { SetPropertyValue(() => IsSelected, value); }
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Dispose the resources used by this instance.
		/// </summary>
		/// <param name="disposing">Indicates whether or not the garbage collector has already
		/// reclaimed the managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				this.disposed = true;
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
