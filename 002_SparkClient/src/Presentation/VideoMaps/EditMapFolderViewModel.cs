/*
 * A view model for a dialog that renames a map folder. Initialize finds the active directory
 * service module, looks up the parent folder by uid and copies the edited folder's name into Name.
 * If no module is online, it broadcasts a warning box and logs an error. Validation requires a
 * non-blank name that no other sibling folder already uses, with siblings taken from the parent
 * folder or else from the module. UpdateMapFolderInRepository validates, writes Name onto the
 * folder given to Initialize, announces the change and asks the view to close.
 */
using log4net;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Topics.Radical.ComponentModel.Validation;
using Spark.Localization;
using Topics.Radical.Validation;
using Spark.UserControls;
using Spark.Utils;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Topics.Radical.Windows.Presentation.Services.Validation;
using Spark.Utils.Services;
using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using Topics.Radical.ComponentModel.Windows.Input;
using Spark.Client.Presentation.VideoMaps;
using System.Windows;
using System.Windows.Input;
using Spark.UserControls.Messaging;
using Spark.Utils.Extensions;

namespace Spark.Client.Presentation.VideoMaps
{
    public class EditMapFolderViewModel : AbstractViewModel, ICanBeValidated, IDataErrorInfo
    {
        private readonly IClientSdk clientSdk;
        private IMapFolder parentMapFolder;
        private IDirectoryServiceModule parentDirectoryServiceModule;

        public EditMapFolderViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IClientSdkFactory clientSdkFactory,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // One SDK instance is created per view model and is used only by Initialize to reach
            // the directory service module.
            this.clientSdk = clientSdkFactory.Create();
            this.parentMapFolder = null;
            this.parentDirectoryServiceModule = null;
            this.mapFolder = null;
            this.SetInitialPropertyValue(() => this.Name, string.Empty);
        }

        public void Initialize(Guid parentUid, IMapFolder mapfolder)
        {
            var svc = this.clientSdk.GetActiveDirectoryServiceModule();
            if (svc != null)
            {
                // If this lookup gives null, the uniqueness rule falls back to the module's own
                // folder list.
                this.parentMapFolder = svc.FindMapFolder(parentUid);
                this.parentDirectoryServiceModule = svc;
                // The folder is kept by reference, so a later save renames this same object.
                this.mapFolder = mapfolder;
                if (mapFolder != null)
                {
                    this.Name = this.mapFolder.Name;
                }
                else
                {
                    this.Name = string.Empty;
                }
            }
            else
            {
                // None of the fields are assigned on this path, so the parent, the module and the
                // folder stay null.
                var msg = new ShowMetroMessageBoxInsideWindow(
                                            Strings.CannotEnterSetupBecauseNoDirectoryServiceModuleIsOnLine,
                                            Strings.Error,
                                            MessageBoxButton.OK,
                                            MessageBoxImage.Warning,
                                            0u);
                this.broker.Broadcast(this, msg);
                log.Error("No directory service module is online");
            }
        }

