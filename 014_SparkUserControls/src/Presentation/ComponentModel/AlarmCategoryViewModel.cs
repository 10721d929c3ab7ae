/*
 * Wraps one alarm category as a selectable list entry whose values live in the base class's
 * property store. The constructor seeds Category as null, IsSelected as false and Name as empty.
 * Initialize then fills Category and Name from the given category. Dispose only sets a local flag
 * before handing on to the base.
 */
using log4net;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class AlarmCategoryViewModel : AbstractViewModel
    {
        private bool disposed;

        public AlarmCategoryViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            disposed = false;
            // Category is seeded through a delegate that returns null, while the other two
            // properties take plain values.
            SetInitialPropertyValue(() => Category, () => null);
            SetInitialPropertyValue(() => IsSelected, false);
            SetInitialPropertyValue(() => Name, "");
        }

        /// <summary>
        /// Copies the name once, so a later change to the category's Name does not show here until
        /// this is called again. alarmCategory must not be null, because its Name is read directly.
        /// </summary>
        public void Initialize(IAlarmsCategoriesRepositoryCategory alarmCategory)
        {
            Category = alarmCategory;
            Name = alarmCategory.Name;
        }

        public IAlarmsCategoriesRepositoryCategory Category
        {
            get { return GetPropertyValue(() => Category); }
            set { SetPropertyValue(() => Category, value); }
        }

        /// <summary>
        /// Holds the selection state for the view; nothing in this class reads it.
        /// </summary>
        public bool IsSelected
        {
            get { return GetPropertyValue(() => IsSelected); }
            set { SetPropertyValue(() => IsSelected, value); }
        }
        
        public string Name
        {
            get { return GetPropertyValue(() => Name); }
            set { SetPropertyValue(() => Name, value); }
        }

        /// <summary>
        /// The flag marks the object as disposed but frees nothing of its own. base.Dispose runs on
        /// every call, including repeated ones.
        /// </summary>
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
