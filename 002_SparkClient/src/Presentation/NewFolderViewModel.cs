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
  using System;
  using RC.ComponentModel.Windows.Input;
  using Spark.Utils;
  using Spark.Utils.Services;
  using System.Windows.Input;
  using Spark.DAL;

  public class NewFolderViewModel : AbstractDockableViewModel, ICanBeValidated
  {

    /// <summary>The log for reporting trace and debug information.</summary>
    private static readonly ILog log =
      LogManager.GetLogger(typeof(NewFolderViewModel));


    private IClientSdk clientSdk;

    private IFolder parentFolder;

    private IDirectoryServiceModule parentDirectoryServiceModule;

    /// <summary>Initializes a new instance of the <see cref="NewFolderViewModel" /> class.</summary>
    /// <param name="broker">The message broker.</param>
    /// <param name="dispatcher">The dispatcher.</param>
    /// <param name="systemTouchSupported">to detect if system is touch-supported.</param>
    public NewFolderViewModel(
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
    /// <summary>Gets a value indicating whether add folder to repository can be called.</summary>
    /// <value>true if this instance can add folder, false if not.</value>
    public bool CanAddFolderToRepository
    {
      get { return true; }
    }

    // <summary>
    // Initializes the specified parent folder uid.
    // </summary>
    // <param name="parentUid">The parent folder uid.</param>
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
    }

    /// <summary>Adds the folder to repository and close View.</summary>
    public void AddFolderToRepository()
    {
      try
      {
        if (this.Validate(ValidationBehavior.Immediate))
        {
          this.ShowValidationErrors = false;

          IFolder folder = null;
          

          if (parentFolder != null)
          {
            folder = this.parentFolder.CreateFolder(Name);
          }
          else if (parentDirectoryServiceModule != null)
          {
            folder = this.parentDirectoryServiceModule.CreateFolder(Name);
          }

          if (folder != null)
          {
            this.broker.Broadcast(this, new NewFolderAdded(folder));

            this.broker.Broadcast(this, new CloseViewRequest(this));
          }
          else
          {
            this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(
              HW.FailedToAddNewFolderToConfiguration,
              HW.Error, 
              MessageBoxButton.OK, 
              MessageBoxImage.Stop));

            log.Error(HW.FailedToAddNewFolderToConfiguration);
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
          HW.FailedToAddNewFolderToConfiguration,
          HW.Error,
          MessageBoxButton.OK,
          MessageBoxImage.Stop));

        log.Error(HW.FailedToAddNewFolderToConfiguration, e);
      }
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
      VM::IValidator<NewFolderViewModel> nameValidator = new Topics.Radical.Validation.ValidatorBaseFactory().CreateValidator<NewFolderViewModel>()
        .AddRule(vm => vm.Name, ctx => string.IsNullOrWhiteSpace(ctx.Entity.Name) ? VM::RuleEvaluation.Invalid : VM::RuleEvaluation.Valid, HW.NameCannotBeEmpty)
        .AddRule(vm => vm.Name, ctx =>
        {
          if (this.parentFolder != null)
          {
            if (this.parentFolder.Folders.Any(f => f.Name.IgnoreCaseEquals(ctx.Entity.Name)))
            {
              return VM::RuleEvaluation.Invalid;
            }
            return VM::RuleEvaluation.Valid;
          }
          else if (this.parentDirectoryServiceModule != null)
          {
            if (this.parentDirectoryServiceModule.Folders.Any(f => f.Name.IgnoreCaseEquals(ctx.Entity.Name)))
            {
              return VM::RuleEvaluation.Invalid;
            }
            return VM::RuleEvaluation.Valid;
          }
          return VM::RuleEvaluation.Valid;
        }, 
        ctx =>
          String.Format(HW.InFolderNamedXAlreadyExistsAFolderNamedY, parentFolder != null ? parentFolder.Name : ctx.Entity.Name.Trim() + "'s parent", ctx.Entity.Name.Trim()));
  
      return new EntityValidationService<NewFolderViewModel>(this, nameValidator);
    }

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
