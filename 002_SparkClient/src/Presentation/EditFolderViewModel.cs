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

  public class EditFolderViewModel : AbstractViewModel, ICanBeValidated
  {

    /// <summary>The log for reporting trace and debug information.</summary>
    private static readonly ILog log =
      LogManager.GetLogger(typeof(EditFolderViewModel));


    private readonly IClientSdk clientSdk;

    private IFolder parentFolder;

    private IDirectoryServiceModule parentDirectoryServiceModule;

    private IFolder folder;

    /// <summary>Initializes a new instance of the <see cref="EditFolderViewModel" /> class.</summary>
    /// <param name="broker">The message broker.</param>
    /// <param name="dispatcher">The dispatcher.</param>
    /// <param name="systemTouchSupported">to detect if system is touch-supported.</param>
    public EditFolderViewModel(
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
      this.folder = null;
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

    /// <summary>
    /// Initializes the specified parent folder identifier.
    /// </summary>
    /// <param name="parentUid">The parent folder uid.</param>
    public void Initialize(Guid parentUid, IFolder folder)
    {
      IDirectoryServiceModule ds = this.clientSdk.GetActiveDirectoryServiceModule();

      if (ds != null)
      {
        this.parentFolder = ds.FindFolder(parentUid);
        this.parentDirectoryServiceModule = ds;
        this.folder = folder;
        if (this.folder != null)
        {
          this.Name = this.folder.Name;
        }
        else
        {
          this.Name = String.Empty;
        }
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
    }

    /// <summary>
    /// Returns a validator that will be used to validate this instance.
    /// </summary>
    /// <returns>
    /// Returns a validator that will be used to validate this instance.
    /// </returns>
    protected override IValidationService GetValidationService()
    {
      VM::IValidator<EditFolderViewModel> nameValidator = new Topics.Radical.Validation.ValidatorBaseFactory().CreateValidator<EditFolderViewModel>()
        .AddRule(vm => vm.Name, ctx => string.IsNullOrWhiteSpace(ctx.Entity.Name) ? VM::RuleEvaluation.Invalid : VM::RuleEvaluation.Valid, HW.NameCannotBeEmpty)
        .AddRule(vm => vm.Name, ctx =>
        {
          if (this.parentFolder != null)
          {
            if (this.parentFolder.Folders.Any(f => f.Uid != ctx.Entity.folder.Uid && f.Name.IgnoreCaseEquals(ctx.Entity.Name)))
            {
              return VM::RuleEvaluation.Invalid;
            }
            return VM::RuleEvaluation.Valid;
          }
          else if (this.parentDirectoryServiceModule != null)
          {
            if (this.parentDirectoryServiceModule.Folders.Any(f => f.Uid != ctx.Entity.folder.Uid && f.Name.IgnoreCaseEquals(ctx.Entity.Name)))
            {
              return VM::RuleEvaluation.Invalid;
            }
            return VM::RuleEvaluation.Valid;
          }
          return VM::RuleEvaluation.Valid;
        }, 
        ctx => 
          String.Format(HW.InFolderNamedXAlreadyExistsAFolderNamedY, this.parentFolder != null ? this.parentFolder.Name : ctx.Entity.Name.Trim() + "'s parent", ctx.Entity.Name.Trim()));
  
      return new EntityValidationService<EditFolderViewModel>(this, nameValidator);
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

    /// <summary>Gets a value indicating whether update folder in repository can be called.</summary>
    /// <value>true if this instance can update the folder, false if not.</value>
    public bool CanUpdateFolderInRepository
    {
      get { return true; }
    }

    /// <summary>Update the folder in repository and close View.</summary>
    public void UpdateFolderInRepository()
    {
      try
      {
        if (this.Validate(ValidationBehavior.Immediate))
        {
          this.ShowValidationErrors = false;

          this.folder.Name = this.Name;

          this.broker.Broadcast(this, new HierarchicalItemChanged(this.folder));

          this.broker.Broadcast(this, new CloseViewRequest(this));
        }
        else
        {
          this.ShowValidationErrors = true;
        }
      }
      catch (Exception e)
      {
        this.broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(
          HW.FailedToRenameFolder,
          HW.Error, 
          MessageBoxButton.OK, 
          MessageBoxImage.Stop));

        log.Error(HW.FailedToRenameFolder, e);
      }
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
