/*
 * Opens the About dialog as a modal window owned by the main window. The handler resolves the view
 * and its view model together. In the view-model initializer it fills in the product name, icon,
 * current user and build number, and these depend on the boot mode chosen on the command line. The
 * current user name comes from the membership session, obtained through a membership instance that
 * is created once in the constructor.
 */
using System;
using System.Windows;
using Spark.Client.Utils;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.Localization;
using Spark.Membership;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;
using CommandLineHelpers = Spark.Client.Utils.CommandLineHelpers;

namespace Spark.Client.Messaging.Handlers
{
    internal class OpenAboutViewHandler : AbstractMessageHandler<OpenAboutView>, INeedSafeSubscription
    {
      #region Fields

        private readonly IViewResolver resolver;
        private readonly IMembership membership;

        #endregion

        #region Constructors and Destructors

        public OpenAboutViewHandler(IViewResolver resolver, IMembershipFactory membershipFactory)
        {
            this.resolver = resolver;
            this.membership = membershipFactory.Create();
        }
        #endregion

        #region Public Methods

        public override void Handle(object sender, OpenAboutView message)
        {
            // The application resource dictionary supplies the geometry used as the product icon.
            // The keys are cast to StreamGeometry, so a missing key or a different resource type
            // fails inside the initializer.
            var rd = Application.Current.Resources;

            var view = (Window)resolver.GetView<AboutView, AboutViewModel>(vm =>
            {
                // Each boot mode picks its own product name and icon. Dashboard and Full also show
                // the logged-in user, and only Full turns on the license information.
                switch (CommandLineHelpers.BootConfiguration.BootMode)
                {
                    case CommandLineHelpers.ApplicationBootMode.Dashboard:
                        vm.ProductName = Spark.Client.Utils.Constants.DASHBOARD_APPLICATION_NAME;
                        string personalUser = GetLoggedInUser();
                        vm.CurrentUser = personalUser;
                        vm.ProductIcon = (System.Windows.Media.StreamGeometry)rd["SrkGeometrySparkClientDashboard"];
                        break;
                    case CommandLineHelpers.ApplicationBootMode.Full:
                        vm.ProductName = Strings.SparkClientProductName;
                        string currentUser = GetLoggedInUser();
                        vm.CurrentUser = currentUser;
                        vm.ProductIcon = (System.Windows.Media.StreamGeometry)rd["SrkGeometrySparkClient"];
                        vm.LicensesInformationsVisible = true;
                        break;
                    // The ExportPlayer case leaves CurrentUser at whatever value the view model
                    // already has, because it does not clear it.
                    case CommandLineHelpers.ApplicationBootMode.ExportPlayer:
                        vm.ProductName = Strings.SparkPlayerProductName;
                        vm.ProductIcon = (System.Windows.Media.StreamGeometry)rd["SrkGeometrySparkClient"];
                        break;
                    case CommandLineHelpers.ApplicationBootMode.SingleCamera:
                        vm.ProductName = Spark.Client.Utils.Constants.CLIENTSINGLECAMERA_APPLICATION_NAME;
                        vm.CurrentUser = string.Empty;
                        vm.ProductIcon = (System.Windows.Media.StreamGeometry)rd["SrkGeometrySparkClient"];
                        break;
                    // Any other boot mode sets no product name or icon and only clears the user.
                    default:
                        vm.CurrentUser = string.Empty;
                        break;
                }

                // The boot mode is passed to the view as the enum member name, for example
                // "Dashboard".
                vm.BootMode =
                    CommandLineHelpers.BootConfiguration.BootMode
                        .ToString();

                // The build number is the text between the first '(' and the first ')' of
                // ProductVersion. For example, in "1.2.3 (456)" the '(' is at 6 and the ')' is at
                // 10, so Substring(7, 3) gives "456".
                var indexOfOpenBracket = vm.ProductVersion.IndexOf('(');
                var indexofClosedBracket = vm.ProductVersion.IndexOf(')');
                // The length must be positive. With no brackets, both indexes are -1, so the
                // length is -1 and BuildNumber is not set. Empty brackets "()" give 0 and are also
                // skipped. If only ')' exists, the '(' index is -1 and the text before ')' is
                // taken.
                if ((indexofClosedBracket - indexOfOpenBracket - 1) > 0)
                {
                    vm.BuildNumber = vm.ProductVersion.Substring(
                            indexOfOpenBracket + 1,
                            indexofClosedBracket - indexOfOpenBracket - 1);
                }
            });

            // Owner and Topmost are set before ShowDialog, which blocks until the About window is
            // closed.
            view.Owner = Application.Current.MainWindow;
            view.Topmost = true;
            view.ShowDialog();
        }        
        /// <summary>
        /// Returns the current session user's name, or an empty string when there is no session or
        /// the session has no user.
        /// </summary>
        private string GetLoggedInUser()
        {
            var currentuser = membership.GetCurrentUserSession();
            if (currentuser != null)
            {
                var user = currentuser.User;
                if (user != null)
                    return user.Name;
            }
            return String.Empty;
        }
        
        #endregion
    }
}
