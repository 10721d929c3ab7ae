/*
 * Shows a pan-tilt-zoom widget in a dockable panel and points it at whatever
 * SelectedPtzControllerChanged announces. The widget view model exists only after Initialize is
 * called, and until then the guard on each handler drops every message. Each message is handled
 * asynchronously on the dispatcher, and the controller is resolved through the client SDK when the
 * message carries an id. Dispose releases the widget and sets the flag that stops queued handlers.
 */
using System;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Threading;
using Spark.Localization;

using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.UserControls;
using Spark.UserControls.Presentation;
using Spark.UserControls.Messaging;

using Spark.Cameras;
using Spark.Cameras.Messaging;
using Spark.Cameras.Export;

using Spark.Client.Sdk;

using Spark.Client.Presentation.ComponentModel;

using Topics.Radical;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;

namespace Spark.Client.Presentation
{
    public class PtzControllerToolViewModel : AbstractDockableToolViewModel
    {
        private readonly IViewModelResolver viewModelResolver;
        private IClientSdk clientSdk;
        private bool disposed;

        public PtzControllerToolViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IClientSdkFactory clientSdkFactory, IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;

            // One SDK client is created per panel and reused to resolve controllers by id on every
            // selection change.
            this.clientSdk = clientSdkFactory.Create();
            this.disposed = false;

            this.SetInitialPropertyValue(() => this.Title, Strings.PtzController);
            this.SetInitialPropertyValue(() => this.ContentId, Docking.ToolPanesContentIds.PtzControllerTool.ToString());
            // Starts null, so selection messages are ignored until Initialize supplies the widget.
            this.SetInitialPropertyValue(() => this.PtzControllerWidgetViewModel, () => null);
            this.SetInitialPropertyValue(() => this.MinHeight, 700.0);
            this.SetInitialPropertyValue(() => this.MinWidth, 300.0);

            this.broker.Subscribe<SelectedPtzControllerChanged>(
                this,
                InvocationModel.Default,
                (sender, m) =>
                {
                    // An empty controller id means the selection carries only a device, so the
                    // widget is initialised from the device view model alone; otherwise the
                    // controller is looked up by id and passed along with the device. Both
                    // branches run only while the panel is not disposed and the widget exists.
                    if (m.PtzControllerUid == Guid.Empty)
                        dispatcher.SafeAccessAsync(() => this.PtzControllerWidgetViewModel.Initialize(m.SelectedAbstractDeviceVM), 
                            () => !this.disposed && this.PtzControllerWidgetViewModel != null);
                    else
                        dispatcher.SafeAccessAsync(() =>
                        {
                            var controller = this.clientSdk.GetResource<IPtzController>(m.PtzControllerUid);
                            this.PtzControllerWidgetViewModel.Initialize(controller, m.SelectedAbstractDeviceVM);
                        }, 
                        () => !this.disposed && this.PtzControllerWidgetViewModel != null);
                }
                );
        }

        /// <summary>
        /// Must be called after construction before the panel reacts to any selection.
        /// </summary>
        public void Initialize()
        {
            this.PtzControllerWidgetViewModel = this.viewModelResolver.GetViewModel<PtzControllerWidgetViewModel>();
        }

        public PtzControllerWidgetViewModel PtzControllerWidgetViewModel
        {
            get { return this.GetPropertyValue(() => this.PtzControllerWidgetViewModel); }
            protected set { this.SetPropertyValue(() => this.PtzControllerWidgetViewModel, value); }
        }

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.PtzControllerWidgetViewModel?.Dispose();
                }

                // Cleared even when disposing is false, so the handler guards see a null widget as
                // well as the disposed flag.
                this.PtzControllerWidgetViewModel = null;
                this.clientSdk = null;
                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
