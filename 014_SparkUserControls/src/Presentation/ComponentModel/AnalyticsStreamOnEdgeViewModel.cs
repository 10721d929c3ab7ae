/*
 * Adds to the analytics stream view model the analytics types enabled on an edge stream, shown by
 * their localized names. Initialize lets the base set up Stream, casts it to
 * IAnalyticsStreamOnEdge and builds the list. A change of SelectedCulture rebuilds the list so the
 * names follow the language. Each rebuild assigns a whole new collection. That fires the change
 * handler, which refreshes the joined text in EnabledAnalyticsTypesStr and the
 * AreAnalyticsTypesAvailable flag.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Observers;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.Utils;
using log4net;
using Spark.Utils.Services;
using Spark.Localization;
using Spark.DAL;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class AnalyticsStreamOnEdgeViewModel : AnalyticsStreamViewModel
    {
        private readonly ILog log = LogManager.GetLogger(typeof(AnalyticsStreamOnEdgeViewModel));
        
        private bool disposed;
        public AnalyticsStreamOnEdgeViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;
            SetInitialPropertyValue(() => AnalyticsStreamOnEdge, () => null);
            SetInitialPropertyValue(() => EnabledAnalyticsTypes, () => new ObservableCollection<string>());
            SetInitialPropertyValue(() => AreAnalyticsTypesAvailable, false);
            // Runs when a new collection is assigned to EnabledAnalyticsTypes, not when items are
            // added to the current one. For that reason the update method assigns a fresh
            // collection each time.
            GetPropertyMetadata(() => EnabledAnalyticsTypes).OnChanged(pvc =>
                {
                    // EnabledAnalyticsTypesStr is computed and has no stored value, so its change
                    // is raised by hand here.
                    OnPropertyChanged(() => EnabledAnalyticsTypesStr);
                    AreAnalyticsTypesAvailable = (EnabledAnalyticsTypes.Count > 0);
                });
            // Watching the culture lets the translated names be rebuilt without calling Initialize
            // again.
            PropertyObserver.For(this)
                .Observe(vm => vm.SelectedCulture)
                .Changed += (s,e) =>
                    {
                        updateEnabledAnalyticsTypes();
                    };
        }

        public override void Initialize(IStream stream, IFrameBufferPlayer player)
        {
            base.Initialize(stream, player);
            // The as cast gives null when the stream is not an edge analytics stream, and the
            // update then yields an empty list.
            AnalyticsStreamOnEdge = Stream as IAnalyticsStreamOnEdge;
            updateEnabledAnalyticsTypes();
        }

        public IAnalyticsStreamOnEdge AnalyticsStreamOnEdge
        {
            get { return GetPropertyValue(() => AnalyticsStreamOnEdge); }
            protected set { SetPropertyValue(() => AnalyticsStreamOnEdge, value); }
        }

        public ObservableCollection<string> EnabledAnalyticsTypes
        {
            get { return GetPropertyValue(() => EnabledAnalyticsTypes); }
            protected set { SetPropertyValue(() => EnabledAnalyticsTypes, value); }
        }

        /// <summary>
        /// Joins the names with a comma and a space: ["A", "B", "C"] gives "A, B, C", one entry is
        /// returned as is, and an empty list gives the localized none text.
        /// </summary>
        public string EnabledAnalyticsTypesStr
        {
            get
            {
                if (EnabledAnalyticsTypes.Count == 0)
                {
                    return Strings.NoneFemale;
                }
                if (EnabledAnalyticsTypes.Count == 1)
                {
                    return EnabledAnalyticsTypes[0];
                }
                // Aggregate without a seed throws on an empty sequence, and the count checks above
                // rule that case out.
                return EnabledAnalyticsTypes.Aggregate((total, next) => total + ", " + next);
            }
        }

        public bool AreAnalyticsTypesAvailable
        {
            get { return GetPropertyValue(() => AreAnalyticsTypesAvailable); }
            protected set { SetPropertyValue(() => AreAnalyticsTypesAvailable, value); }
        }

        /// <summary>
        /// Keeps the enabled types in their source order, each using the resource string
        /// "Analytics_" plus its name in the selected culture when one exists.
        /// </summary>
        private void updateEnabledAnalyticsTypes()
        {
            List<string> channelList = new List<string>();

            // With no edge stream, the ?. skips the whole chain and channelList stays empty. The
            // collection then becomes empty and AreAnalyticsTypesAvailable becomes false.
            AnalyticsStreamOnEdge?.AnalyticTypes
                .Where(it => it.IsEnabled)
                .ForEach(it =>
                {
                    // Try to get a translation for the analytics type; if there's no translation,
                    // just use the default name for the analytics type.
                    string enabledType = it.Name;
                    try
                    {
                        // For a type named X this looks up "Analytics_X"; a missing or empty
                        // resource keeps the raw name X.
                        string analyticsTypeName = Strings.ResourceManager.GetString("Analytics_" + it.Name, SelectedCultureInfo);
                        if (!string.IsNullOrEmpty(analyticsTypeName))
                        {
                            enabledType = analyticsTypeName;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        // A failed lookup is logged and the raw name is still added below, so one
                        // bad entry does not drop the others.
                        log.Error(string.Format("Error while trying to find a string named \"Analytics_{0}\"", it.Name), ex);
                    }
                    channelList.Add(enabledType);
                });

            // Assigning a new collection, rather than filling the old one, is what triggers the
            // change handler set up in the constructor.
            EnabledAnalyticsTypes = new ObservableCollection<string>(channelList);
        }

        protected override void Dispose(bool disposing)
        {
			if (!disposed)
			{
				disposed = true;
			}

			base.Dispose(disposing);
        }
    }
}
