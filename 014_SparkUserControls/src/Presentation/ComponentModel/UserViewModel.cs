/*
 * Holds an editable copy of one user's name, password, confirmation and group, validates those
 * fields, and tracks whether they differ from the loaded user. The constructor reads the active
 * authentication module once and takes the group list and a default group name from it. Initialize
 * then loads an IUser and clears IsChanged. Each setter of an editable field queues a comparison
 * against User on the dispatcher, so IsChanged is updated asynchronously. Changing Password raises
 * a change notification for PasswordConfirm, and toggling IsSelected broadcasts an
 * IsSelectedUserChanged message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Interop;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Services;
using Topics.Radical;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.ComponentModel.Validation;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Validation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Services.Validation;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public class UserViewModel : AbstractViewModel, ICanBeValidated, System.ComponentModel.IDataErrorInfo
    {
        private bool disposed;
        /// <summary>
        /// Set once in the constructor. It supplies the group list, the default group and the user
        /// list that the duplicate-name rule searches.
        /// </summary>
        readonly IAuthenticationModule activeAuthenticationModule;

        public UserViewModel(IMessageBroker broker,
                            ISmartDispatcher dispatcher,
                            IClientSdkFactory clientSdkFactory,
                            ISystemTouchSupported systemTouchSupported,
                            ICommonSettingsFactory commonSettingsFactory)
            :base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            activeAuthenticationModule = clientSdkFactory.Create().GetActiveAuthenticationModule();

            disposed = false;

            // User starts null, and the IsChanged comparison reads User.Name, so Initialize has to
            // run before any editable field is set.
            SetInitialPropertyValue( () => User, () => null);
            SetInitialPropertyValue( () => Uid, Guid.Empty );
            SetInitialPropertyValue( () => IsChanged, false );
            SetInitialPropertyValue( () => IsSelected, false );
            SetInitialPropertyValue( () => UserName, string.Empty );
            // The module's groups are copied into a new list, so later changes to the module's
            // collection do not show up here.
            SetInitialPropertyValue( () => Groups, new List<IUsersGroup> (activeAuthenticationModule.UsersGroups) );
            SetInitialPropertyValue( () => GroupName, GetDefaultGroupName() );

            // The confirmation rule compares against Password, so PasswordConfirm is re-notified
            // whenever Password changes. The notification goes through the dispatcher.
            GetPropertyMetadata( () => Password ).OnChanged( delegate
            {
                dispatcher.SafeAccess( () => OnPropertyChanged( () => PasswordConfirm ) );
            } );

            GetPropertyMetadata( () => IsSelected ).OnChanged( delegate
            {
                // The view model itself is the sender, so a receiver can tell which user row
                // changed selection.
                broker.Broadcast( this, new IsSelectedUserChanged() );
            } );
        }
        
        /// <summary>
        /// Requires a non-null user. The setters below each queue an IsChanged evaluation that runs
        /// later on the dispatcher. The IsChanged = false at the end is therefore followed by those
        /// recomputations from the loaded values. Password is not touched here.
        /// </summary>
        public void Initialize(IUser user)
        {
            User = user;
            UserName = User.Name;
            Uid = user.Uid;

            // A user without a group is shown with the default group name rather than an empty
            // one.
            if (User.Group != null)
            {
                GroupName = User.Group.Name;
            }
            else
            {
                GroupName = GetDefaultGroupName();
            }

            IsChanged = false;
        }

        /// <summary>
        /// Used by the duplicate-name rule to exclude this user's own entry from the search.
        /// </summary>
        public Guid Uid
        {
            get { return GetPropertyValue(() => Uid); }
            set { SetPropertyValue(() => Uid, value); }
        }

        public IUser User
        {
            get { return GetPropertyValue(() => User); }
            protected set { SetPropertyValue(() => User, value); }
        }

        public bool IsChanged
        {
            get { return GetPropertyValue(() => IsChanged); }
            // Written only by Initialize and by the queued comparison in
            // EvaluateIsChangedOnDispatcher.
            private set { SetPropertyValue(() => IsChanged, value); }
        }

        public bool IsSelected
        {
            get { return GetPropertyValue(() => IsSelected); }
            set { SetPropertyValue(() => IsSelected, value); }
        }

        public string UserName
        {
            get { return GetPropertyValue(() => UserName); }
            set
            {
                // The callback queues a recomputation of IsChanged rather than setting it
                // directly.
                SetPropertyValue(() => UserName, value, delegate
                                                     {
                                                         EvaluateIsChangedOnDispatcher();
                                                     });
            }
        }

        public string Password
        {
            get { return GetPropertyValue(() => Password); }
            set
            {
                SetPropertyValue(() => Password, value, delegate
                                                            {
                                                                EvaluateIsChangedOnDispatcher();
                                                            });
            }
        }

        public string PasswordConfirm
        {
            get { return GetPropertyValue(() => PasswordConfirm); }
            set
            {
                // PasswordConfirm is not part of the IsChanged comparison. The evaluation queued
                // here reflects only name, password and group.
                SetPropertyValue(() => PasswordConfirm, value, delegate
                                                         {
                                                             EvaluateIsChangedOnDispatcher();
                                                         });
            }
        }

        public string GroupName
        {
            get { return GetPropertyValue(() => GroupName); }
            set
            {
                SetPropertyValue(()=>GroupName,value, delegate
                                                          {
                                                              EvaluateIsChangedOnDispatcher();
                                                          });
            }
        }

        /// <summary>
        /// GroupName holds the selected group's name, not the group object.
        /// </summary>
        public List<IUsersGroup> Groups
        {
            get { return GetPropertyValue(() => Groups); }
            set { SetPropertyValue(() => Groups, value); }
        }

        /// <summary>
        /// The rules read this instance's properties directly instead of going through ctx. The
        /// character and space rules return Valid for blank input, so a blank field reports only
        /// its emptiness message. For example, "" fails only PasswordCannotBeEmpty, while " abc "
        /// fails both the leading-space and the trailing-space rules.
        /// </summary>
        protected override Topics.Radical.Windows.Presentation.ComponentModel.IValidationService GetValidationService()
        {
            IValidator<UserViewModel> validator = new ValidatorBaseFactory().CreateValidator<UserViewModel>()
                .AddRule(vm => vm.UserName, delegate(ValidationContext<UserViewModel> ctx)
                {
                    if (!string.IsNullOrWhiteSpace(UserName))
                        return RuleEvaluation.Valid;

                    return RuleEvaluation.Invalid;
                }, Strings.UsernameCannotBeEmpty)
                .AddRule(vm => vm.UserName, delegate(ValidationContext<UserViewModel> ctx)  { return (!UserNameAlreadyExists(UserName)) ? RuleEvaluation.Valid : RuleEvaluation.Invalid; }, Strings.UsernameAlreadyExists)
                .AddRule(vm => vm.UserName, delegate(ValidationContext<UserViewModel> ctx)
                {
                    if (string.IsNullOrWhiteSpace(UserName))
                        return RuleEvaluation.Valid;

                    return UserName.ContainsInvalidUsernameChars() ? RuleEvaluation.Invalid : RuleEvaluation.Valid;
                }, Strings.UsernameCannotContainInvalidChars)
                .AddRule(vm => vm.Password, delegate(ValidationContext<UserViewModel> ctx)
                {
                    if (!string.IsNullOrWhiteSpace(Password))
                        return RuleEvaluation.Valid;

                    return RuleEvaluation.Invalid;
                }, Strings.PasswordCannotBeEmpty)
                .AddRule(vm => vm.Password, delegate(ValidationContext<UserViewModel> ctx)
                {
                    if (string.IsNullOrWhiteSpace(Password))
                        return RuleEvaluation.Valid;

                    // Only a literal space character is checked here. A leading tab passes this
                    // rule.
                    return Password.StartsWith(" ") ? RuleEvaluation.Invalid : RuleEvaluation.Valid;
                }, Strings.PasswordCannotStartWithSpaceChar)
                .AddRule(vm => vm.Password, delegate(ValidationContext<UserViewModel> ctx)
                {
                    if (string.IsNullOrWhiteSpace(Password))
                        return RuleEvaluation.Valid;

                    return Password.EndsWith(" ") ? RuleEvaluation.Invalid : RuleEvaluation.Valid;
                }, Strings.PasswordCannotEndWithSpaceChar)
                .AddRule(vm => vm.PasswordConfirm, delegate(ValidationContext<UserViewModel> ctx)
                {
                    // Blank confirmations are rejected even when Password is also blank. Equality
                    // is exact, so "Abc" against "abc" fails.
                    var valid = !string.IsNullOrWhiteSpace(PasswordConfirm) && PasswordConfirm == Password;
                    return valid ? RuleEvaluation.Valid : RuleEvaluation.Invalid;
                }, Strings.InsertValuesDoNotMatch);

            return new EntityValidationService<UserViewModel>(this, validator);
        }

        /// <summary>
        /// The comparison is queued asynchronously on the dispatcher, so IsChanged lags the edit
        /// that triggered it. Leaving Password blank never counts as a change. For example, with
        /// User.Name "bob", UserName "bob", an unchanged group and Password "", the result is
        /// false. Typing "x" as the password makes it true.
        /// </summary>
        void EvaluateIsChangedOnDispatcher()
        {
            dispatcher.SafeAccessAsync(delegate
            {
                IsChanged = User.Name != UserName ||
                            (!string.IsNullOrWhiteSpace(Password) && User.Password != Password) ||
                            User.Group?.Name != GroupName;
            });
        }

        bool UserNameAlreadyExists(string username)
        {
            // Name matching uses exact, case-sensitive string equality. Users with this view
            // model's Uid are skipped, so an existing user's own name is not reported as a
            // duplicate.
            return activeAuthenticationModule.Users.Any(user => user.Name == username && user.Uid != Uid);
        }

        /// <summary>
        /// Prefers the group named "Administrators", then the first group in the module. It returns
        /// an empty string when there are no groups or no module.
        /// </summary>
        string GetDefaultGroupName()
        {
            if (activeAuthenticationModule != null)
            {
                var defaultGroup = activeAuthenticationModule.UsersGroups.FirstOrDefault(g => g.Name == "Administrators");

                if (defaultGroup == null)
                {
                    defaultGroup = activeAuthenticationModule.UsersGroups.FirstOrDefault();
                }
                if (defaultGroup != null)
                    return defaultGroup.Name;
            }
            return string.Empty;
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                disposed = false;
            }
            base.Dispose(disposing);
        }
    }
}
