using Spark.DAL;
using Spark.Localization;
using Spark.Membership;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Services.Validation;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// The login form of a Norvaren 12000: address, user and password (no port, no certificate).
    /// </summary>
    public class Norvaren12000LoginParametersViewModel : Spark.UserControls.Presentation.ComponentModel.AbstractLoginParametersViewModel
    {
        #region Fields

        private readonly ILoginParametersResolver loginParametersResolver;
        private Norvaren12000LoginParameters loginParameters;

        #endregion

        #region Constructors

        public Norvaren12000LoginParametersViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IMembershipFactory membershipFactory,
            IUserControlResolver userControlResolver,
            ISystemTouchSupported systemTouchSupported,
            IAppConfiguration appConfiguration,
            ICommonSettingsFactory commonSettingsFactory,
            ILoginParametersResolver loginParametersResolver)
            : base(broker, dispatcher, membershipFactory, userControlResolver, systemTouchSupported, appConfiguration, commonSettingsFactory)
        {
            this.loginParametersResolver = loginParametersResolver;
            this.loginParameters = null;
        }

        #endregion

        #region Methods

        public override void Initialize(LoginType loginType, string productName, LoginParameters loginParameters)
        {
            base.Initialize(loginType, productName, loginParameters);

            this.loginParameters = loginParameters as Norvaren12000LoginParameters;
        }

        #endregion

        #region Override Methods

        protected override IValidationService GetValidationService()
        {
            return new DataAnnotationValidationService<Norvaren12000LoginParametersViewModel>(this)
              .AddRule(() => this.Address, ctx => Strings.IpAddressCannotBeNull, ctx => (!string.IsNullOrWhiteSpace(ctx.Entity.Address)))
              .AddRule(() => this.Address, ctx => Strings.HostWrongFormat,
                  ctx =>
                    {
                        if (!string.IsNullOrWhiteSpace(ctx.Entity.Address))
                        {
                            return ctx.Entity.Address.MatchIpAddress().Success || ctx.Entity.Address.MatchFullyQualifiedDomainName().Success || ctx.Entity.Address.MatchHostname().Success;
                        }

                        return true;
                    })

              .AddRule(() => this.Username, ctx => Strings.UsernameCannotBeEmpty, ctx => (!string.IsNullOrWhiteSpace(ctx.Entity.Username) || !this.AreUserAndPasswordNeeded))
              .AddRule(() => this.Username, ctx => Strings.UsernameCannotContainInvalidChars,
                  ctx =>
                    {
                        if (this.AreUserAndPasswordNeeded && !string.IsNullOrWhiteSpace(ctx.Entity.Username))
                        {
                            return (!ctx.Entity.Username.ContainsInvalidUsernameChars());
                        }

                        return true;
                    })

              .AddRule(() => this.Password, ctx => Strings.PasswordCannotBeEmpty, ctx => (!string.IsNullOrEmpty(ctx.Entity.Password) || !this.AreUserAndPasswordNeeded));
        }

        #endregion

        #region Commands

        public override void Login()
        {
            if (!this.Validate(ValidationBehavior.DoNotTriggerValidationErrorsOnFailure))
            {
                return;
            }

            this.FireOnLoginBegin();

            Task.Factory.StartNew(() =>
            {
                bool error = false;
                string errorMsg = string.Empty;
                Expression<Func<string>> moveFocusTo = null;

                var loginParameters = this.GetLoginParameters() as Norvaren12000LoginParameters;

                if (loginParameters != null)
                {
                    var storedParameters = this.commonSettings.LoginParameters.FirstOrDefault(lp => lp.Id == loginParameters.Id) as Norvaren12000LoginParameters;
                    if (storedParameters == null ||
                        storedParameters.Address.ToLowerInvariant() != loginParameters.Address.ToLowerInvariant() ||
                        storedParameters.Username != loginParameters.Username ||
                        storedParameters.AuthenticationType != loginParameters.AuthenticationType)
                    {
                        try
                        {
                            this.loginParameters = loginParameters;

                            this.commonSettings.LoginParameters.RemoveAll(lp => (lp.Id == loginParameters.Id));
                            this.commonSettings.LoginParameters.Add(loginParameters);
                        }
                        catch (System.Exception)
                        {
                            // nothing to handle here
                        }
                    }

                    try
                    {
                        this.commonSettings.Save();
                    }
                    catch (System.Exception)
                    {
                        // nothing to handle here
                    }
                }

                try
                {
                    // the Norvaren 12000 is reached at its address alone: no port, no certificate
                    var session = this.membershipFactory.Create().Login(this.Address,
                        0,
                        this.Username,
                        this.Password,
                        string.Empty,
                        this.LoginType
                        );

                    this.broker.Broadcast(this, new UserLoggedIn(session));

                    this.FireOnLoginSuccessfullyCompleted();

                    this.CleanPassword();
                }
                catch (ClientSdkMembershipException ex)
                {
                    errorMsg = ex.Message;

                    error = true;
                    if (ex.Reason == ClientSdkLoginFailedReason.WrongAddress || ex.Reason == ClientSdkLoginFailedReason.WrongHost)
                    {
                        moveFocusTo = () => this.Address;
                    }
                    else
                    {
                        moveFocusTo = () => this.Username;
                    }
                }
                catch (System.Exception ex)
                {
                    errorMsg = string.Format(Strings.UserLoginFailedDetails, ex.Message);

                    error = true;
                }
                finally
                {
                    if (error)
                    {
                        var ev = new ShowMetroMessageBoxInsideWindow(errorMsg, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Hand, 0);

                        this.dispatcher.SafeAccess(() => this.broker.Dispatch(this, ev));

                        this.FireOnLoginFailed();

                        this.dispatcher.SafeAccessAsync(() =>
                                                        {
                                                            if (moveFocusTo != null)
                                                            {
                                                                this.MoveFocusTo(moveFocusTo);
                                                            }
                                                        });
                    }
                }
            });
        }

        public override LoginParameters GetLoginParameters()
        {
            if (!Address.MatchIpAddress().Success && !Address.MatchFullyQualifiedDomainName().Success && !Address.MatchHostname().Success)
            {
                return null;
            }

            var id = Guid.NewGuid();
            if (this.loginParameters != null)
            {
                id = this.loginParameters.Id;
            }

            var lp = this.loginParametersResolver.GetLoginParameters<Norvaren12000LoginParameters>();
            lp.Id = id;
            lp.ProductName = this.ProductName;
            lp.Username = Username;
            lp.Address = Address;
            lp.AuthenticationType = SelectedAuthentication.ToString();

            return lp;
        }

        #endregion
    }
}
