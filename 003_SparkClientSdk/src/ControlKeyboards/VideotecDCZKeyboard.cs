/*
 * Turns DirectInput joystick states from a DCZ keyboard into high-level events by comparing the
 * previous and current state in EvaluateStatus. In non-continuous mode, axis changes fire straight
 * away. In continuous mode they are stored in old/new tuples whose setters signal a background
 * thread, and that thread keeps re-firing each position about every 50 ms until the axis returns
 * to zero. Initialize must be called after construction to start or stop that thread, and
 * ContinuosMode switches modes later. Dispose stops the thread and releases its wait handles.
 */
namespace Spark.Client.Sdk.ControlKeyboards
{
    using System;
    using System.Threading;

    using SharpDX.DirectInput;

    public class VideotecDCZKeyboard : AbstractDirectInputControlKeyboard
    {
        /// <summary>
        /// Indexes into JoystickState.Buttons for each key; the number keys double as preset or
        /// patrol selectors while the matching smart button is held.
        /// </summary>
        private static class Consts
        {
            public const int Button1 = 0;
            public const int Button2 = 1;
            public const int Button3 = 2;
            public const int Button4 = 3;
            public const int Button5 = 4;
            public const int Button6 = 5;
            public const int Button7 = 6;
            public const int Button8 = 7;
            public const int Button9 = 8;
            public const int ReverseFrameButton = 9;
            public const int Button0 = 10;
            public const int ForwardFrameButton = 11;
            public const int FocusNearButton = 12;
            public const int FocusFarButton = 13;
            public const int FocusSmartbuttons = 14;
            public const int PresetSmartbuttons = 15;
            public const int WasherSmartbuttons = 16;
            public const int WiperSmartbuttons = 17;
            public const int RecordingButton = 20;
            public const int PatrolSmartbuttons = 31;
            public const int JogPrevSmartbuttons = 32;
            public const int JogNextSmartbuttons = 33;
        }

        /// <summary>
        /// True uses the background repeating thread; false fires axis events directly from
        /// EvaluateStatus.
        /// </summary>
        private bool continuosMode;
        
        public Joystick JoystickInstance { get; }

        /// <summary>
        /// Each tuple holds the previous value in Item1 and the current value in Item2; only Item2
        /// decides whether a change is signalled and whether the thread keeps repeating.
        /// </summary>
        private Tuple<short, short> controlKeyboardPanPosition;
        private Tuple<short, short> controlKeyboardTiltPosition;
        private Tuple<short, short> controlKeyboardZoomPosition;
        private Tuple<short, short> controlKeyboardShuttlePosition;

        private bool disposed;

        /// <summary>
        /// The thread and its four manual-reset events are recreated on each start and closed on
        /// each stop; the stop event is index 0 in the thread's wait list.
        /// </summary>
        private Thread panTiltZoomThread;
        private ManualResetEvent eventPanTiltZoomThreadStop;
        private ManualResetEvent eventPanTiltChanged;
        private ManualResetEvent eventZoomChanged;
        private ManualResetEvent eventShuttleChanged;

        /// <summary>
        /// Identity fields come from the joystick's device information and stay unset for a null
        /// joystick. Continuous mode takes effect only once Initialize runs.
        /// </summary>
        public VideotecDCZKeyboard(Joystick joystick, bool continuosMode = true)
            : base()
        {

            controlKeyboardPanPosition = new Tuple<short, short>(0, 0);
            controlKeyboardTiltPosition = new Tuple<short, short>(0, 0);
            controlKeyboardZoomPosition = new Tuple<short, short>(0, 0);
            controlKeyboardShuttlePosition = new Tuple<short, short>(0, 0);

            disposed = false;
            JoystickInstance = joystick;
            if (joystick != null)
            {
                Vendor = "Videotec";

                Model = "DCZ";

                Name = joystick.Information.ProductName;

                Uid = joystick.Information.InstanceGuid;
            }
            this.continuosMode = continuosMode;
        }

