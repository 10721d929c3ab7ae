using System.Windows;
using Spark.Client.Presentation;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.Localization;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;

namespace Spark.Client.Messaging.Handlers
{
    internal class ShowCopyrightRequestedHandler : AbstractMessageHandler<ShowCopyrightRequested>, INeedSafeSubscription
    {
        #region Fields

        private readonly IViewResolver resolver;

        #endregion

        #region Constructors and Destructors

        public ShowCopyrightRequestedHandler(IViewResolver resolver)
        {
            this.resolver = resolver;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, ShowCopyrightRequested message)
        {
            var view = (Window)resolver.GetView<CopyrightView, CopyrightViewModel>(vm =>
            {
                // The format has placeholders {0} to {14}, matching the fifteen arguments. {0}
                // stands alone, and every later entry is preceded by a blank line and a "-"
                // prefix. To add an entry, extend both the format and the argument list: a
                // placeholder with no matching argument makes string.Format throw a
                // FormatException.
                var copyrightString = string.Format(
                        "{0}\n\n-{1}\n\n-{2}\n\n-{3}\n\n-{4}\n\n-{5}\n\n-{6}\n\n-{7}\n\n-{8}\n\n-{9}\n\n-{10}\n\n-{11}\n\n-{12}\n\n-{13}\n\n-{14}",
                        Strings.CopyrightContent,
                        Strings.CopyrightContentAvalondock,
                        Strings.CopyrightContentCastleWindsor,
                        Strings.CopyrightContentElysium,
                        Strings.CopyrightContentFFMpeg,
                        Strings.CopyrightContentLive555,
                        Strings.CopyrightContentLog4cplus,
                        Strings.CopyrightContentMahAppsMetro,
                        Strings.CopyrightContentRadical,
                        Strings.CopyrightContentAvalonEdit,
                        Strings.CopyrightContentDotNetZipLib,
                        Strings.CopyrightContentBoost,
                        Strings.CopyrightContentZeroMQ,
                        Strings.CopyrightContentLibOpenH264,
                        Strings.CopyrightMaterialDesignInXamlToolkit);
                // Initialize receives the finished text, so the view model does no formatting of
                // its own.
                vm.Initialize(copyrightString);
            });
            // The dialog is shown with no owner set, unlike the About dialog.
            view.ShowDialog();
        }

        #endregion
    }
}
