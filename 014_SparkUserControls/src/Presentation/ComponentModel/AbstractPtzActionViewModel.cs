/*
 * Abstract base view model that adds a Name and an Index to AbstractViewModel. Neither has a
 * backing field: both live in the base class's property store and are reached through
 * GetPropertyValue and SetPropertyValue, with an expression naming the property.
 */
using System;

using Topics.Radical.ComponentModel.Messaging;
using Spark.Utils;
using Spark.DAL;
using Spark.Utils.Services;

namespace Spark.UserControls.Presentation.ComponentModel
{
    /// <summary>
    /// Base ViewModel for Ptz Presets and Ptz Tours with a Name and an Index property
    /// </summary>
    public abstract class AbstractPtzActionViewModel : AbstractViewModel
    {
        public AbstractPtzActionViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory) : 
            base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // Seeds both entries before any read, so a new instance reports an empty name and
            // index 0 until a caller sets them.
            SetInitialPropertyValue(() => Name, string.Empty);
            SetInitialPropertyValue(() => Index, (uint)0);
        }

        public string Name
        {
            get { return GetPropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value); }
        }

        public uint Index
        {
            get { return GetPropertyValue(() => Index); }
            set { SetPropertyValue(() => Index, value); }
        }
    }
}
