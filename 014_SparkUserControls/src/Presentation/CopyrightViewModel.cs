using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using System;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation {
	public class CopyrightViewModel : AbstractViewModel {
		public CopyrightViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory) {
			this.SetInitialPropertyValue(() => Text, String.Empty);
		}

		public void Initialize(String copyrightText) {
			// Whatever string is passed, null included, is stored as is.
			this.Text = copyrightText;
		}

		public String Text {
			get { return this.GetPropertyValue(() => Text); }
			private set { this.SetPropertyValue(() => Text, value); }
		}
	}
}
