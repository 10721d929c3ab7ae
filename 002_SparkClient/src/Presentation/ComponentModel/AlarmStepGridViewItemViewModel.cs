/*
 * Represents one step of an alarm procedure as a grid row with two mirrored check states,
 * IsExecuted and IsNotExecuted. Changing either one sets the other to its opposite, writes
 * IsExecuted back to the underlying AlarmStep and broadcasts AlarmStepExecutedChanged, so the step
 * object and listeners follow the row. Initialize has to run before either flag changes, because
 * the change hooks dereference AlarmStep, which starts as null.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.Client.Presentation.ComponentModel
{
    public class AlarmStepGridViewItemViewModel : AbstractViewModel
    {
        #region constructors

        public AlarmStepGridViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => AlarmStep, () => null);
            SetInitialPropertyValue(() => Index, (ushort) 0);
            SetInitialPropertyValue(() => Description, "");
            SetInitialPropertyValue(() => IsExecuted, () => false);
            SetInitialPropertyValue(() => IsNotExecuted, () => false);
            // RejectFailure has no change hook. It is only copied from the step.
            SetInitialPropertyValue(() => RejectFailure, false);

            GetPropertyMetadata(() => IsExecuted).OnChanged(
                pvc =>
                {
                    IsNotExecuted = !IsExecuted;
                    AlarmStep.IsExecuted = IsExecuted;
                    broker.Broadcast(this, new AlarmStepExecutedChanged());
                });

            GetPropertyMetadata(() => IsNotExecuted).OnChanged(
                pvc =>
                {
                    IsExecuted = !IsNotExecuted;
                    AlarmStep.IsExecuted = IsExecuted;
                    broker.Broadcast(this, new AlarmStepExecutedChanged());
                });
        }

        #endregion

        #region Properties WPF

        public IAlarmStep AlarmStep
        {
            get { return GetPropertyValue(() => AlarmStep); }
            private set { SetPropertyValue(() => AlarmStep, value); }
        }

        public ushort Index
        {
            get { return GetPropertyValue(() => Index); }
            private set { SetPropertyValue(() => Index, value); }
        }

        public string Description
        {
            get { return GetPropertyValue(() => Description); }
            private set { SetPropertyValue(() => Description, value); }
        }

        public bool IsExecuted
        {
            get { return GetPropertyValue(() => IsExecuted); }
            set { SetPropertyValue(() => IsExecuted, value); }
        }

        public bool IsNotExecuted
        {
            get { return GetPropertyValue(() => IsNotExecuted); }
            set { SetPropertyValue(() => IsNotExecuted, value); }
        }

        public bool RejectFailure
        {
            get { return GetPropertyValue(() => RejectFailure); }
            set { SetPropertyValue(() => RejectFailure, value); }
        }

        #endregion

        #region public methods

        public void Initialize(IAlarmStep alarmStep)
        {
            AlarmStep = alarmStep;
            Description = alarmStep.Description;
            Index = alarmStep.Index;
            // A null IsExecuted is shown as false. The next line uses a lifted negation: true
            // gives false, false gives true, and null stays null until ?? turns it into false. So
            // for a step with unknown state, both assignments pass false.
            IsExecuted = alarmStep.IsExecuted ?? false;
            IsNotExecuted = !alarmStep.IsExecuted ?? false;
            RejectFailure = alarmStep.RejectFailure;
        }

        #endregion
    }
}
