/*
 * Backs a dockable view where the user names a new map folder and adds it under a parent.
 * Initialize must run first: it asks the client SDK for the active directory service module and
 * looks up the parent folder by uid, storing both in fields that the validation rules and
 * AddMapFolderToRepository read later. The name must not be blank and must not match an existing
 * sibling. The folder is then created on the parent folder if one was found, otherwise on the
 * module. Success and the close request go out over the message broker; errors are broadcast as
 * message boxes and also logged.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Interop;
using Spark.Localization;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Services;

using log4net;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.ComponentModel.Validation;
using Topics.Radical.Validation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Topics.Radical.Windows.Presentation.Services.Validation;
using Topics.Radical.ComponentModel.Windows.Input;
using ValidationBehavior = Topics.Radical.Windows.Presentation.ComponentModel.ValidationBehavior;
using Spark.Client.Presentation.VideoMaps;

namespace Spark.Client.Presentation.VideoMaps
{
    public class NewMapFolderViewModel : AbstractDockableViewModel, ICanBeValidated
    {
        #region Private Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(NewMapFolderViewModel));

        /// <summary>
        /// Created once per instance from the factory; only Initialize uses it, to reach the active
        /// directory service module.
        /// </summary>
        private IClientSdk clientSdk;
        /// <summary>
        /// Null until Initialize sets it, and also when FindMapFolder returns null; in that case
        /// creation and the duplicate check use parentDirectoryServiceModule instead.
        /// </summary>
        private IMapFolder parentFolder;
        /// <summary>
        /// Set only when a module is online. If this and parentFolder are both null, the duplicate
        /// rule passes and AddMapFolderToRepository ends in the error message.
        /// </summary>
        private IDirectoryServiceModule parentDirectoryServiceModule;

        #endregion

        #region Constructor

        public NewMapFolderViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IClientSdkFactory clientSdkFactory,
            ICommonSettingsFactory commonSettingsFactory) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            clientSdk = clientSdkFactory.Create();
            parentFolder = null;
            parentDirectoryServiceModule = null;

            // Starts Name as an empty string, which the non-blank rule rejects until the user
            // types a name.
            this.SetInitialPropertyValue(() => this.Name, string.Empty);
        }

        /// <summary>
        /// Initialize the view-model
        /// </summary>
        /// <param name="parentUid">The uid of the parent folder if such a folder exists. Otherwise empty guid</param>
        public void Initialize(Guid parentUid)
        {
            //Set to local service module
            IDirectoryServiceModule local = clientSdk.GetActiveDirectoryServiceModule();
            // With no module online the two fields keep their previous values, so a later add may
            // have nothing to create on and then reports failure.
            if (local != null)
            {
                // The module is stored even when this lookup returns null, so the folder can still
                // be created on the module.
                parentFolder = local.FindMapFolder(parentUid);
                parentDirectoryServiceModule = local;
            }
            else
            {
                var msg = new ShowMetroMessageBoxInsideWindow(Strings.CannotEnterSetupBecauseNoDirectoryServiceModuleIsOnLine, Strings.Error, MessageBoxButton.OK,
                                                                                System.Windows.MessageBoxImage.Warning);
                this.broker.Broadcast(this, msg);
                log.Error("No directory service module is online");
            }
            // Runs on both branches, clearing any name left from an earlier use of this instance.
            this.Name = string.Empty;
        }

        #endregion

        #region PROPERTIES

        public string Name
        {
            get { return this.GetPropertyValue(() => this.Name); }
            set { this.SetPropertyValue(() => this.Name, value); }
        }

        public bool ShowValidationErrors
        {
            get { return this.GetPropertyValue(() => ShowValidationErrors); }
            // Only AddMapFolderToRepository changes it, setting it after a failed validation, so
            // errors are not shown before the first attempt.
            private set { this.SetPropertyValue(() => ShowValidationErrors, value); }
        }

        #endregion

        #region COMMANDS

        #region AddMapFolderToRepository

        public bool CanAddMapFolderToRepository
        {
            // Always enabled; bad input is caught by validation inside AddMapFolderToRepository
            // instead.
            get { return true; }
        }

        public void AddMapFolderToRepository()
        {
            try
            {
                // Runs the two Name rules from GetValidationService; on failure the view stays
                // open and its errors are shown.
                if (this.Validate(ValidationBehavior.AllChecks))
                {
                    this.ShowValidationErrors = false;

                    IMapFolder newMapFolder = null;
                    // The parent folder wins over the module. With neither set, newMapFolder stays
                    // null and the error branch below runs.
                    if (parentFolder != null)
                    {
                        newMapFolder = parentFolder.CreateMapFolder(Name);
                    }
                    else if (parentDirectoryServiceModule != null)
                    {
                        newMapFolder = parentDirectoryServiceModule.CreateMapFolder(Name);
                    }

                    if (newMapFolder != null)
                    {
                        // inform subscribers that we have added a new folder
                        broker.Broadcast(this, new NewMapFolderAdded(newMapFolder));

                        //Close this view
                        broker.Broadcast(this, new CloseViewRequest(this));
                    }
                    else
                    {
                        // inform user there has been an error
                        var msg = new ShowMetroMessageBoxInsideWindow(Strings.FailedToAddNewQuadToConfiguration, Strings.Error, MessageBoxButton.OK,
                                                                      System.Windows.MessageBoxImage.Error);
                        this.broker.Broadcast(this, msg);
                        log.Error(Strings.FailedToAddNewQuadToConfiguration);
                    }
                }
                else
                {
                    this.ShowValidationErrors = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from validation, creation or the broadcasts ends here with the
                // same message, plus the exception in the log; the view stays open.
                var msg = new ShowMetroMessageBoxInsideWindow(Strings.FailedToAddNewQuadToConfiguration, Strings.Error, MessageBoxButton.OK,
                                                              System.Windows.MessageBoxImage.Error);
                this.broker.Broadcast(this, msg);
                log.Error(Strings.FailedToAddNewQuadToConfiguration, ex);
            }
        }

        #endregion

        #region CloseWindow

        public bool CanCloseWindow
        {
            get { return true; }
        }

        /// <summary>
        /// Escape closes the view through the same request used after a successful add, and creates
        /// nothing.
        /// </summary>
        [KeyBinding(Key.Escape)]
        public void CloseWindow()
        {
            this.broker.Broadcast(this, new CloseViewRequest(this));
        }

        #endregion

        #endregion

        #region VALIDATION

        /// <summary>
        /// Gets the validation service which is responsible for validating the entity.
        /// </summary>
        /// <returns>The validation service associated to the view-model.</returns>
        /// <remarks>
        /// On every property value changed, the validation service is invoked and the rules applied are checked.
        /// </remarks>
        protected override IValidationService GetValidationService()
        {
            // The rule lambdas read parentFolder and parentDirectoryServiceModule each time they
            // are evaluated, not when they are built, so they see what Initialize stored.
            var validator =
                new ValidatorBaseFactory()
                    .CreateValidator<NewMapFolderViewModel>()
                    .AddRule(vm => vm.Name, ctx => (string.IsNullOrWhiteSpace(ctx.Entity.Name)) ? RuleEvaluation.Invalid : RuleEvaluation.Valid, Strings.NameCannotBeEmpty)
                    .AddRule(vm => vm.Name, ctx =>
                    {
                        // Compares the untrimmed Name, through IgnoreCaseEquals, with the sibling
                        // folders of whichever parent AddMapFolderToRepository would use. The
                        // error text names the parent folder or, without one, the trimmed name
                        // plus "'s parent": Name " Maps " gives "Maps's parent" and "Maps".
                        if (parentFolder != null)
                        {
                            if (parentFolder.MapFolders.Any(f => f.Name.IgnoreCaseEquals(ctx.Entity.Name)))
                            {
                                return RuleEvaluation.Invalid;
                            }
                            return RuleEvaluation.Valid;
                        }
                        if (parentDirectoryServiceModule != null)
                        {
                            if (parentDirectoryServiceModule.MapFolders.Any(f => f.Name.IgnoreCaseEquals(ctx.Entity.Name)))
                            {
                                return RuleEvaluation.Invalid;
                            }
                            return RuleEvaluation.Valid;
                        }
                        return RuleEvaluation.Valid;
                    }, ctx => string.Format(Strings.InFolderNamedXAlreadyExistsAFolderNamedY, parentFolder != null ? parentFolder.Name : ctx.Entity.Name.Trim() + "'s parent", ctx.Entity.Name.Trim()))
                    ;

            return new EntityValidationService<NewMapFolderViewModel>(this, validator);
        }

        #endregion

        #region Interface ICanBeValidated

        /// <summary>
        /// These explicit interface members forward to the base class, so callers holding
        /// ICanBeValidated run the same rules and receive the same Validated event.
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

        #endregion
    }
}
