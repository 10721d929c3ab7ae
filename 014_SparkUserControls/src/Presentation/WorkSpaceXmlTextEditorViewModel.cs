/*
 * Hosts an XML text editor by resolving a TextEditorView and its TextEditorViewModel at
 * construction and forwarding undo, redo, clipboard, clear and select-all calls to that inner view
 * model. A property observer listens to the inner model's Can* and IsModified flags and raises the
 * matching outer properties on the dispatcher, and does nothing once the instance is disposed. A
 * custom XML highlighting definition is loaded from resources and registered for .xml files. The
 * system busy state is mirrored into ShowBusyStatusManager. Clearing and closing with unsaved
 * changes both ask the user through a synchronous message box request.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Windows;
using System.Xml;
using ICSharpCode.AvalonEdit.Highlighting;
using ICSharpCode.AvalonEdit.Highlighting.Xshd;
using log4net;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls.Messaging;
using Spark.UserControls.Properties;
using Spark.Utils;
using Spark.Utils.BusyManagement;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Observers;
using Topics.Radical.Windows.Input;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;

namespace Spark.UserControls.Presentation
{
    public class WorkSpaceXmlTextEditorViewModel : AbstractViewModel,
                                                   IExpectViewShownCallback,
                                                   IExpectViewClosingCallback,
                                                   ICanBeBusy
    {
        private readonly IBusyManager busyManager;
        /// <summary>
        /// Created once the inner view model is known, and stopped and set to null in Dispose.
        /// </summary>
        private PropertyChangedMonitor<TextEditorViewModel> propertyObserverForXmlTextEditorViewModel;
        /// <summary>
        /// Set only at the end of Dispose; every dispatcher callback checks it so that late
        /// notifications are dropped.
        /// </summary>
        private bool disposed;
        private static readonly log4net.ILog log = LogManager.GetLogger(typeof(TextEditorViewModel));


        public WorkSpaceXmlTextEditorViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, IUserControlResolver userControlResolver,
                                               IConventionsHandler conventionsHandler, IBusyManager busyManager, ISystemTouchSupported systemTouchSupported,
                                               ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.busyManager = busyManager;
            this.disposed = false;

            // The view has to be stored first, because the next line reads the editor view model
            // from this view's data context.
            SetInitialPropertyValue(() => XmlTextEditorView, userControlResolver.GetUserControl<TextEditorView>());
            // Because of the as cast, this is null when the data context is not a
            // TextEditorViewModel, and the forwarding members below all dereference it.
            SetInitialPropertyValue(() => XmlTextEditorViewModel, conventionsHandler.GetViewDataContext(XmlTextEditorView, ViewDataContextSearchBehavior.OwnedByThisView) as TextEditorViewModel);
            SetInitialPropertyValue(() => IamBusy, false);
            SetInitialPropertyValue(() => ShowBusyStatusManager, false);
            SetInitialPropertyValue(() => BusyStatusManagerMessage, Strings.LoadingPleaseWait);

            this.propertyObserverForXmlTextEditorViewModel = PropertyObserver.For(XmlTextEditorViewModel);

            // If loading or registering the highlighting fails, the error is only logged and
            // construction goes on without it.
            try
            {
                RegisterCustomXmlHighlighting();
            }
            catch (Exception ex)
            {
                log.Error(string.Format(Strings.CustomXmlHighlightingRegistrationError, ex.Message));
            }


            // Every culture change reads the loading message from Strings again.
            GetPropertyMetadata(() => SelectedCulture).OnChanged(pvc =>
                {
                    this.BusyStatusManagerMessage = Strings.LoadingPleaseWait;
                });


            // Each Observe pairs one inner flag with the outer property of the same meaning; the
            // change is marshalled through the dispatcher, and the guard skips it after Dispose
            // has run.
            this.propertyObserverForXmlTextEditorViewModel.Observe(m => m.IsModified, (m, p) => this.dispatcher.SafeAccess(() => this.OnPropertyChanged(() => CanSaveChanges), () => !this.disposed));
            this.propertyObserverForXmlTextEditorViewModel.Observe(m => m.CanUndo, (m, p) => this.dispatcher.SafeAccess(() => this.OnPropertyChanged(() => CanUndo), () => !this.disposed));
            this.propertyObserverForXmlTextEditorViewModel.Observe(m => m.CanRedo, (m, p) => this.dispatcher.SafeAccess(() => this.OnPropertyChanged(() => CanRedo), () => !this.disposed));
            this.propertyObserverForXmlTextEditorViewModel.Observe(m => m.CanCut, (m, p) => this.dispatcher.SafeAccess(() => this.OnPropertyChanged(() => CanCut), () => !this.disposed));
            this.propertyObserverForXmlTextEditorViewModel.Observe(m => m.CanCopy, (m, p) => this.dispatcher.SafeAccess(() => this.OnPropertyChanged(() => CanCopy), () => !this.disposed));
            this.propertyObserverForXmlTextEditorViewModel.Observe(m => m.CanPaste, (m, p) => this.dispatcher.SafeAccess(() => this.OnPropertyChanged(() => CanPaste), () => !this.disposed));
            this.propertyObserverForXmlTextEditorViewModel.Observe(m => m.CanClear, (m, p) => this.dispatcher.SafeAccess(() => this.OnPropertyChanged(() => CanClear), () => !this.disposed));
            this.propertyObserverForXmlTextEditorViewModel.Observe(m => m.CanSelectAll, (m, p) => this.dispatcher.SafeAccess(() => this.OnPropertyChanged(() => CanSelectAll), () => !this.disposed));

            // Subscribed for the lifetime of the instance and removed again in Dispose.
            this.busyManager.SystemBusyChanged += BusyManager_OnSystemBusyChanged;
        }

        public TextEditorView XmlTextEditorView
        {
            get { return GetPropertyValue(() => XmlTextEditorView); }
            private set { SetPropertyValue(() => XmlTextEditorView, value); }
        }

        public TextEditorViewModel XmlTextEditorViewModel
        {
            get { return GetPropertyValue(() => XmlTextEditorViewModel); }
            private set { SetPropertyValue(() => XmlTextEditorViewModel, value); }
        }

        public bool IamBusy
        {
            get { return GetPropertyValue(() => IamBusy); }
            private set { SetPropertyValue(() => IamBusy, value); }
        }

        public bool ShowBusyStatusManager
        {
            get { return GetPropertyValue(() => ShowBusyStatusManager); }
            set { SetPropertyValue(() => ShowBusyStatusManager, value); }
        }

        public string BusyStatusManagerMessage
        {
            get { return GetPropertyValue(() => BusyStatusManagerMessage); }
            private set { SetPropertyValue(() => BusyStatusManagerMessage, value); }
        }

        private void LoadWorkSpaceXml()
        {

        }

        private void SaveWorkSpaceXml()
        {
            // Runs the synchronous save on a background task; the task is not awaited and its bool
            // result is discarded.
            System.Threading.Tasks.Task.Factory.StartNew(() => this.SaveWorkSpaceXmlSync());
        }

        private bool SaveWorkSpaceXmlSync()
        {
            return false;
        }


        public bool CanSaveChanges
        {
            // True only when the editor reports changes and the text is not empty; for example,
            // typing and then deleting everything gives IsModified true, Length 0, and so false.
            get { return this.XmlTextEditorViewModel.IsModified && this.XmlTextEditorViewModel.Text.Length > 0; }
        }

        public void SaveChanges()
        {
            this.SaveWorkSpaceXml();
        }

        public bool CanExit
        {
            get { return true; }
        }

        public void Exit()
        {
            this.broker.Broadcast(new CloseViewRequest(this));
        }

        public bool CanUndo
        {
            get { return this.XmlTextEditorViewModel.CanUndo; }
        }

        public void Undo()
        {
            this.XmlTextEditorViewModel.Undo();
        }

        public bool CanRedo
        {
            get { return this.XmlTextEditorViewModel.CanRedo; }
        }

        public void Redo()
        {
            this.XmlTextEditorViewModel.Redo();
        }

        public bool CanCut
        {
            get { return this.XmlTextEditorViewModel.CanCut; }
        }

        public void Cut()
        {
            this.XmlTextEditorViewModel.Cut();
        }

        public bool CanCopy
        {
            get { return this.XmlTextEditorViewModel.CanCopy; }
        }

        public void Copy()
        {
            this.XmlTextEditorViewModel.Copy();
        }

        public bool CanPaste
        {
            get { return this.XmlTextEditorViewModel.CanPaste; }
        }

        public void Paste()
        {
            this.XmlTextEditorViewModel.Paste();
        }

        public bool CanClear
        {
            get { return this.XmlTextEditorViewModel.CanClear; }
        }

        public void Clear()
        {
            // The answer is read as soon as Dispatch returns, so this relies on the handler
            // setting Result synchronously; any answer other than Yes leaves the text unchanged.
            var questionResult = new ShowMetroMessageBoxInsideWindow(Strings.OperationCannotBeUndone, Strings.Question, MessageBoxButton.YesNo, MessageBoxImage.Question);
            this.broker.Dispatch(this, questionResult);

            if (questionResult.Result == MessageBoxResult.Yes)
                this.XmlTextEditorViewModel.Clear();
        }

        public bool CanSelectAll
        {
            get { return this.XmlTextEditorViewModel.CanSelectAll; }
        }

        public void SelectAll()
        {
            this.XmlTextEditorViewModel.SelectAll();
        }
        public void OnViewShown()
        {
            this.LoadWorkSpaceXml();
        }

        /// <summary>
        /// Unmodified text closes without a prompt; No closes and discards changes, Cancel keeps
        /// the view open, and Yes keeps it open unless the synchronous save returns true.
        /// </summary>
        public void OnViewClosing(CancelEventArgs e)
        {
            if (this.XmlTextEditorViewModel.IsModified)
            {
                var questionResult = new ShowMetroMessageBoxInsideWindow(Strings.QuestionSaveChangesBeforeExit, Strings.Question, MessageBoxButton.YesNoCancel, MessageBoxImage.Question);
                this.broker.Dispatch(this, questionResult);

                if (questionResult.Result == MessageBoxResult.Yes)
                    e.Cancel = !this.SaveWorkSpaceXmlSync();
                else if (questionResult.Result == MessageBoxResult.Cancel)
                    e.Cancel = true;
            }
        }


        private void RegisterCustomXmlHighlighting()
        {
            IHighlightingDefinition customHighlighting;

            // The resource bytes are copied into a memory stream so that they can be read as XML.
            using (var stream = new MemoryStream())
            {
                stream.Write(Resources.XmlHighlightingMode, 0, Resources.XmlHighlightingMode.Length);
                // Write leaves the position at the end, so the stream is rewound; without this the
                // reader would find no content.
                stream.Seek(0, SeekOrigin.Begin);
                using (XmlReader reader = new XmlTextReader(stream))
                {
                    // Passing the shared manager lets the loaded definition resolve references to
                    // definitions that are already registered.
                    customHighlighting = HighlightingLoader.Load(reader, HighlightingManager.Instance);
                }
            }

            // Registers the definition under this name and links it to the .xml extension in the
            // shared manager.
            HighlightingManager.Instance.RegisterHighlighting("XmlHighlightingMode", new[] { ".xml" }, customHighlighting);
        }

        /// <summary>
        /// The status indicator shows when either this view or the system is busy; for example,
        /// IamBusy false and NewValue true gives true.
        /// </summary>
        private void BusyManager_OnSystemBusyChanged(Spark.Utils.Entity.PropertyValueChangedArgs<bool> e)
        {
            dispatcher.SafeAccess(() => { ShowBusyStatusManager = IamBusy || e.NewValue; }, () => !disposed);
        }

        /// <summary>
        /// The disposed flag makes a second call a no-op apart from the base call; managed cleanup
        /// runs only when disposing is true.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {

                if (disposing)
                {
                    // The observer is stopped before the inner view model is disposed, so its
                    // changes during disposal raise no more notifications.
                    if (this.propertyObserverForXmlTextEditorViewModel != null) this.propertyObserverForXmlTextEditorViewModel.StopMonitoring();
                    this.propertyObserverForXmlTextEditorViewModel = null;

                    this.XmlTextEditorViewModel.Dispose();

                    // Unsubscribing here stops the busy manager from calling back into this
                    // instance after disposal.
                    this.busyManager.SystemBusyChanged -= BusyManager_OnSystemBusyChanged;
                    this.busyManager.StopMonitor(this);
                }
                // Set even when disposing is false, so the dispatcher guards drop any later
                // callbacks.
                this.disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