        protected override IValidationService GetValidationService()
        {
            // Two rules are registered on Name: the first rejects null, empty or whitespace-only
            // names, and the second rejects a name already taken by a sibling.
            var validator = new ValidatorBaseFactory().CreateValidator<EditMapFolderViewModel>()
                .AddRule(vm => vm.Name,
                ctx => string.IsNullOrWhiteSpace(ctx.Entity.Name) ?
                RuleEvaluation.Invalid : RuleEvaluation.Valid,
                Strings.NameCannotBeEmpty)
                .AddRule(vm => vm.Name,
                ctx =>
                {
                    if (parentMapFolder != null)
                    {
                        // The folder being edited is skipped by Uid, so keeping its current name
                        // passes. For example, if a sibling with another Uid is named "Roads",
                        // entering "Roads" is Invalid.
                        var equalName =
                            parentMapFolder.MapFolders.Any(
                                f =>
                                    f.Uid != ctx.Entity.mapFolder.Uid &&
                                    f.Name.IgnoreCaseEquals(ctx.Entity.Name));
                        return equalName ? RuleEvaluation.Invalid : RuleEvaluation.Valid;
                    }
                    // This list is checked only when the parent lookup failed. The error message
                    // then uses the trimmed name plus "'s parent" in place of a folder name.
                    if (parentDirectoryServiceModule != null)
                    {
                        var equalName =
                            parentDirectoryServiceModule.MapFolders.Any(
                                f =>
                                    f.Uid != ctx.Entity.mapFolder.Uid &&
                                    f.Name.IgnoreCaseEquals(ctx.Entity.Name));
                        return equalName ? RuleEvaluation.Invalid : RuleEvaluation.Valid;
                    }
                    // With neither a parent folder nor a module, there are no siblings to compare
                    // against, so any non-blank name passes.
                    return RuleEvaluation.Valid;
                },
                ctx =>
                string.Format(Strings.InFolderNamedXAlreadyExistsAFolderNamedY, parentMapFolder != null ? parentMapFolder.Name :  ctx.Entity.Name.Trim() + "'s parent", ctx.Entity.Name.Trim()));

            // The service binds the rule set to this instance, so rules read the view model's
            // current Name when they run.
            return new EntityValidationService<EditMapFolderViewModel>(this, validator);
        }

        /// <summary>
        /// The explicit interface members forward to the base implementation, so both paths share
        /// one validation state.
        /// </summary>
        bool ICanBeValidated.Validate()
        {
            return base.Validate();
        }

        bool ICanBeValidated.Validate(ValidationBehavior behavior)
        {
            return base.Validate(behavior);
        }

        event EventHandler ICanBeValidated.Validated
        {
            add { base.Validated += value; }
            remove { base.Validated -= value; }
        }

        public string Name
        {
            get
            {
                return this.GetPropertyValue(() => this.Name);
            }
            set
            {
                this.SetPropertyValue(() => this.Name, value);
            }
        }

        /// <summary>
        /// Set only by UpdateMapFolderInRepository, so errors stay hidden until the first save
        /// attempt.
        /// </summary>
        public bool ShowValidationErrors
        {
            get
            {
                return this.GetPropertyValue(() => this.ShowValidationErrors);
            }
            private set
            {
                this.SetPropertyValue(() => this.ShowValidationErrors, value);
            }
        }

        public bool CanCloseWindow
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Escape closes without saving, because nothing is written to the folder here.
        /// </summary>
        [KeyBinding(Key.Escape)]
        public void CloseWindow()
        {
            broker.Broadcast(this, new CloseViewRequest(this));
        }

        public bool CanUpdateMapFolderInRepository
        {
            get { return true; }
        }

        public void UpdateMapFolderInRepository()
        {
            try
            {
                // Save proceeds only when every Name rule passes, and a failure leaves the folder
                // untouched.
                if (Validate(ValidationBehavior.EnableOnFirstFailureAndUpdateOnEachValidate))
                {
                    ShowValidationErrors = false;
                    // The rename happens before the broadcast, so listeners that handle
                    // HierarchicalItemChanged see the new name.
                    this.mapFolder.Name = this.Name;
                    broker.Broadcast(this, new HierarchicalItemChanged(this.mapFolder));
                    broker.Broadcast(this, new CloseViewRequest(this));
                }
                else
                {
                    ShowValidationErrors = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown during validation, the rename or the broadcasts shows a
                // rename-failure box and keeps the dialog open.
                var error = new ShowMetroMessageBoxInsideWindow(
                    Spark.Localization.Strings.FailedToRenameFolder,
                    Spark.Localization.Strings.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error,
                    0u);
                broker.Broadcast(this, error);
                log.Error(Strings.FailedToAddNewQuadToConfiguration, ex);
            }
        }
        /// <summary>
        /// One logger is shared by all instances of this type.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(EditMapFolderViewModel));
        /// <summary>
        /// Null until Initialize runs with an online module, and also null when Initialize is given
        /// no folder.
        /// </summary>
        private IMapFolder mapFolder;
    }
}
