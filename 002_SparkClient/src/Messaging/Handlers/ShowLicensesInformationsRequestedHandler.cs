/*
 * Shows the licences information window as a modal dialog. Resolving and displaying the view are
 * handed to the dispatcher's SafeAccessAsync instead of running directly inside Handle. The
 * message itself carries no data that is read.
 */
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Spark.Utils.MVVM;
using System.Windows;

namespace Spark.Client.Messaging.Handlers
{
    internal class ShowLicensesInformationsRequestedHandler : AbstractMessageHandler<ShowLicensesInformationsRequested>, INeedSafeSubscription
    {
        #region private members

        private readonly IViewResolver resolver;
        private readonly Spark.Utils.ISmartDispatcher dispatcher;


        #endregion

        #region ctor

        public ShowLicensesInformationsRequestedHandler(
            IViewResolver resolver,
            Spark.Utils.ISmartDispatcher dispatcher)
        {
            this.resolver = resolver;
            this.dispatcher = dispatcher;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, ShowLicensesInformationsRequested message)
        {
            dispatcher.SafeAccessAsync(() =>
            {
                // The resolved view is cast to Window, so LicensesInformationsView must derive
                // from Window or the cast throws InvalidCastException. ShowDialog blocks its
                // caller until the window closes.
                LicensesInformationsView view = resolver.GetView<LicensesInformationsView>();
                ((Window)view).ShowDialog();

            });

        }

        #endregion
    }
}
