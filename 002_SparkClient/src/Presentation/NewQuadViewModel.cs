using System;
using System.ComponentModel;
using System.Linq;
using Topics.Radical.Windows.Presentation.Services.Validation;
using HW = Spark.Localization.Strings;
using VM = Topics.Radical.ComponentModel.Validation;
using RC = Topics.Radical;

namespace Spark.Client.Presentation
{
  using log4net;
  using Messaging;
  using Microsoft.Practices.ServiceLocation;
  using RC.Windows.Presentation.ComponentModel;
  using RC.Windows.Presentation.Messaging;
  using Sdk;
  using System.Windows;
  using UserControls;
  using UserControls.Messaging;
  using Spark.Utils.Extensions;
  using RC.ComponentModel.Messaging;
  using RC.ComponentModel.Windows.Input;
  using Spark.Utils;
  using Spark.Utils.Services;
  using System.Windows.Input;
  using Spark.DAL;

  public class NewQuadViewModel : AbstractViewModel, ICanBeValidated
  {

    /// <summary>The log for reporting trace and debug information.</summary>
    private static readonly ILog log =
      LogManager.GetLogger(typeof(NewQuadViewModel));


    private readonly IClientSdk clientSdk;

    private IFolder parentFolder;

    private IDirectoryServiceModule parentDirectoryServiceModule;

    /// <summary>Initializes a new instance of the <see cref="NewQuadViewModel" /> class.</summary>
    /// <param name="broker">The message broker.</param>
    /// <param name="dispatcher">The dispatcher.</param>
    /// <param name="systemTouchSupported">to detect if system is touch-supported.</param>
    public NewQuadViewModel(
      IMessageBroker broker,
      ISmartDispatcher dispatcher,
      ISystemTouchSupported systemTouchSupported,
      IClientSdkFactory clientSdkFactory,
      ICommonSettingsFactory commonSettingsFactory)
      : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
    {
      this.clientSdk = clientSdkFactory.Create();
      this.parentFolder = null;
      this.parentDirectoryServiceModule = null;
      this.SetInitialPropertyValue(() => Name, string.Empty);
      this.SetInitialPropertyValue(() => Rows, (ushort)1);
      this.SetInitialPropertyValue(() => Columns, (ushort)1);
    }

    #region Presentation Properties

    /// <summary>
    /// Gets or sets name value.
    /// </summary>
    public string Name
    {
      get { return GetPropertyValue(() => Name); }
      set { SetPropertyValue(() => Name, value); }
    }

    /// <summary>
    /// Gets or sets the number of rows
    /// </summary>
    public ushort Rows
    {
      get { return GetPropertyValue(() => Rows); }
      set { SetPropertyValue(() => Rows, value); }
    }

    /// <summary>
    /// Gets or sets the number of columns
    /// </summary>
    public ushort Columns
    {
      get { return GetPropertyValue(() => Columns); }
      set { SetPropertyValue(() => Columns, value); }
    }

    /// <summary>Gets a value indicating whether to show validation errors.</summary>
    /// <value>
    /// true to show validation errors, false to hide them.
    /// </value>
    public bool ShowValidationErrors
    {
      get { return this.GetPropertyValue(() => this.ShowValidationErrors); }
      private set { this.SetPropertyValue(() => this.ShowValidationErrors, value); }
    }

    #endregion

    #region Methods
    /// <summary>Gets a value indicating whether add quad to repository can be called.</summary>
    /// <value>true if this instance can add quad, false if not.</value>
    public bool CanAddQuadToRepository
    {
      get { return true; }
    }

    /// <summary>
    /// Initializes the specified parent folder identifier.
    /// </summary>
    /// <param name="parentUid">The parent folder identifier.</param>
    public void Initialize(Guid parentUid)
    {
      IDirectoryServiceModule ds = this.clientSdk.GetActiveDirectoryServiceModule();

      if (ds != null)
      {
        this.parentFolder = ds.FindFolder(parentUid);
        this.parentDirectoryServiceModule = ds;
      }
      else
      {
        ShowMetroMessageBoxInsideWindow message = new ShowMetroMessageBoxInsideWindow(
          HW.CannotEnterSetupBecauseNoDirectoryServiceModuleIsOnLine,
          HW.Error,
          MessageBoxButton.OK,
          MessageBoxImage.Warning);

        this.broker.Broadcast(this, message);

        log.Error("No directory service module is online");
      }
      Name = string.Empty;
      Rows = 1;
      Columns = 1;
    }