        public void Initialize()
        {
            // The position setters signal events that exist only after startPanTiltZoomThread, so
            // in continuous mode this must run before states are evaluated.
            if (continuosMode)
            {
                startPanTiltZoomThread();

                ControlKeyboardPanPosition = ControlKeyboardPanPosition;
            }
            else
            {
                stopPanTiltZoomThread();
            }
        }

        public override bool ContinuosMode
        {
            get 
            {
                return continuosMode;
            }
            set {
                // Only a real change starts or stops the thread, so assigning the same value twice
                // never creates a second thread.
                if (continuosMode != value)
                {
                    continuosMode = value;
                    if (continuosMode)
                    {
                        startPanTiltZoomThread();

                        ControlKeyboardPanPosition = ControlKeyboardPanPosition;
                    }
                    else
                    {
                        stopPanTiltZoomThread();
                    }
                }
            }
        }

        private Tuple<short, short> ControlKeyboardPanPosition
        {
            get
            {
                return controlKeyboardPanPosition;
            }
            set
            {
                // Compares only the new value, so repeated identical readings store nothing and do
                // not re-signal. While the thread runs, the event stays set anyway as long as the
                // position is non-zero.
                if (controlKeyboardPanPosition?.Item2 != value.Item2)
                {
                    controlKeyboardPanPosition = value;
                    eventPanTiltChanged.Set();
                }
            }
        }

        private Tuple<short, short> ControlKeyboardTiltPosition
        {
            get
            {
                return controlKeyboardTiltPosition;
            }
            set
            {
                if (controlKeyboardTiltPosition?.Item2 != value.Item2)
                {
                    controlKeyboardTiltPosition = value;
                    eventPanTiltChanged.Set();
                }
            }
        }

        private Tuple<short, short> ControlKeyboardZoomPosition
        {
            get
            {
                return controlKeyboardZoomPosition;
            }
            set
            {
                if (controlKeyboardZoomPosition?.Item2 != value.Item2)
                {
                    controlKeyboardZoomPosition = value;
                    eventZoomChanged.Set();
                }
            }
        }

        private Tuple<short, short> ControlKeyboardShuttlePosition
        {
            get
            {
                return controlKeyboardShuttlePosition;
            }
            set
            {
                if (controlKeyboardShuttlePosition?.Item2 != value.Item2)
                {
                    controlKeyboardShuttlePosition = value;
                    eventShuttleChanged.Set();
                }
            }
        }

        /// <summary>
        /// All three input kinds are reported as supported, matching the joystick, shuttle and key
        /// events raised below.
        /// </summary>
        public override bool IsJoystickSupported
        {
            get { return true; }
        }

        public override bool IsShuttleSupported
        {
            get { return true; }
        }

        public override bool IsKeyboardSupported
        {
            get { return true; }
        }

