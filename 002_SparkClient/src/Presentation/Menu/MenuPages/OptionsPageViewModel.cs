using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Observers;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.Utils;
using Spark.Utils.Messaging;
using Spark.Utils.MVVM;
using Spark.Utils.Services;

namespace Spark.Client.Presentation.Menu.MenuPages
{
    /// <summary>
    /// The options page of the main menu: the language of the client and the control keyboard of the tiles. A choice
    /// is kept in the common settings and sent to the view models (CultureChanged, SelectedControlKeyboardChanged).
    /// </summary>
    public class OptionsPageViewModel : AbstractViewModel
    {
        private bool disposed;

        public OptionsPageViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.disposed = false;

            var languages = GetLanguages();
            SetInitialPropertyValue(() => Languages, languages);
            SetInitialPropertyValue(() => SelectedLanguage, languages.FirstOrDefault(c => c.Name == SelectedCulture));
            SetInitialPropertyValue(() => ControlKeyboardOptions,
                viewModelResolver.GetViewModel<ControlKeyboardOptionsViewModel>(vm => vm.Initialize(commonSettings.ControlKeyboardUid)));

            GetPropertyMetadata(() => SelectedLanguage).OnChanged(pvc =>
            {
                if (pvc.NewValue != null)
                {
                    commonSettings.SelectedCulture = pvc.NewValue.Name;
                    commonSettings.Save();
                    broker.Broadcast(this, new CultureChanged(pvc.NewValue.Name));
                }
            });

            PropertyObserver.For(ControlKeyboardOptions).Observe(m => m.SelectedControlKeyboardVM).Changed += (m, p) =>
            {
                var selected = ControlKeyboardOptions.SelectedControlKeyboardVM;
                var uid = selected != null ? selected.InstanceUid : Guid.Empty;
                if (uid != commonSettings.ControlKeyboardUid)
                {
                    commonSettings.ControlKeyboardUid = uid;
                    commonSettings.Save();
                    broker.Broadcast(this, new SelectedControlKeyboardChanged(uid));
                }
            };
        }

        /// <summary>
        /// The cultures the client has resources for: en-US (Spark.Localization's own resources) and each culture
        /// folder beside Spark.Localization that holds its satellite resources.
        /// </summary>
        private static IList<CultureInfo> GetLanguages()
        {
            var folder = Path.GetDirectoryName(typeof(Strings).Assembly.Location);
            return new[] { ENGLISH_US }
                .Concat(System.IO.Directory.GetDirectories(folder).Select(Path.GetFileName)
                    .Where(name => File.Exists(Path.Combine(folder, name, "Spark.Localization.resources.dll"))))
                .Distinct()
                .Select(CultureInfo.GetCultureInfo)
                .ToList();
        }

        public IList<CultureInfo> Languages
        {
            get { return GetPropertyValue(() => Languages); }
            private set { SetPropertyValue(() => Languages, value); }
        }

        public CultureInfo SelectedLanguage
        {
            get { return GetPropertyValue(() => SelectedLanguage); }
            set { SetPropertyValue(() => SelectedLanguage, value); }
        }

        public ControlKeyboardOptionsViewModel ControlKeyboardOptions
        {
            get { return GetPropertyValue(() => ControlKeyboardOptions); }
            private set { SetPropertyValue(() => ControlKeyboardOptions, value); }
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    ControlKeyboardOptions.Dispose();
                }
                this.disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
