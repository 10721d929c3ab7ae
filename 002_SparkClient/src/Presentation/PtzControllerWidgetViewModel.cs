using System.Collections.Generic;
using System.Linq;
using log4net;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.Services;

namespace Spark.Client.Presentation
{
    /// <summary>
    /// Pan-tilt-zoom pad of the PTZ controller tool: moves, zooms and recalls the presets of the controller the
    /// selection points at (commands go to the controller's safe forms).
    /// </summary>
    public class PtzControllerWidgetViewModel : AbstractViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(PtzControllerWidgetViewModel));

        /// <summary>Speed of the pad's moves and zooms.</summary>
        private const int SPEED = 50;

        public PtzControllerWidgetViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => PtzController, () => null);
            SetInitialPropertyValue(() => SelectedDevice, () => null);
            SetInitialPropertyValue(() => Presets, () => new List<IPtzPreset>());
            SetInitialPropertyValue(() => SelectedPreset, () => null);
        }

        /// <summary>A selection without a PTZ controller: the pad is disabled.</summary>
        public void Initialize(AbstractDeviceViewModel selectedDevice)
        {
            Initialize(null, selectedDevice);
        }

        public void Initialize(IPtzController ptzController, AbstractDeviceViewModel selectedDevice)
        {
            PtzController = ptzController;
            SelectedDevice = selectedDevice;
            Presets = ptzController != null ? ptzController.Presets.ToList() : new List<IPtzPreset>();
            OnPropertyChanged(() => IsControllerAvailable);
        }

        public IPtzController PtzController
        {
            get { return GetPropertyValue(() => PtzController); }
            private set { SetPropertyValue(() => PtzController, value); }
        }

        public AbstractDeviceViewModel SelectedDevice
        {
            get { return GetPropertyValue(() => SelectedDevice); }
            private set { SetPropertyValue(() => SelectedDevice, value); }
        }

        public List<IPtzPreset> Presets
        {
            get { return GetPropertyValue(() => Presets); }
            private set { SetPropertyValue(() => Presets, value); }
        }

        public bool IsControllerAvailable { get { return PtzController != null; } }

        public bool CanMoveUp { get { return IsControllerAvailable; } }
        public void MoveUp() { Move(0, SPEED); }

        public bool CanMoveDown { get { return IsControllerAvailable; } }
        public void MoveDown() { Move(0, -SPEED); }

        public bool CanMoveLeft { get { return IsControllerAvailable; } }
        public void MoveLeft() { Move(-SPEED, 0); }

        public bool CanMoveRight { get { return IsControllerAvailable; } }
        public void MoveRight() { Move(SPEED, 0); }

        public bool CanStopMove { get { return IsControllerAvailable; } }
        public void StopMove()
        {
            Log(PtzController.StopMove());
        }

        public bool CanZoomIn { get { return IsControllerAvailable; } }
        public void ZoomIn()
        {
            Log(PtzController.Zoom(ZoomOperationType.ZoomIn, SPEED));
        }

        public bool CanZoomOut { get { return IsControllerAvailable; } }
        public void ZoomOut()
        {
            Log(PtzController.Zoom(ZoomOperationType.ZoomOut, SPEED));
        }

        public bool CanGoToHomePreset { get { return IsControllerAvailable; } }
        public void GoToHomePreset()
        {
            Log(PtzController.GoToHomePreset());
        }

        public IPtzPreset SelectedPreset
        {
            get { return GetPropertyValue(() => SelectedPreset); }
            set { SetPropertyValue(() => SelectedPreset, value); }
        }

        public bool CanGoToPreset { get { return IsControllerAvailable && SelectedPreset != null; } }
        public void GoToPreset()
        {
            Log(PtzController.GoToPreset(SelectedPreset.Index));
        }

        private void Move(int panSpeed, int tiltSpeed)
        {
            Log(PtzController.MoveSafe(panSpeed, tiltSpeed, 0));
        }

        private static void Log(System.Threading.Tasks.Task<PtzCommandResult> command)
        {
            command.ContinueWith(t => log.Error("PTZ command failed", t.Exception), System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
