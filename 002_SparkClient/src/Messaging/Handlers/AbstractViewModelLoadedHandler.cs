/*
 * When an AbstractViewModel reports it has loaded, sets its SelectedCulture from the saved Culture
 * setting. If no culture is stored, it uses AbstractViewModel.ENGLISH_US.
 */
using Topics.Radical.Messaging;
using Topics.Radical.Windows.Presentation.Messaging;
using Spark.UserControls;
using Spark.Utils.Settings;
using Spark.DAL;

namespace Spark.Client.Messaging.Handlers
{
    public class AbstractViewModelLoadedHandler : MessageHandler<ViewModelLoaded>
    {
        #region Constructors

        public AbstractViewModelLoadedHandler()
        {
        }
        #endregion //Constructors

        #region MessageHandler<MediaSourceViewModelLoaded> Members

        protected override bool OnShouldHandle(ViewModelLoaded message)
        {
            // Limits handling to AbstractViewModel instances; Handle repeats the same type test
            // before casting.
            return message.ViewModel is AbstractViewModel;
        }

        public override void Handle(ViewModelLoaded message)
        {
            if (message.ViewModel is AbstractViewModel)
            {
                var vm = message.ViewModel as AbstractViewModel;
                var language = DAL.Properties.Settings.Default.Culture;
                // An empty string counts as no saved culture, just like null.
                if(string.IsNullOrEmpty(language))
                    language =  AbstractViewModel.ENGLISH_US;
                vm.SelectedCulture = language;               
            }

        }
        #endregion //MessageHandler<MediaSourceViewModelLoaded> Members

    }
}
