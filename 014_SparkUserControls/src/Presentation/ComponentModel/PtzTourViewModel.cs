/*
 * Wraps one IPtzTour for display in the same way as the preset view model: the tour object plus
 * its Name and Index, all held in the AbstractViewModel property store. Values stay at null, empty
 * and 0 until Initialize is called.
 */
using System;

using Topics.Radical.ComponentModel.Messaging;
using Spark.Utils;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils.Services;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class PtzTourViewModel : AbstractViewModel
    {
        public PtzTourViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory) : 
            base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // Supplied as a function yielding null, so PtzTour reads null before Initialize.
            SetInitialPropertyValue(() => PtzTour, (() => { return null; }));
            SetInitialPropertyValue(() => Name, string.Empty);
            SetInitialPropertyValue(() => Index, (uint)0);
        }

        /// <summary>
        /// Initializes the view model with our PtzTour
        /// </summary>
        public virtual void Initialize(IPtzTour ptzTour)
        {
            // A null ptzTour is stored and then throws when its Name is read, so Name and Index
            // keep their previous values.
            PtzTour = ptzTour;
            Name = ptzTour.Name;
            Index = ptzTour.Index;
        }

        public IPtzTour PtzTour
        {
            get { return GetPropertyValue(() => PtzTour); }
            set { SetPropertyValue(() => PtzTour, value); }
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
