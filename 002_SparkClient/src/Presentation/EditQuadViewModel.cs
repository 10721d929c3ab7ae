/*
 * Backs an edit dialog for a quad's name and its grid size in rows and columns. Initialize gets
 * the active directory service module from the SDK, finds the parent folder and copies the quad's
 * values into the properties, or uses defaults when no quad is given. With no module online, it
 * broadcasts a warning box and logs the error instead. The validation rules require a non-blank
 * name, unique without regard to case among the folder's or module's quads, and rows and columns
 * above zero. UpdateQuadInRepository validates, writes the values back, removes tiles outside the
 * new grid, then broadcasts change notices and a close request.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

using log4net;

using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.ComponentModel.Validation;
using Topics.Radical.ComponentModel.Windows.Input;
using Topics.Radical.Linq;
using Topics.Radical.Validation;

using Topics.Radical.Windows.Input;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Topics.Radical.Windows.Presentation.Services.Validation;

using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.UserControls;
using Spark.UserControls.Messaging;

using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Services;


using Spark.Localization;

namespace Spark.Client.Presentation
{
    public class EditQuadViewModel : AbstractViewModel, ICanBeValidated, IDataErrorInfo
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(EditQuadViewModel));

        private readonly IClientSdk clientSdk;
        /// <summary>
        /// These three fields are set only by Initialize and stay null if no directory service
        /// module is online.
        /// </summary>
        private IFolder parentFolder;
        private IDirectoryServiceModule parentDirectoryServiceModule;
        private IQuad quad;

        public EditQuadViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IClientSdkFactory clientSdkFactory,
            ICommonSettingsFactory commonSettingsFactory) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.clientSdk = clientSdkFactory.Create();
            this.parentFolder = null;
            this.parentDirectoryServiceModule = null;
            this.quad = null;

            this.SetInitialPropertyValue(() => this.Name, string.Empty);
            // Zero rows and columns fail the positive-size rules until Initialize sets real
            // values.
            this.SetInitialPropertyValue(() => this.Rows, (ushort)0);
            this.SetInitialPropertyValue(() => this.Columns, (ushort)0);
        }

        public void Initialize(Guid parentUid, IQuad quad)
        {
            var directoryServiceModule = this.clientSdk.GetActiveDirectoryServiceModule();
            if (directoryServiceModule != null)
            {
                // If this gives no folder, the uniqueness rule checks the module's own quads
                // instead.
                this.parentFolder = directoryServiceModule.FindFolder(parentUid);
                this.parentDirectoryServiceModule = directoryServiceModule;
                this.quad = quad;

                if (this.quad != null)
                {
                    this.Name = this.quad.Name;
                    this.Rows = this.quad.Rows;
                    this.Columns = this.quad.Columns;
                }
                else
                {
                    this.Name = string.Empty;
                    // A new quad starts as a one-by-one grid with an empty name, which the name
                    // rule rejects until the user enters one.
                    this.Rows = 1;
                    this.Columns = 1;
                }
            }
            else //No DS - no work
            {
                var showMetroMessageBoxInsideWindow = new ShowMetroMessageBoxInsideWindow(
                    Strings.CannotEnterSetupBecauseNoDirectoryServiceModuleIsOnLine,
                    Strings.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Warning);

                broker.Broadcast(this, showMetroMessageBoxInsideWindow);

                log.Error("No directory service module is online");
            }
        }

        #region ICanBeValidated support

        protected override IValidationService GetValidationService()
        {
            var validatorFactory = new ValidatorBaseFactory();

            var validator = validatorFactory.CreateValidator<EditQuadViewModel>()
                .AddRule(vm => vm.Name,
                    context => string.IsNullOrWhiteSpace(context.Entity.Name) ? RuleEvaluation.Failed : RuleEvaluation.Succeeded, Strings.NameCannotBeEmpty)
                .AddRule(vm => vm.Name,
                    context =>
                    {
                        if (this.parentFolder != null)
                        {
                            // The quad being edited is skipped by Uid, so keeping its current name
                            // is not a clash; with no quad, every quad with the same name counts.
                            if (this.parentFolder.Quads.Any(q => (context.Entity.quad == null || q.Uid != context.Entity.quad.Uid) && q.Name.IgnoreCaseEquals(context.Entity.Name)))
                            {
                                return RuleEvaluation.Failed;
                            }

                            return RuleEvaluation.Succeeded;
                        }
                        // Reached only when there is no parent folder, so uniqueness is checked
                        // against the module's quads.
                        if (this.parentDirectoryServiceModule != null)
                        {
                            if (this.parentDirectoryServiceModule.Quads.Any(q => (context.Entity.quad == null || q.Uid != context.Entity.quad.Uid) && q.Name.IgnoreCaseEquals(context.Entity.Name)))
                            {
                                return RuleEvaluation.Failed;
                            }

                            return RuleEvaluation.Succeeded;
                        }

                        // With neither a folder nor a module there is nothing to compare against,
                        // so the name passes.
                        return RuleEvaluation.Succeeded;
                    }, Strings.AQuadWithThisNameAlreadyExists)
                .AddRule(vm => vm.Rows,
                    context => (context.Entity.Rows <= 0) ? RuleEvaluation.Failed : RuleEvaluation.Succeeded, string.Format(Strings.MustBeGreaterThenZero, Strings.Rows))
                .AddRule(vm => vm.Columns,
                    context => (context.Entity.Columns <= 0) ? RuleEvaluation.Failed : RuleEvaluation.Succeeded, string.Format(Strings.MustBeGreaterThenZero, Strings.Columns));

            return new EntityValidationService<EditQuadViewModel>(this, validator);
        }

        //As the VM directly implements ICanBeValidated interface.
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
            // Forwards subscriptions to the base class event, so the explicit interface and the
            // base class share one Validated event.
            add { base.Validated += value; }
            remove { base.Validated -= value; }
        }

        #endregion

        #region Properties

        public string Name
        {
            get { return this.GetPropertyValue(() => Name); }
            set { this.SetPropertyValue(() => Name, value); }
        }

        public ushort Rows
        {
            get { return this.GetPropertyValue(() => Rows); }
            set { this.SetPropertyValue(() => Rows, value); }
        }

        public ushort Columns
        {
            get { return this.GetPropertyValue(() => Columns); }
            set { this.SetPropertyValue(() => Columns, value); }
        }

        public bool ShowValidationErrors
        {
            get { return this.GetPropertyValue(() => ShowValidationErrors); }
            private set { this.SetPropertyValue(() => ShowValidationErrors, value); }
        }
        #endregion


        public bool CanCloseWindow
        {
            get { return true; }
        }

        [KeyBinding(Key.Escape)]
        public void CloseWindow()
        {
            broker.Broadcast(this, new CloseViewRequest(this));
        }

        public bool CanUpdateQuadInRepository
        {
            get { return true; }
        }

        public void UpdateQuadInRepository()
        {
            try
            {
                // On failure, this also raises the validation errors so the bound view can show
                // them.
                if (this.Validate(ValidationBehavior.TriggerValidationErrorsOnFailure))
                {
                    this.quad.Name = this.Name;
                    this.quad.Rows = this.Rows;
                    this.quad.Columns = this.Columns;

                    //Remove the quad tile where there are outside the matrix.
                    var matrixMax = this.quad.Rows * this.quad.Columns;
                    this.quad.Tiles.Where(t => t.Index > matrixMax - 1).ForEach(t => this.quad.RemoveTile(t) );

                    this.ShowValidationErrors = false;

                    // The change notices go out before the close request, so listeners see the
                    // updated quad while the dialog is still open.
                    broker.Broadcast(this, new QuadModified(this.quad));
                    broker.Broadcast(this, new HierarchicalItemChanged(this.quad));

                    broker.Broadcast(this, new CloseViewRequest(this));
                }
                else
                {
                    // The dialog stays open with the errors shown, and nothing is written to the
                    // quad.
                    this.ShowValidationErrors = true;
                }
            }
            catch (Exception ex)
            {
                // Any exception from validation, write-back or tile removal is reported in a
                // message box and logged, and the dialog stays open.
                var showMetroMessageBoxInsideWindow = new ShowMetroMessageBoxInsideWindow(
                    Strings.FailedToUpdateQuadInConfiguration,
                    Strings.Error,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);

                broker.Broadcast(this, showMetroMessageBoxInsideWindow);

                log.Error(Strings.FailedToUpdateQuadInConfiguration, ex);
            }
        }
    }
}