        protected override void EvaluateStatus(JoystickState oldStatus, JoystickState newStatus)
        {
            // With no previous state, a default JoystickState (axes zero, no buttons down) is
            // used. So on the first call any deflected axis counts as changed and any held button
            // counts as a fresh press.
            if (oldStatus == null)
            {
                oldStatus = new JoystickState();
            }

            // A change on either axis reports both pan and tilt; X keeps its sign while Y is
            // negated.
            if (oldStatus.X != newStatus.X || oldStatus.Y != newStatus.Y)
            {
                if (ContinuosMode)
                {
                    // In continuous mode the readings are only stored as tuples, and the thread,
                    // not this method, raises the event.
                    ControlKeyboardPanPosition = new Tuple<short,short>((short)oldStatus.X, (short)newStatus.X);
                    ControlKeyboardTiltPosition = new Tuple<short, short>((short)-oldStatus.Y, (short)-newStatus.Y);
                }
                else
                {
                    FireOnPanTiltPosition(new PanTiltPositionArgs((short)oldStatus.X, (short)-oldStatus.Y, (short)newStatus.X, (short)-newStatus.Y));
                }
            }

            // Zoom uses the negated Z axis, so Z = 100 becomes -100; the shuttle below negates
            // RotationX the same way.
            if (oldStatus.Z != newStatus.Z)
            {
                if (ContinuosMode)
                {
                    ControlKeyboardZoomPosition = new Tuple<short, short>((short)-oldStatus.Z, (short)-newStatus.Z);
                }
                else
                {
                    FireOnZoomPosition(new ZoomPositionArgs((short)-oldStatus.Z, (short)-newStatus.Z));
                }
            }

            if (oldStatus.RotationX != newStatus.RotationX)
            {
                if (ContinuosMode)
                {
                    ControlKeyboardShuttlePosition = new Tuple<short, short>((short)-oldStatus.RotationX, (short)-newStatus.RotationX);
                }
                else
                {
                    FireOnShuttlePosition(new ShuttlePositionArgs((short)-oldStatus.RotationX, (short)-newStatus.RotationX)); 
                }
            }

            // Rec, focus auto, washer and wiper fire once per press, only when the button goes
            // from up to down.
            if (newStatus.Buttons[Consts.RecordingButton] && !oldStatus.Buttons[Consts.RecordingButton])
            {
                FireOnRec(new EventArgs());
            }

            if (newStatus.Buttons[Consts.FocusSmartbuttons] && !oldStatus.Buttons[Consts.FocusSmartbuttons])
            {
                FireOnFocusAuto(new EventArgs());
            }

            // Focus near and far, jog and frame-step buttons are level-triggered: they fire on
            // every evaluation while held, not just on the press.
            if (newStatus.Buttons[Consts.FocusNearButton])
            {
                FireOnFocusNear(new EventArgs());
            }

            if (newStatus.Buttons[Consts.FocusFarButton])
            {
                FireOnFocusFar(new EventArgs());
            }

            if (newStatus.Buttons[Consts.WasherSmartbuttons] && !oldStatus.Buttons[Consts.WasherSmartbuttons])
            {
                FireOnWasher(new EventArgs());
            }

            if (newStatus.Buttons[Consts.WiperSmartbuttons] && !oldStatus.Buttons[Consts.WiperSmartbuttons])
            {
                FireOnWiper(new EventArgs());
            }

            if (newStatus.Buttons[Consts.JogPrevSmartbuttons])
            {
                FireOnJogPrev(new EventArgs());
            }

            if (newStatus.Buttons[Consts.JogNextSmartbuttons])
            {
                FireOnJogNext(new EventArgs());
            }

            if (newStatus.Buttons[Consts.ReverseFrameButton])
            {
                FireOnPrevFrame(new EventArgs());
            }

            if (newStatus.Buttons[Consts.ForwardFrameButton])
            {
                FireOnNextFrame(new EventArgs());
            }

            // Buttons
            if (newStatus.Buttons[Consts.Button1] && !oldStatus.Buttons[Consts.Button1])
            {
                // On a press of key 1, the preset smart button takes priority over the patrol one,
                // and with neither held the key means play. Likewise, without a smart button keys
                // 2, 3, 4, 6, 7 and 9 mean stop, pause, rewind, fast forward, first frame and last
                // frame.
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    FireOnPreset(new PresetArgs(1));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(1));
                }
                else
                {
                    FireOnPlay(new EventArgs());
                }
            }

