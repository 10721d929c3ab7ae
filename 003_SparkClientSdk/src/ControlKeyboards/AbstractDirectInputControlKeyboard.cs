/*
 * Reads a control keyboard through DirectInput via SharpDX. Connect opens the joystick identified
 * by Uid, with buffered absolute axes scaled to -100..100. It registers joystickEvent for input
 * notifications, acquires the device and starts a background thread. That thread waits on the stop
 * and notification events, polls the device, and hands the previous and current state to the
 * derived class's EvaluateStatus, which turns the differences into the base class events.
 * Disconnect and Dispose both signal stopEvent and join the thread before anything else happens.
 */
using System;
using System.Linq;
using System.Threading;
using SharpDX;
using SharpDX.DirectInput;

namespace Spark.Client.Sdk.ControlKeyboards
{
    public abstract class AbstractDirectInputControlKeyboard : AbstractControlKeyboard
    {
        #region Private & Protected Fields

        /// <summary>
        /// Indicates whether the object is disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Runs ThreadMain between Connect and Disconnect or Dispose.
        /// </summary>
        protected Thread thread;

        /// <summary>
        /// Manual reset, so once set it stays signaled. Both the WaitAny call and the loop
        /// condition then see it.
        /// </summary>
        protected ManualResetEvent stopEvent;

        /// <summary>
        /// Auto reset, so each device notification wakes the polling loop once.
        /// </summary>
        protected AutoResetEvent joystickEvent;
        
        protected Joystick joystick;

        private DirectInput directInput;

        #endregion

        #region Constructors

        protected AbstractDirectInputControlKeyboard()
        {
            // Events
            stopEvent = new ManualResetEvent(false);
            joystickEvent = new AutoResetEvent(false);
        }

        #endregion

        #region AbstractControlKeyboard Members

        public override void Connect()
        {
            // Availability is checked before the status, so an unavailable device throws even if
            // it is already connected.
            if (!IsAvailable)
            {
                throw new InvalidOperationException("Device not available!");
            }

            if (Status == ConnectionStatus.Connected)
            {
                throw new InvalidOperationException("Device already conected!");
            }

            // Connecting is raised before any device work, so listeners see the attempt begin.
            SetStatus(ConnectionStatus.Connecting);

            try
            {
                // Release any previous device resources
                if (joystick != null)
                {
                    // Objects left over from an earlier Connect are released before new ones are
                    // created, because Disconnect does not dispose them.
                    joystick.Dispose();
                    joystick = null;
                }
                if (directInput != null)
                {
                    directInput.Dispose();
                    directInput = null;
                }

                // Initialize DirectInput
                var dInput = new DirectInput();
                directInput = dInput;

                // Instantiate the joystick
                joystick = new Joystick(dInput, Uid);

                // Set BufferSize in order to use buffered data.
                joystick.Properties.BufferSize = 128;
                // Absolute mode reports axis positions rather than deltas since the last read.
                joystick.Properties.AxisMode = DeviceAxisMode.Absolute;
                // Axis values reach EvaluateStatus scaled to -100..100.
                joystick.Properties.Range = new InputRange(-100, 100);

                // Set the notification event
                joystickEvent.Reset();
                // The event is reset first, so a signal left from a previous session does not
                // cause a spurious poll.
                joystick.SetNotification(joystickEvent);

                // Acquire the joystick
                joystick.Acquire();

                // A previous Disconnect left this manual reset event set, and the new loop would
                // exit at once without this reset.
                stopEvent.Reset();
                thread = new Thread(ThreadMain);
                // A background thread does not keep the process alive if Disconnect is never
                // called.
                thread.IsBackground = true;
                thread.Start();

                SetStatus(ConnectionStatus.Connected);
            }
            catch (Exception)
            {
                // On any failure the status returns to Disconnected and the exception is rethrown.
                // Objects already created stay in the fields until the next Connect or Dispose.
                SetStatus(ConnectionStatus.Disconnected);

                throw;
            }
        }

        public override void Disconnect()
        {
            // Blocks until the polling thread exits. The joystick and DirectInput objects stay
            // allocated until the next Connect or Dispose.
            SetStatus(ConnectionStatus.Disconnecting);
            stopEvent.Set();
            if (thread != null)
            {
                thread.Join();
            }
            SetStatus(ConnectionStatus.Disconnected);
        }

        protected void ThreadMain()
        {
            // The first EvaluateStatus call gets null as the old state.
            JoystickState oldJoystickState = null;
            var handles = new WaitHandle[] {
                stopEvent,
                joystickEvent
            };

            while (!stopEvent.WaitOne(0))
            {
                // Any exception from waiting, polling or evaluation is caught and ignored, so the
                // loop keeps running until stop is signaled.
                try
                {
                    // WaitAny returns the lowest signaled index. When both events are set, stop
                    // (index 0) wins.
                    var handle = WaitHandle.WaitAny(handles);
                    if (handle == 0)
                    {
                        //// Global stop event
                        break;
                    }

                    joystick.Poll();
                    var newJoystickState = joystick.GetCurrentState();
                    // Events raised inside EvaluateStatus reach their handlers on this background
                    // thread.
                    EvaluateStatus(oldJoystickState, newJoystickState);
                    oldJoystickState = newJoystickState;
                }
                catch (SharpDXException)
                {
                }
                catch (Exception)
                {
                }
            }
        }

        #endregion        

        #region Abstract Members

        /// <summary>
        /// Compares the two states and raises the matching events. oldStatus is null on the first
        /// call.
        /// </summary>
        protected abstract void EvaluateStatus(JoystickState oldStatus, JoystickState newStatus);

        #endregion

        protected Device GetDevice()
        {
            // The DirectInput and Joystick created here are not stored in fields, so this class's
            // Dispose does not release them.
            var dInput = new DirectInput();
            return new Joystick(dInput, Uid);
        }

        #region Overrided Methods

        #region Dispose & Finalize Members

        /// <summary>
        /// The thread is stopped and joined before the events it waits on are closed and before the
        /// joystick is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    stopEvent.Set();
                    if (thread != null)
                    {
                        thread.Join();
                    }
                    stopEvent.Close();
                    stopEvent.Dispose();

                    // Dispose events
                    joystickEvent.Close();
                    joystickEvent.Dispose();

                    // Release any device resources.
                    if (joystick != null)
                    {
                        joystick.Dispose();
                    }
                    if (directInput != null)
                    {
                        directInput.Dispose();
                    }
                }

                stopEvent = null;
                joystickEvent = null;

                disposed = true;

                // The base disposal runs after this class's cleanup. It has its own flag and runs
                // at most once.
                base.Dispose(disposing);
            }
            else
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #endregion
    }
}
