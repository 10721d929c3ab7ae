/*
 * Opens a borderless, always-on-top full-screen window for a tile's view model and hands it to the
 * docking manager. The view resolver creates the FullScreenView and runs a callback on its
 * FullScreenViewModel. That callback fills the initialize parameters, disables features in
 * export-player boot mode, initializes the view model and writes its FullScreenUid back onto the
 * message object. After the window is shown, the captured view model receives setup state and quad
 * position from the message's view model. SwitchToFullScreen then registers it with the manager.
 */
using Topics.Radical.Windows.Presentation.ComponentModel;
using log4net;
using Spark.UserControls;
using Spark.Client.Messaging.Handlers;
using Topics.Radical.Messaging;
using System.Windows;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.UserControls.Presentation;
using Topics.Radical.ComponentModel.Messaging;
using Spark.DAL;
using Spark.Utils.Extensions;
using Spark.Client.Service;
using Spark.Utils.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="ActivateFullScreenMediaSourceRequested"/>.
    /// </summary>
    internal class ActivateFullScreenMediaSourceRequestedHandler : AbstractMessageHandler<ActivateFullScreenMediaSourceRequested>, INeedSafeSubscription
    {
        #region Fields

        private static readonly ILog log = LogManager.GetLogger(typeof(ActivateFullScreenMediaSourceRequestedHandler));
        /// <summary>
        /// Creates the FullScreenView paired with its view model and lets a callback configure that
        /// view model.
        /// </summary>
        private readonly IViewResolver resolver;
        private readonly IDockableWindowsManagerFactory dockableWindowsManagerFactory;
        private readonly IInitializeParametersResolver initializeParametersResolver;
        /// <summary>
        /// Created once per handler from the factory and reused for every message; its
        /// ControlKeyboardUid seeds each full-screen view.
        /// </summary>
        private readonly ICommonSettings commonSettings;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateFullScreenMediaSourceRequestedHandler"/> class.
        /// </summary>
        /// <param name="resolver"></param>
        /// <param name="dockableWindowsManager"></param>
        /// <param name="initializeParametersResolver"></param>
        /// <param name="commonSettingsFactory"></param>
        public ActivateFullScreenMediaSourceRequestedHandler(IViewResolver resolver,
                                                             // resolves FullScreenViewModel --> FullScreenView
                                                       IDockableWindowsManagerFactory dockableWindowsManager,
                                                       IInitializeParametersResolver initializeParametersResolver,
                                                       ICommonSettingsFactory commonSettingsFactory)
        {
            this.initializeParametersResolver = initializeParametersResolver;
            this.resolver = resolver;
            this.dockableWindowsManagerFactory = dockableWindowsManager;
            this.commonSettings = commonSettingsFactory.Create();
        }

        #endregion //Constructors

        #region AbstractMessageHandler<ActivateFullScreenMediaSourceRequested> Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message.</param>
        public override void Handle(object sender, ActivateFullScreenMediaSourceRequested message)
        {
            // Assigned inside the resolver callback. The steps after GetView depend on that
            // callback having already run, otherwise they would dereference null.
            FullScreenViewModel fullscreenViewModel = null;

            // Get the FullScreenview/FullScreenViewModel matching the main dockar
            var window = this.resolver.GetView<FullScreenView, FullScreenViewModel>(vm =>
            {
                fullscreenViewModel = vm;

                var initializeParameters = this.initializeParametersResolver.GetInitializeParameters<FullScreenViewModelInitializeParameters>();

                // The original tile's view model becomes the data context of the hosted view.
                initializeParameters.ViewModelToUseAsDataContextOfTheHostedView = message.ViewModel;
                initializeParameters.SelectedControlKeyboardUid = commonSettings.ControlKeyboardUid;

                // Only ExportPlayer changes the defaults. In every other boot mode the four flags
                // keep the values the resolver returned.
                switch (Utils.CommandLineHelpers.BootConfiguration.BootMode)
                {
                    case Utils.CommandLineHelpers.ApplicationBootMode.ExportPlayer:
                        initializeParameters.ForceBuffering = false;
                        initializeParameters.AreAlarmsSupported = false;
                        initializeParameters.IsShowStreamTypeInfoWithRecordingButton = false;
                        initializeParameters.IsManualRecordingSupported = false;
                        break;
                }

                // Runs before FullScreenUid is read, so the id placed on the message comes from an
                // initialized view model.
                vm.Initialize(initializeParameters); // see the "where T : IInitializeParameters" before applying a class initialization parameter

                message.FullScreenId = vm.FullScreenUid;
            });

            // Chrome is removed and Topmost is set before showing, so the window fills the active
            // monitor without a border or taskbar entry.
            window.ResizeMode = ResizeMode.NoResize;
            window.Topmost = true;
            window.WindowStyle = WindowStyle.None;
            window.ShowInTaskbar = false;
            window.ShowOnActiveMonitorAsMaximized();

            var dockableWindowsManager = this.dockableWindowsManagerFactory.Create();

            // These values are copied after Initialize and after the window is shown, so they
            // replace anything Initialize set for them.
            fullscreenViewModel.SetupMode = message.ViewModel.SetupMode;
            fullscreenViewModel.OnFlyChange = message.ViewModel.OnFlyChange;

            // add to my wpf presentation region
            fullscreenViewModel.QuadContainerId = message.ViewModel.QuadContainerId;
            // Flagged as full screen before it reaches the manager. The tile position identifies
            // which slot of the quad container is being shown full screen.
            fullscreenViewModel.IsFullScreen = true;
            dockableWindowsManager.SwitchToFullScreen(message.ViewModel.QuadContainerId, message.ViewModel.TilePositionInQuadContainer, fullscreenViewModel);
        }

        #endregion //AbstractMessageHandler<ActivateFullScreenMediaSourceRequested> Members

    }

}