            if (newStatus.Buttons[Consts.Button2] && !oldStatus.Buttons[Consts.Button2])
            {
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    FireOnPreset(new PresetArgs(2));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(2));
                }
                else
                {
                    FireOnStop(new EventArgs());
                }
            }

            if (newStatus.Buttons[Consts.Button3] && !oldStatus.Buttons[Consts.Button3])
            {
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    FireOnPreset(new PresetArgs(3));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(3));
                }
                else
                {
                    FireOnPause(new EventArgs());
                }
            }

            if (newStatus.Buttons[Consts.Button4] && !oldStatus.Buttons[Consts.Button4])
            {
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    FireOnPreset(new PresetArgs(4));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(4));
                }
                else
                {
                    FireOnRewind(new EventArgs());
                }
            }

            // Key 5 has no plain action, so it fires only while a smart button is held; keys 8 and
            // 0 below behave the same.
            if (newStatus.Buttons[Consts.Button5] && !oldStatus.Buttons[Consts.Button5])
            {
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    FireOnPreset(new PresetArgs(5));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(5));
                }
            }

            if (newStatus.Buttons[Consts.Button6] && !oldStatus.Buttons[Consts.Button6])
            {
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    FireOnPreset(new PresetArgs(6));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(6));
                }
                else
                {
                    FireOnFastForward(new EventArgs());
                }
            }

            if (newStatus.Buttons[Consts.Button7] && !oldStatus.Buttons[Consts.Button7])
            {
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    FireOnPreset(new PresetArgs(7));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(7));
                }
                else
                {
                    FireOnFirstFrame(new EventArgs());
                }
            }

            if (newStatus.Buttons[Consts.Button8] && !oldStatus.Buttons[Consts.Button8])
            {
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    FireOnPreset(new PresetArgs(8));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(8));
                }
            }

            if (newStatus.Buttons[Consts.Button9] && !oldStatus.Buttons[Consts.Button9])
            {
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    FireOnPreset(new PresetArgs(9));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(9));
                }
                else
                {
                    FireOnLastFrame(new EventArgs());
                }
            }

            if (newStatus.Buttons[Consts.Button0] && !oldStatus.Buttons[Consts.Button0])
            {
                if (newStatus.Buttons[Consts.PresetSmartbuttons])
                {
                    // Key 0 maps to preset or patrol number 0, not 10.
                    FireOnPreset(new PresetArgs(0));
                }
                else if (newStatus.Buttons[Consts.PatrolSmartbuttons])
                {
                    FireOnPatrol(new PatrolArgs(0));
                }
            }
        }

        /// <summary>
        /// Fresh events are created each time. A change event is set up front when the last stored
        /// position is non-zero, so a deflection held while switching into continuous mode keeps
        /// being reported.
        /// </summary>
        private void startPanTiltZoomThread()
        {
            eventPanTiltZoomThreadStop = new ManualResetEvent(false);
            eventPanTiltChanged = new ManualResetEvent(false);
            eventZoomChanged = new ManualResetEvent(false);
            eventShuttleChanged = new ManualResetEvent(false);
            eventPanTiltZoomThreadStop.Reset();
            eventPanTiltChanged.Reset();
            eventZoomChanged.Reset();
            eventShuttleChanged.Reset();

            if (ControlKeyboardPanPosition?.Item2 != 0 || ControlKeyboardTiltPosition?.Item2 != 0)
            {
                eventPanTiltChanged.Set();
            }

            if (ControlKeyboardZoomPosition?.Item2 != 0)
            {
                eventZoomChanged.Set();
            }

            if (ControlKeyboardShuttlePosition?.Item2 != 0)
            {
                eventShuttleChanged.Set();
            }

            panTiltZoomThread = new Thread(() =>
                {
                    var waitHandles = new WaitHandle[] {
                        eventPanTiltZoomThreadStop, 
                        eventPanTiltChanged,
                        eventZoomChanged,
                        eventShuttleChanged};
                    try
                    {
                        // Each pass first waits up to 50 ms for the stop event, which spaces
                        // repeats about 50 ms apart. It then blocks until any event is set, and
                        // index 0, the stop event, ends the loop.
                        while (!eventPanTiltZoomThreadStop.WaitOne(50))
                        {
                            if (WaitHandle.WaitAny(waitHandles) == 0)
                            {
                                break;
                            }

                            // WaitOne(0) only tests the event. It stays set while the stick is
                            // deflected, so the same position is fired again on every pass until
                            // both axes read zero.
                            if (eventPanTiltChanged.WaitOne(0))
                            {
                                // Pan and Tilt changed
                                FireOnPanTiltPosition(new PanTiltPositionArgs(
                                    controlKeyboardPanPosition.Item1, 
                                    controlKeyboardTiltPosition.Item1,
                                    controlKeyboardPanPosition.Item2,
                                    controlKeyboardTiltPosition.Item2));
                                // Once both axes rest at zero the event is reset and the values
                                // are checked again. If a setter stored a non-zero value and set
                                // the event between the check and the reset, setting it again
                                // keeps that change from being lost.
                                if (controlKeyboardPanPosition.Item2 == 0 &&
                                    controlKeyboardTiltPosition.Item2 == 0)
                                {
                                    eventPanTiltChanged.Reset();
                                    if (controlKeyboardPanPosition.Item2 != 0 ||
                                        controlKeyboardTiltPosition.Item2 != 0)
                                    {
                                        eventPanTiltChanged.Set();
                                    }
                                }
                            }

                            if (eventZoomChanged.WaitOne(0))
                            {
                                // Zoom changed
                                FireOnZoomPosition(new ZoomPositionArgs(
                                    ControlKeyboardZoomPosition.Item1,
                                    ControlKeyboardZoomPosition.Item2));
                                // Zoom and shuttle follow the same fire, reset-at-zero and recheck
                                // pattern, each with its own event.
                                if (ControlKeyboardZoomPosition.Item2 == 0)
                                {
                                    eventZoomChanged.Reset();
                                    if (ControlKeyboardZoomPosition.Item2 != 0)
                                    {
                                        eventZoomChanged.Set();
                                    }
                                }
                            }

                            if (eventShuttleChanged.WaitOne(0))
                            {
                                // Shuttle changed
                                FireOnShuttlePosition(new ShuttlePositionArgs(
                                    ControlKeyboardShuttlePosition.Item1,
                                    ControlKeyboardShuttlePosition.Item2));
                                if (ControlKeyboardShuttlePosition.Item2 == 0)
                                {
                                    eventShuttleChanged.Reset();
                                    if (ControlKeyboardShuttlePosition.Item2 != 0)
                                    {
                                        eventShuttleChanged.Set();
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception)
                    { }
                    // Quit thread
                    return;
                }
            )
            {
                // As a background thread it does not keep the process alive if Dispose is never
                // called.
                Name = "panTiltZoomThread",
                IsBackground = true,
            };
            panTiltZoomThread.Start();

            return;
        }

        private void stopPanTiltZoomThread()
        {
            // Signals stop and joins so the thread has left its wait before the events are closed.
            // The null checks let this run when no thread was started, as Initialize does in
            // non-continuous mode.
            if (panTiltZoomThread != null)
            {
                eventPanTiltZoomThreadStop.Set();
                panTiltZoomThread.Join();
                panTiltZoomThread = null;
            }
            eventPanTiltZoomThreadStop?.Close();
            eventPanTiltZoomThreadStop?.Dispose();
            eventPanTiltChanged?.Close();
            eventPanTiltChanged?.Dispose();
            eventZoomChanged?.Close();
            eventZoomChanged?.Dispose();
            eventShuttleChanged?.Close();
            eventShuttleChanged?.Dispose();
        }

        private short NormalizeAxis(int rawValue, bool limited)
        {
            double fullRange = 0xFFFF;
            if (limited)
            {
                rawValue = rawValue - 0x4924;
                fullRange = 0x6E83;
            }
            return Convert.ToInt16((rawValue * 200 / fullRange) - 100);
        }

        private short NormalizeAxis(int rawValue)
        {
            return NormalizeAxis(rawValue, false);
        }
        #region IDisposable implementation

        protected override void Dispose(bool disposing)
        {
            // The guard makes a repeat call do nothing. The thread is stopped only on an explicit
            // Dispose, and the base Dispose then runs with the same flag.
            if (!disposed)
            {
                if (disposing)
                {
                    stopPanTiltZoomThread();
                }

                disposed = true;
                
                base.Dispose(disposing);
            }
        }

        #endregion
    }
}
