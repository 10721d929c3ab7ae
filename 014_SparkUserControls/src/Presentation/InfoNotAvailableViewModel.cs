/*
 * A view model with no state or behavior of its own; it only passes its services to
 * AbstractViewModel.
 */
using Topics.Radical.ComponentModel.Messaging;
using Spark.Utils.Services;
using Spark.Utils;
using Spark.DAL;

namespace Spark.UserControls.Presentation {
	public class InfoNotAvailableViewModel : AbstractViewModel {
		public InfoNotAvailableViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory) { }
	}
}
