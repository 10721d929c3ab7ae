/*
 * Wraps one IPtzPreset for display, keeping the preset object and its Name and Index in the
 * AbstractViewModel property store. Construction leaves the preset null, and Initialize fills all
 * three.
 */
using System;

using Topics.Radical.ComponentModel.Messaging;
using Spark.Utils;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils.Services;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class PtzPresetViewModel : AbstractViewModel
    {
        public PtzPresetViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory) : 
            base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // The initial value is given as a function returning null, so PtzPreset reads null
            // until Initialize runs.
            SetInitialPropertyValue(() => PtzPreset, (() => { return null; }));
            SetInitialPropertyValue(() => Name, string.Empty);
            SetInitialPropertyValue(() => Index, (uint)0);
        }

        /// <summary>
        /// Initializes the view model with our PtzPreset
        /// </summary>
        public virtual void Initialize(IPtzPreset ptzPreset)
        {
            // ptzPreset must not be null. PtzPreset is assigned first, so on null it stays null
            // and the Name read throws.
            PtzPreset = ptzPreset;
            Name = ptzPreset.Name;
            Index = ptzPreset.Index;
        }

        public IPtzPreset PtzPreset
        {
            get { return GetPropertyValue(() => PtzPreset); }
            set { SetPropertyValue(() => PtzPreset, value); }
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
