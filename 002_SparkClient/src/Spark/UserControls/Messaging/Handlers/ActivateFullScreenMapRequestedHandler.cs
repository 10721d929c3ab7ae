using System.Windows;
using Spark.Client.Service;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.Utils;
using Spark.Utils.Extensions;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;
using ApplicationBootMode = Spark.Client.Utils.CommandLineHelpers.ApplicationBootMode;


namespace Spark.UserControls.Messaging.Handlers
{
    /// <summary>
    /// This is how FullScreenViewModel is getting initialized
    /// 1) spawns the new window showing the map
    /// 2) initializes the FullScreenViewModel with the parameters obtained through the initializeParametersResolver,
    ///  hosting the view-model that sent the message
    /// 3) switches the dockable windows manager to full screen for the tile of the sender's quad container.
    /// </summary>
    class ActivateFullScreenMapRequestedHandler : AbstractMessageHandler<ActivateFullScreenMapViewRequested>, INeedSafeSubscription
    {
       /// <summary>
        /// Initializes a new instance of the <see cref="ActivateFullScreenMapRequestedHandler"/> class.
        /// </summary>
        /// <param name="resolver">The resolver.</param>
        public ActivateFullScreenMapRequestedHandler(
            IViewResolver resolver, 
            IDockableWindowsManagerFactory dockableWindowsManager,
            Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver.IInitializeParametersResolver initializeParametersResolver)
        {
            this.initializeParametersResolver = initializeParametersResolver;
            this.resolver = resolver;
            this.dockableWindowsManagerFactory = dockableWindowsManager;
        }//ActivateFullScreenMapRequestedHandler

        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(ActivateFullScreenMapRequestedHandler));

        private readonly IViewResolver resolver;
        
        private readonly IDockableWindowsManagerFactory dockableWindowsManagerFactory;

        private readonly IInitializeParametersResolver initializeParametersResolver;

        /// <summary>
        /// This handler creates the FullScreenView and FullScreenViewModel.
        /// 
        /// message.ViewModel is the sender of the message.
        /// A FullScreenViewModel must be created, which mimics the sender.
        /// 
        /// The FullScreenView is the window that shows that map, which is converted 
        /// to full screen. So we create that as well.
        /// The map is created in an unique case where the viewmodel, that created 
        /// the message is passed in the message as viewmodel. In all other cases
        /// a viewmodel is already present as a member in the usercontrol.
        /// </summary>
        /// <param name="sender">Not used here, as the sender of the message is already inside. If sender is anonymous it can be used.</param>
        /// <param name="message">The messagecontains the viewmodel (the sender) and informs about the request.</param>
        public override void Handle(object sender, ActivateFullScreenMapViewRequested message)
        {
            // fullscreenViewModel needs an initialize which needs FullscreenViewModelInitializeParameters
            // The init parameters will be created and mapped here diectly through resolvers. 
            // This mimics the behaviour of the view/viewmodel resolver.
            // The mapping happenes directly inside the delegate - FullScreenView - essentially the sender of the message shuld be mimicked.
            FullScreenViewModel fullscreenViewModel = null;
            var fullScreenWindow = (Window)resolver.GetView<FullScreenView, FullScreenViewModel>(vm =>
            {
                fullscreenViewModel = vm;

                var fullScreenViewModelInitializeParameters =
                    initializeParametersResolver.GetInitializeParameters<Presentation.InitializeParameters.FullScreenViewModelInitializeParameters>();
                //The FullScreenViewModel is just a host for the real details
                fullScreenViewModelInitializeParameters.ViewModelToUseAsDataContextOfTheHostedView =
                    message.ViewModel;

                switch (Spark.Client.Utils.CommandLineHelpers.BootConfiguration.BootMode)
                {
                    case ApplicationBootMode.ExportPlayer:
                    {
                        // disable periodic activation of the "auto-live"...
                        fullScreenViewModelInitializeParameters.ForceBuffering = true;
                        
                        // hide alarms button in full-screen mode...
                        fullScreenViewModelInitializeParameters.AreAlarmsSupported = false;
                        
                        // hide button completely...
                        fullScreenViewModelInitializeParameters.IsShowStreamTypeInfoWithRecordingButton = false;
                        // ... even the disabled one.
                        fullScreenViewModelInitializeParameters.IsManualRecordingSupported = false;

                        break;
                    }
                    case ApplicationBootMode.Full:
                    case ApplicationBootMode.SingleCamera:
                    case ApplicationBootMode.Dashboard:
                        break;
                }

                log.Debug(string.Format("FullScreenViewModel initialize with parameters: {0}", fullScreenViewModelInitializeParameters));
                vm.Initialize(fullScreenViewModelInitializeParameters);

                // full-screen view-model generates its own UID for full-screen container id...
                message.FullScreenId = vm.FullScreenUid;
            });
            fullScreenWindow.ResizeMode = ResizeMode.NoResize;
            fullScreenWindow.Topmost = true;
            fullScreenWindow.WindowStyle = WindowStyle.None;
            fullScreenWindow.ShowInTaskbar = false;
            fullScreenWindow.ShowOnActiveMonitorAsMaximized();

            var manager = dockableWindowsManagerFactory.Create();

            fullscreenViewModel.SetupMode = message.ViewModel.SetupMode;
            fullscreenViewModel.OnFlyChange = message.ViewModel.OnFlyChange;
            fullscreenViewModel.QuadContainerId = message.ViewModel.QuadContainerId;
            fullscreenViewModel.IsFullScreen = true;

            manager.SwitchToFullScreen(message.ViewModel.QuadContainerId, message.ViewModel.TilePositionInQuadContainer, fullscreenViewModel);

        }//Handle

    }//ActivateFullScreenMapRequestedHandler

}//namespace Spark.UserControls.Messaging.Handlers