    /// <summary>Adds the quad to repository and close View.</summary>
    public void AddQuadToRepository()
    {
      try
      {
        if (this.Validate(ValidationBehavior.Immediate))
        {
          this.ShowValidationErrors = false;

          IQuad quad = null;

          QuadFormats format = QuadFormats.MatrixFitSquare;
          
          if (parentFolder != null)
          {
            quad = this.parentFolder.CreateQuad(Name, Rows, Columns, format);
          }
          else if (parentDirectoryServiceModule != null)
          {
            quad = this.parentDirectoryServiceModule.CreateQuad(Name, Rows, Columns, format);
          }
              
          if (quad != null)
          {
            this.broker.Broadcast(this, new NewQuadAdded(quad));
            this.broker.Broadcast(this, new CloseViewRequest(this));
          }
          else
          {
            this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(HW.FailedToAddNewQuadToConfiguration, 
              HW.Error,
              MessageBoxButton.OK, 
              MessageBoxImage.Stop));

            log.Error(HW.FailedToAddNewQuadToConfiguration);
          }
        }
        else
        {
          this.ShowValidationErrors = true;
        }
      }
      catch (Exception e)
      {
        this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(
          HW.FailedToAddNewQuadToConfiguration,
          HW.Error, 
          MessageBoxButton.OK, 
          MessageBoxImage.Stop));

        log.Error(HW.FailedToAddNewQuadToConfiguration, e);
      }
    }
    #endregion

    #region Commands

    /// <summary>Determines whether this instance can close this window.</summary>
    /// <returns><c>true</c> if this instance can close the window; otherwise, <c>false</c >.</returns>
    public bool CanCloseWindow
    {
      get { return true; }
    }

    /// <summary>Closes this window.</summary>
    [KeyBinding(Key.Escape)]
    public void CloseWindow()
    {
      this.broker.Broadcast(this, new CloseViewRequest(this));
    }

    #endregion

    #region IDataErrorInfo Members

    /// <summary>
    /// Returns a validator that will be used to validate this instance.
    /// </summary>
    /// <returns>
    /// Returns a validator that will be used to validate this instance.
    /// </returns>
    protected override IValidationService GetValidationService()
    {
      VM::IValidator<NewQuadViewModel> nameValidator = new Topics.Radical.Validation.ValidatorBaseFactory().CreateValidator<NewQuadViewModel>()
        .AddRule(vm => vm.Name, ctx => string.IsNullOrWhiteSpace(ctx.Entity.Name) ? VM::RuleEvaluation.Invalid : VM::RuleEvaluation.Valid, HW.NameCannotBeEmpty)
        .AddRule(vm => vm.Name, ctx =>
        {
          if (this.parentFolder != null)
          {
            if (this.parentFolder.Quads.Any(q => q.Name.IgnoreCaseEquals(ctx.Entity.Name)))
            {
              return VM::RuleEvaluation.Invalid;
            }
            return VM::RuleEvaluation.Valid;
          }
          else if (this.parentDirectoryServiceModule != null)
          {
            if (this.parentDirectoryServiceModule.Quads.Any(q => q.Name.IgnoreCaseEquals(ctx.Entity.Name)))
            {
              return VM::RuleEvaluation.Invalid;
            }
            return VM::RuleEvaluation.Valid;
          }
          return VM::RuleEvaluation.Valid;
        }, HW.AQuadWithThisNameAlreadyExists)
        .AddRule(vm => vm.Rows, ctx => ctx.Entity.Rows == 0 ? VM::RuleEvaluation.Invalid : VM::RuleEvaluation.Valid, String.Format(HW.MustBeGreaterThenZero, HW.Rows))
        .AddRule(vm => vm.Columns, ctx => ctx.Entity.Columns == 0 ? VM::RuleEvaluation.Invalid : VM::RuleEvaluation.Valid, String.Format(HW.MustBeGreaterThenZero, HW.Columns));
    
      return new EntityValidationService<NewQuadViewModel>(this, nameValidator);
    }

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
      add
      {
        base.Validated += value;
      }
      remove
      {
        base.Validated -= value;
      }
    }
    #endregion

  }
}
