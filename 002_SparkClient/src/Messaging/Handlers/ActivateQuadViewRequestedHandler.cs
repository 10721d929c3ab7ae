/*
 * Opens or activates a quad view for the message's quad through a docking manager. Its
 * QuadViewModel is configured in a callback that the manager invokes with the quad and the view
 * model. The callback builds initialize parameters from the message and the saved settings. In
 * export-player boot mode it turns off alarms, stream-type info and manual recording, forces
 * playback, and decides whether to buffer. After Initialize, the view model takes the manager's
 * SetupMode and, if it is not floating, becomes the only visible docked document.
 */
using System;
using System.Linq;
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
using Spark.Utils.Settings;
using Spark.Client.Utils;
using System.IO;
using System.Diagnostics;
using Spark.Client.Service;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Client.Utils.CommandLineHelpers;

namespace Spark.Client.Messaging.Handlers
{
    /// <summary>
    /// Message handler class for handling messages of type <see cref="ActivateQuadViewRequested"/>.
    /// </summary>
    internal class ActivateQuadViewRequestedHandler : AbstractMessageHandler<ActivateQuadViewRequested>
    {
        #region Fields
        /// <summary>
        /// Records exceptions raised while comparing drive roots for the buffering decision.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(ActivateQuadViewRequestedHandler));
        private readonly IDockableWindowsManagerFactory factory;
        /// <summary>
        /// Supplies BufferingDownloadPath for the export-player buffering decision.
        /// </summary>
        private readonly IAppConfiguration appConfiguration;
        private readonly IInitializeParametersResolver initializeParametersResolver;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ActivateQuadViewRequestedHandler"/> class.
        /// </summary>
        /// <param name="factory"> Injected with Windsor </param>
        /// <param name="appConfiguration"> Injected with Windsor </param>
        /// <param name="initializeParametersResolver"></param>
        public ActivateQuadViewRequestedHandler(IDockableWindowsManagerFactory factory, IAppConfiguration appConfiguration, IInitializeParametersResolver initializeParametersResolver)
        {
            this.factory = factory;
            this.appConfiguration = appConfiguration;
            this.initializeParametersResolver = initializeParametersResolver;
        }
        #endregion //Constructors

        #region AbstractMessageHandler<ActivateQuadViewRequestedHandler> Members

        /// <summary>
        /// Handles the specified message.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="message">The Message from type <see cref="ActivateQuadViewRequested"/>.</param>
        public override void Handle(object sender, ActivateQuadViewRequested message)
        {
            // The same manager instance is captured by the callback, which uses it for SetupMode
            // and for hiding other documents.
            var dockableWindowsManager = this.factory.Create();

            // The view model returned by ActivateQuadView is not used; all configuration happens
            // inside the delegate.
            dockableWindowsManager.ActivateQuadView(message.Quad,
                                delegate(IQuad quad, QuadViewModel vm)
                                {
                                    var initializeParameters = this.initializeParametersResolver.GetInitializeParameters<QuadViewModelInitializeParameters>();

                                    initializeParameters.Quad = quad;
                                    initializeParameters.QuadMode = message.QuadMode;
                                    initializeParameters.StartupStreamUid = message.StartupStreamUid;
                                    initializeParameters.StartTimeUTC = message.StartTime;
                                    initializeParameters.AreAnalyticsEnabled = Spark.DAL.Properties.Settings.Default.AreAnalyticsEnabled;

                                    // Only ExportPlayer sets this flag. SingleCamera and every
                                    // other mode keep alarms, stream-type info and manual
                                    // recording enabled.
                                    bool isExportPlayerOrSingleCamera = Utils.CommandLineHelpers.BootConfiguration.BootMode == ApplicationBootMode.ExportPlayer;

                                    initializeParameters.AreAlarmsSupported = !isExportPlayerOrSingleCamera;
                                    initializeParameters.IsShowStreamTypeInfoWithRecordingButton = !isExportPlayerOrSingleCamera;
                                    initializeParameters.IsManualRecordingSupported = !isExportPlayerOrSingleCamera;
                                    initializeParameters.SelectedControlKeyboardUid = message.SelectedControlKeyboardUid;


                                    // In ExportPlayer the QuadMode taken from the message is
                                    // replaced with Playback.
                                    switch (Utils.CommandLineHelpers.BootConfiguration.BootMode)
                                    {
                                        case Utils.CommandLineHelpers.ApplicationBootMode.ExportPlayer:
                                            // Starts as false, and stays false if the root
                                            // comparison throws.
                                            bool forcebuffering = false;

                                            try
                                            {
                                                // Compares the drive root of the running executable
                                                // with the root of the buffering path. For example,
                                                // E:\ against C:\ gives true and C:\ against C:\
                                                // gives false. A relative buffering path has an
                                                // empty root, which differs from the executable's
                                                // root, so it also gives true.
                                                var rootcurrent = Path.GetPathRoot(Process.GetCurrentProcess().MainModule.FileName);
                                                var bufferpath = Path.GetPathRoot(appConfiguration.BufferingDownloadPath);
                                                forcebuffering = !string.Equals(rootcurrent, bufferpath, StringComparison.OrdinalIgnoreCase);
                                            }
                                            catch (Exception e)
                                            {
                                                log.Error(e.Message, e);
                                            }
                                            initializeParameters.PlaybackOnly = true;
                                            initializeParameters.QuadMode = QuadMode.Playback;
                                            initializeParameters.ForceBuffering = forcebuffering;
                                            break;
                                    }

                                    // SetupMode is assigned after Initialize, so the manager's
                                    // value wins over anything Initialize set.
                                    vm.Initialize(initializeParameters); // see the "where T : IInitializeParameters" before applying a class initialization parameter

                                    vm.SetupMode = dockableWindowsManager.SetupMode;
                                    // Floating quads leave the docked layout alone. Only a docked
                                    // quad hides the other docked documents, which are matched by
                                    // its ContentId.
                                    if (!vm.IsFloating)
                                    {
                                        dockableWindowsManager.HideAllDockedDocumentsButThis(vm.ContentId); // Force the given viewmodel to become the first.
                                    }
                                   
                                    
                                });

        }
        #endregion //AbstractMessageHandler<ActivateQuadViewRequestedHandler> Members
    }
}
