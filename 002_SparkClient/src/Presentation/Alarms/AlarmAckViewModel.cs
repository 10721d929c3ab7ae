/*
 * A dialog view model for acknowledging one or more alarms as a normal, false or forced
 * acknowledge. Initialize wraps each alarm in a row view model and sets the title, the subtitle,
 * the warning and the button text from the count and the acknowledge type. Ack validates the notes
 * and the steps on a background task. It then asks the active event manager module to acknowledge
 * every alarm and closes the view or shows an error box for each result. The flags ackAlreadyTried
 * and disposed are shared by the broker handler, the validation and every dispatcher callback.
 */
using log4net;
using Spark.Client.Messaging;
using Spark.Client.Presentation.ComponentModel;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using System.Windows;
using Topics.Radical;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.ComponentModel.Validation;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Validation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Topics.Radical.Windows.Presentation.Services.Validation;

namespace Spark.Client.Presentation.Alarms
{
    /// <summary>
    /// Implements ICanBeValidated and IDataErrorInfo so that the base class validation service can
    /// report rule errors on the bound properties, UserNotes and AlarmSteps.
    /// </summary>
    internal class AlarmAckViewModel : AbstractViewModel, ICanBeValidated, System.ComponentModel.IDataErrorInfo
    {
        #region Constructors

        /// <summary>
        /// Only wires up state and handlers; the dialog shows nothing useful until Initialize
        /// supplies the acknowledge type and the alarms.
        /// </summary>
        public AlarmAckViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, 
            IClientSdkFactory clientSdkFactory, IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory) 
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.commonSettingsFactory = commonSettingsFactory;
            // One SDK client per dialog, used only when acknowledging, to look up the active event
            // manager module.
            clientSdk = clientSdkFactory.Create();

            this.viewModelResolver = viewModelResolver;

            // Starts as false, so the Alarms change handler fills AlarmSteps the first time Alarms
            // is assigned.
            isBatchMode = false;
            disposed = false;

            // Alarms starts as an empty list so that Dispose and the validation rules can
            // enumerate it before Initialize runs.
            SetInitialPropertyValue(() => Alarms, () =>
            {
                return new List<AlarmGridViewItemViewModel>();
            });
            SetInitialPropertyValue(() => AlarmSteps, new ObservableCollection<AlarmStepGridViewItemViewModel>());
            SetInitialPropertyValue(() => UserNotes, string.Empty);
            SetInitialPropertyValue(() => Title, string.Empty);
            SetInitialPropertyValue(() => SelectedAlarmsSubtitle, string.Empty);
            SetInitialPropertyValue(() => WarningMessage, string.Empty);
            SetInitialPropertyValue(() => AckButtonText, string.Empty);
            SetInitialPropertyValue(() => PerformingAck, false);


            // Rebuilds AlarmSteps from the first alarm's step descriptions whenever Alarms is
            // replaced and the dialog is not in batch mode.
            GetPropertyMetadata(() => Alarms).OnChanged(
                pvc =>
                { 
                    // isBatchMode is read here, before Initialize recomputes it, so on the first
                    // Initialize this check still sees the constructor's false and the first
                    // alarm's steps load even for a batch.
                    if (pvc.NewValue != null && !isBatchMode)
                    {
                        // With an empty alarm list FirstOrDefault yields null and the
                        // null-conditional chain returns null, leaving the current AlarmSteps in
                        // place.
                        IEnumerable<AlarmStepGridViewItemViewModel> tmpAlarmSteps = pvc.NewValue.FirstOrDefault()?.Alarm.StepsDescription.Select(it =>
                            {
                                AlarmStepGridViewItemViewModel alarmStep = new AlarmStepGridViewItemViewModel(broker, dispatcher, systemTouchSupported, commonSettingsFactory);
                                alarmStep.Initialize(it);
                                return alarmStep;
                            });

                        // Each step row is built lazily and initialized with its description while
                        // the new ObservableCollection copies the sequence.
                        if (tmpAlarmSteps != null)
                        {
                            AlarmSteps = new ObservableCollection<AlarmStepGridViewItemViewModel>(tmpAlarmSteps);
                        }
                    }
                });

