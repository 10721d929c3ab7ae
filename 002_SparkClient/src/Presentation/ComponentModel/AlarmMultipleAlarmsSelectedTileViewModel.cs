/*
 * Dockable view model whose only behavior is setting initial values through the base class: a
 * localized empty-tile title, a random content id and a minimum size of 400 by 225.
 */
using System;
using Spark.DAL;
using Spark.UserControls;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Utils;
using Spark.Utils.Services;

namespace Spark.Client.Presentation.ComponentModel
{
    public class AlarmMultipleAlarmsSelectedTileViewModel : AbstractDockableViewModel
    {
        public AlarmMultipleAlarmsSelectedTileViewModel(IMessageBroker broker, ISmartDispatcher dispatcher,
                                                          ISystemTouchSupported systemTouchSupported,
                                                          ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {   
            SetInitialPropertyValue(() => Title, Localization.Strings.EmptyTile);            
            // A new Guid is made per instance, so two tiles created separately get different
            // content ids.
            SetInitialPropertyValue(() => ContentId, Guid.NewGuid().ToString());
            SetInitialPropertyValue(() => MinWidth, 400);
            SetInitialPropertyValue(() => MinHeight, 225);
        }
    }
}