            // ShouldShowSteps is computed, so the UI has to be told to re-read it whenever the
            // steps collection is swapped.
            GetPropertyMetadata(() => AlarmSteps).OnChanged(pvc => OnPropertyChanged(() => ShouldShowSteps));
            // Raises a change for ShouldShowWarningMessage, which is derived from WarningMessage;
            // only the False acknowledge type sets a warning.
            GetPropertyMetadata(() => WarningMessage).OnChanged(pvc => OnPropertyChanged(() => ShouldShowWarningMessage));

            // listen for changes on executed alarm steps (for revalidation)
            broker.Subscribe<AlarmStepExecutedChanged>(
                this,
                InvocationModel.Default,
                (s, m) =>
                {
                    // From when the ack has been tried, every entry in the aggregation control to the user
                    // must be validated after every step execution attempt change
                    if (ackAlreadyTried)
                    {
                        // Revalidation is marshalled to the dispatcher, and the second argument
                        // checks that the dialog has not been disposed before the step-executed
                        // message is acted on.
                        dispatcher.SafeAccessAsync(() => Validate(ValidationBehavior.TriggerValidationErrorsOnBindedProperties), () => !disposed);
                    }
                });
        }

        #endregion

        #region Alarms, AlarmSteps, UserNotes (VM properties)

        public List<AlarmGridViewItemViewModel> Alarms
        {
            get { return GetPropertyValue(() => Alarms); }
            private set { SetPropertyValue(() => Alarms, value); }
        }

        public ObservableCollection<AlarmStepGridViewItemViewModel> AlarmSteps
        {
            get { return GetPropertyValue(() => AlarmSteps); }
            private set { SetPropertyValue(() => AlarmSteps, value); }
        }

        /// <summary>
        /// False when the first alarm has no step descriptions or when the list is still the
        /// initial empty one.
        /// </summary>
        public bool HasSteps
        {
            get { return AlarmSteps.Any(); }
        }

        /// <summary>
        /// Steps are shown only for a Normal acknowledge; False and Force dialogs hide them and the
        /// step validation rule also skips them.
        /// </summary>
        public bool ShouldShowSteps
        {
            get { return HasSteps && AcknowledgeType == AcknowledgeType.Normal; }
        }

        public string UserNotes
        {
            get { return GetPropertyValue(() => UserNotes); }
            set { SetPropertyValue(() => UserNotes, value); }
        }

        #endregion

        #region Title, SelectedAlarmsSubtitle, WarningMessage, AckButtonText, PerformingAck (VM properties)

        public string Title
        {
            get { return GetPropertyValue(() => Title); }
            private set { SetPropertyValue(() => Title, value); }
        }

        public string SelectedAlarmsSubtitle
        {
            get { return GetPropertyValue(() => SelectedAlarmsSubtitle); }
            private set { SetPropertyValue(() => SelectedAlarmsSubtitle, value); }
        }

        public string WarningMessage
        {
            get { return GetPropertyValue(() => WarningMessage); }
            private set { SetPropertyValue(() => WarningMessage, value); }
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so both the initial empty string and null hide the warning.
        /// </summary>
        public bool ShouldShowWarningMessage
        {
            get { return !WarningMessage.IsNullOrEmpty(); }
        }

        public string AckButtonText
        {
            get { return GetPropertyValue(() => AckButtonText); }
            private set { SetPropertyValue(() => AckButtonText, value); }
        }

        public bool PerformingAck
        {
            get { return GetPropertyValue(() => PerformingAck); }
            private set { SetPropertyValue(() => PerformingAck, value); }
        }

        #endregion

        /// <summary>
        /// AcknowledgeType must be set first, because the Alarms change handler and the validation
        /// rules read it.
        /// </summary>
        public void Initialize(AcknowledgeType acknowledgeType, IEnumerable<IAlarm> alarms)
        {
            AcknowledgeType = acknowledgeType;

            List<AlarmGridViewItemViewModel> tmpAlarms = new List<AlarmGridViewItemViewModel>();
            // Each row view model comes from the resolver with Initialize(alarm) applied, keeping
            // the input order.
            alarms.ForEach(
                alarm =>
                {
                    AlarmGridViewItemViewModel alarmVM = viewModelResolver.GetViewModel<AlarmGridViewItemViewModel>(
                        vm => vm.Initialize(alarm));
                    tmpAlarms.Add(alarmVM);
                });

            // Assigning Alarms fires the change handler in the constructor, which may replace
            // AlarmSteps.
            Alarms = tmpAlarms;

            // For example, three alarms give true and the SelectedAlarms subtitle, while one or
            // zero alarms give false and the singular SelectedAlarm strings.
            isBatchMode = Alarms.Count() > 1;
            if (isBatchMode)
            {
                SelectedAlarmsSubtitle = Strings.SelectedAlarms;
            }
            else
            {
                SelectedAlarmsSubtitle = Strings.SelectedAlarm;
            }

            // A value outside the three cases leaves Title and AckButtonText at their earlier
            // values, the empty string after construction.
            switch (AcknowledgeType)
            {
                case AcknowledgeType.Normal:
                    Title = Strings.AlarmAcknowledge;
                    AckButtonText = Strings.Ack;
                    break;
                // A False acknowledge is the only one that sets WarningMessage, which in turn
                // shows the warning through ShouldShowWarningMessage.
                case AcknowledgeType.False:
                    if (isBatchMode)
                    {
                        Title = Strings.FalseAlarmsAcknowledgeInBatchMode;
                        WarningMessage = Strings.FalseAlarmsAcknowledgeWarningMessage;
                        AckButtonText = Strings.FalseAcks;
                    }
                    else
                    {
                        Title = Strings.FalseAlarmAcknowledge;
                        WarningMessage = Strings.FalseAlarmAcknowledgeWarningMessage;
                        AckButtonText = Strings.FalseAck;
                    }
                    break;
                // Force uses the same button text for one or many alarms; only the title changes
                // with the count.
                case AcknowledgeType.Force:
                    if (isBatchMode)
                    {
                        Title = Strings.ForceAlarmsAcknowledgeInBatchMode;
                        AckButtonText = Strings.ForceAck;
                    }
                    else
                    {
                        Title = Strings.ForceAlarmAcknowledge;
                        AckButtonText = Strings.ForceAck;
                    }
                    break;
            }
        }

        #region IDataErrorInfo, new AbstractViewModel validation methodology

        /// <summary>
        /// Builds two rules: one on UserNotes with the UserNotesCannotBeEmpty message and one on
        /// AlarmSteps with the NotAllStepsCompleted message, both read through IDataErrorInfo.
        /// </summary>
        protected override IValidationService GetValidationService()
        {
            var validatorFactory = new ValidatorBaseFactory();
            var validator = validatorFactory.CreateValidator<AlarmAckViewModel>();
            var validator1 = validator
                .AddRule(vm => vm.UserNotes,
                    ctx =>
                    {
                        // For a Normal acknowledge, notes are required only when the first alarm's
                        // event configuration asks for a user comment; otherwise any notes,
                        // including empty ones, pass.
                        if (AcknowledgeType == AcknowledgeType.Normal)
                        {
                            // Only the first alarm is checked, so in a batch the comment
                            // requirement comes from that alarm alone.
                            AlarmGridViewItemViewModel alarmVM = Alarms.FirstOrDefault();
                            // The null checks walk the chain from the row to the Acknowledge
                            // settings; a missing link anywhere makes the notes optional.
                            if (
                                alarmVM != null &&
                                alarmVM.Alarm != null &&
                                alarmVM.Alarm.Event != null &&
                                alarmVM.Alarm.Event.Alarm != null &&
                                alarmVM.Alarm.Event.Alarm.Acknowledge != null &&
                                alarmVM.Alarm.Event.Alarm.Acknowledge.UserCommentRequired &&
                                string.IsNullOrEmpty(UserNotes))
                            {
                                return RuleEvaluation.Invalid;
                            }

                            return RuleEvaluation.Valid;
                        }
                        // False and Force acknowledges always require notes: an empty string or
                        // null is Invalid, while any other text is Valid.
                        if (string.IsNullOrEmpty(UserNotes))
                        {
                            return RuleEvaluation.Invalid;
                        }

                        return RuleEvaluation.Valid;
                    }, Strings.UserNotesCannotBeEmpty)
                .AddRule(vm => vm.AlarmSteps,
                    ctx =>
                    {
                        // Step checks apply only to Normal; for False and Force the rule always
                        // returns Valid even if steps exist.
                        if (AcknowledgeType == AcknowledgeType.Normal)
                        {
                            // A step counts as done when it is flagged either executed or not
                            // executed; one step with neither flag blocks the acknowledge.
                            if (AlarmSteps.Any(it => !it.IsExecuted && !it.IsNotExecuted))
                            {
                                return RuleEvaluation.Invalid;
                            }
                        }

                        return RuleEvaluation.Valid;
                    }, Strings.NotAllStepsCompleted);

            // Both rules go into a single validation service bound to this instance.
            return new EntityValidationService<AlarmAckViewModel>(this, new[] { validator1 });
        }

        // prevalidate the entity with a method defined internally in this class
        bool ICanBeValidated.Validate() { return base.Validate(); }

        // prevalidate the entity with a method defined internally in this class
        bool ICanBeValidated.Validate(ValidationBehavior behavior) { return base.Validate(behavior); }

        /// <summary>
        /// Forwards subscriptions straight to the base Validated event, so callers of the interface
        /// get the same notifications.
        /// </summary>
        event EventHandler ICanBeValidated.Validated
        {
            add { base.Validated += value; }
            remove { base.Validated -= value; }
        }

        #endregion

        #region Ack, Cancel

        /// <summary>
        /// Turns false between Ack and the dispatcher callbacks that reset PerformingAck, which
        /// keeps the command from starting a second background run.
        /// </summary>
        public bool CanAck
        {
            get { return !PerformingAck; }
        }

        /// <summary>
        /// PerformingAck is set on the calling thread before the task starts, so CanAck turns false
        /// at once.
        /// </summary>
        public void Ack()
        {
            PerformingAck = true;
            // Validation and the SDK calls run off the UI thread; every UI change made inside goes
            // back through the dispatcher.
            Task.Factory.StartNew(AckAlarmsAfterValidation);
        }

        public bool CanCancel
        {
            get { return false; }
        }

        /// <summary>
        /// Cancel takes the same path as a successful acknowledge: both notify that the alarm
        /// action is over and ask for the view to close.
        /// </summary>
        public void Cancel()
        {
            CloseView();
        }

        private void CloseView()
        {
            // Sent before the close request so listeners learn that the alarm action has finished
            // before the view goes away.
            broker.Broadcast(this, new ActionOnAlarmsFinished());
            broker.Broadcast(this, new CloseViewRequest(this));
        }

        #endregion

        #region Not so interesting internal implementation etc...

        // current alarmAck view settings
        private AcknowledgeType AcknowledgeType;

        // ack alarm requests related variables
        private bool ackAlreadyTried;

        // flag to tell if we are in batch mode
        private bool isBatchMode;

        // the cleint api reference
        private readonly IClientSdk clientSdk;

        /// <summary>
        ///     A Factory to retrieve common settings.
        /// </summary>
        private readonly ICommonSettingsFactory commonSettingsFactory;

        // view model resoulver
        private readonly IViewModelResolver viewModelResolver;

        #endregion

        #region Dispose Support

        // disposed flag
        private bool disposed;

        // disposing method
        protected override void Dispose(bool disposing)
        {
            // The disposed flag makes a second call skip the child cleanup, but the base Dispose
            // still runs every time.
            if (!disposed)
            {
                if (disposing)
                {
                    // The row and step view models are owned by this dialog, so they are disposed
                    // here and the lists are emptied.
                    Alarms.ForEach(it => it.Dispose());
                    Alarms.Clear();

                    AlarmSteps.ForEach(it => it.Dispose());
                    AlarmSteps.Clear();
                }

                // The flag is set for either value of disposing, so dispatcher callbacks whose
                // guard checks !disposed see it set.
                disposed = true;
            }

            base.Dispose(disposing);
        }

        // log
        private static readonly ILog log = LogManager.GetLogger(typeof(AlarmAckViewModel));

        /// <summary>
        /// Runs on a task started by Ack; it reads Alarms, UserNotes and AcknowledgeType off the UI
        /// thread.
        /// </summary>
        private void AckAlarmsAfterValidation()
        {
            // Once set, the flag stays true, and from then on each AlarmStepExecutedChanged
            // message triggers a new validation.
            if (!ackAlreadyTried)
            {
                ackAlreadyTried = true;
            }

            // TriggerValidationErrorsOnBindedProperties makes the failing rules show on the bound
            // fields; when validation fails only the final reset of PerformingAck runs.
            if (Validate(ValidationBehavior.TriggerValidationErrorsOnBindedProperties))
            {
                // The module must be non-null, connected and available; otherwise one error box
                // names it, or shows Unknown for both its name and address when it is null.
                IEventManagerModule eventManagerModule = clientSdk.GetActiveEventManagerModule();
                if ((eventManagerModule != null) &&
                    (eventManagerModule.IsConnected) &&
                    (eventManagerModule.IsAvailable))
                {
                    // Each alarm is acknowledged on its own with the same type and notes, so a
                    // batch can produce one close or one error box per alarm.
                    Alarms.ForEach(
                        alarmVM =>
                        {
                            try
                            {
                                // The try covers only starting the request and attaching the
                                // continuation; exceptions raised later inside the continuation do
                                // not reach these catch blocks.
                                alarmVM.Alarm.Ack(AcknowledgeType, UserNotes)
                                    .ContinueWith(
                                        response =>
                                            {
                                                // Reading Result in the continuation rethrows,
                                                // wrapped, any failure of the acknowledge task.
                                                AlarmRequestDetailedResult result = response.Result;
                                                if (result != null)
                                                {
                                                    // A true result closes the view straight from the
                                                    // continuation thread without going through the
                                                    // dispatcher.
                                                    if (result.Result)
                                                    {
                                                        CloseView();
                                                    }
                                                    else
                                                    {
                                                        // A failed acknowledge shows the SDK's detailed
                                                        // reason after the AlarmAckFailed text, in the form
                                                        // "prefix: details".
                                                        dispatcher.SafeAccessAsync(() =>
                                                            {
                                                                broker.Dispatch(
                                                                    this,
                                                                    new ShowMetroMessageBoxInsideWindow(
                                                                        string.Format(
                                                                            "{0}: {1}",
                                                                            Strings.AlarmAckFailed,
                                                                            result.ResultDetailsToString()),
                                                                        Strings.Error,
                                                                        MessageBoxButton.OK,
                                                                        MessageBoxImage.Error));

                                                                // For this one detail value the view also closes
                                                                // after the error box is shown.
                                                                if (result.ResultDetails == OpResultDetails.OpSrvrAckAFNFD)
                                                                {
                                                                    CloseView();
                                                                }
                                                            },
                                                            () => !disposed);
                                                    }
                                                }
                                                else
                                                {
                                                    // A null result has no details to show, so the box
                                                    // uses UnknownError.
                                                    dispatcher.SafeAccessAsync(() =>
                                                        {
                                                            broker.Broadcast(
                                                                this,
                                                                new ShowMetroMessageBoxInsideWindow(
                                                                    string.Format(
                                                                        "{0}: {1}",
                                                                        Strings.AlarmAckFailed,
                                                                        Strings.UnknownError),
                                                                    Strings.Error,
                                                                    MessageBoxButton.OK,
                                                                    MessageBoxImage.Error));
                                                        },
                                                        () => !disposed);
                                                }
                                            });
                            }
                            catch (InvalidOperationException e)
                            {
                                // The reset and the box both run through the dispatcher because
                                // this catch runs on the background task.
                                dispatcher.SafeAccessAsync(() =>
                                    {
                                        PerformingAck = false;
                                        string message = e.Message;
                                        // For example, "Step: Open valve" splits into two parts
                                        // and becomes NotAllStepsCompleted followed by ": Open
                                        // valve"; a message with no colon or with two colons is
                                        // shown as it is.
                                        string[] split = message.Split(new[] { ':' });
                                        if (split.Length == 2)
                                        {
                                            message = string.Format("{0}: {1}", Strings.NotAllStepsCompleted, split[1]);
                                        }

                                        broker.Broadcast(
                                            this,
                                            new ShowMetroMessageBoxInsideWindow(
                                                string.Format(
                                                    "{0}:\n\n{1}",
                                                    Strings.AlarmAckFailed,
                                                    message),
                                                Strings.Error,
                                                MessageBoxButton.OK,
                                                MessageBoxImage.Error));
                                    },
                                    () => !disposed);
                            }
                            catch (Exception)
                            {
                                // Any other exception from starting the request gives the generic
                                // UnknownError box, and the exception text is not shown.
                                dispatcher.SafeAccessAsync(() =>
                                    {
                                        PerformingAck = false;
                                        broker.Broadcast(
                                            this,
                                            new ShowMetroMessageBoxInsideWindow(
                                                string.Format(
                                                    "{0}: {1}",
                                                    Strings.AlarmAckFailed,
                                                    Strings.UnknownError),
                                                Strings.Error,
                                                MessageBoxButton.OK,
                                                MessageBoxImage.Error));
                                    },
                                    () => !disposed);
                            }
                            finally
                            {
                                // Runs for each alarm as soon as its request has been started, not
                                // when the acknowledge completes, so the button can be enabled
                                // again while results are still pending.
                                dispatcher.SafeAccessAsync(() => PerformingAck = false, () => !disposed);
                            }
                        });
                }
                else
                {
                    // The reset and the box are queued together on the dispatcher; the module's
                    // node name and address are read inside that callback.
                    dispatcher.SafeAccessAsync(() =>
                        {
                            PerformingAck = false;
                            // The name and address fall back to Unknown when no active module
                            // exists.
                            string eventManagerModuleName = eventManagerModule != null ? eventManagerModule.Node.Name : Strings.Unknown;
                            string eventManagerModuleAddress = eventManagerModule != null ? eventManagerModule.Node.Address : Strings.Unknown;
                            string message = string.Format("\n{0} ({1} - {2})", Strings.EventManagerModuleOffline, eventManagerModuleName, eventManagerModuleAddress);
                            broker.Dispatch(
                                this,
                                new ShowMetroMessageBoxInsideWindow(message, Strings.Error,
                                    MessageBoxButton.OK, MessageBoxImage.Error));
                        },
                        () => !disposed);
                }
            }
            // Runs for every outcome, including failed validation, so a rejected attempt enables
            // the acknowledge command again.
            dispatcher.SafeAccessAsync(() => PerformingAck = false, () => !disposed);
        }

        #endregion
    }
}
