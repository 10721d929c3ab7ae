/*
 * Base class for a control keyboard device. It holds the device identity (model, vendor, name,
 * uid), the connection status and the availability flag, and it exposes input events for pan/tilt,
 * zoom, shuttle, jog, transport buttons, focus, iris, speed, presets, patrol, washer, wiper and
 * frame stepping. Derived classes implement Connect, Disconnect, ContinuosMode and the feature
 * flags, and report input through the protected Fire methods. Status changes go through SetStatus
 * and availability changes through SetAvailable. Each of these raises its change event with the
 * old and new values, and only when the value actually differs. Disposing disconnects a connected
 * device once and ignores any failure from that call.
 */
using System;

namespace Spark.Client.Sdk.ControlKeyboards
{
    /// <summary>
    /// Abstract control keyboard.
    /// </summary>
    public abstract class AbstractControlKeyboard : IControlKeyboard, IDisposable
    {
        #region Private & Protected Fields

        /// <summary>
        /// Indicates whether the object is disposed.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Indicates whether the device is available.
        /// </summary>
        private bool isAvailable;

        /// <summary>
        /// Indicates wheter the control keyboard is working.
        /// </summary>
        private ConnectionStatus status;

        /// <summary>
        /// Polling interval.
        /// </summary>
        private TimeSpan pollingInterval;

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the AbstractControlKeyboard class.
        /// </summary>
        protected AbstractControlKeyboard()
        {
            // A new device starts as available and Disconnected, so a first Connect passes the
            // availability check in derived classes.
            disposed = false;
            isAvailable = true;
            status = ConnectionStatus.Disconnected;
            // The TimeSpan(long) constructor takes ticks of 100 ns each, so 100 ticks is 10
            // microseconds.
            pollingInterval = new TimeSpan(100);
        }

        /// <summary>
        /// Creates a new instance of the AbstractControlKeyboard class.
        /// </summary>
        protected AbstractControlKeyboard(string model, string vendor, string name, Guid uid)
            : this()
        {
            // This() has already run, so the defaults are in place. The identity values are stored
            // as given, without null checks.
            Model = model;
            Vendor = vendor;
            Name = name;
            Uid = uid;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the model.
        /// </summary>
        public string Model
        {
            get;
            // The setter is protected so that derived classes built with the parameterless
            // constructor can fill in the identity later.
            protected set;
        }

        /// <summary>
        /// Gets the vendor.
        /// </summary>
        public string Vendor
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets the uid.
        /// </summary>
        public Guid Uid
        {
            get;
            protected set;
        }

        /// <summary>
        /// Gets whether keyboard is supported.
        /// </summary>
        public abstract bool IsKeyboardSupported
        {
            // Derived classes report which input kinds the hardware offers. Nothing in this class
            // checks these flags before raising events.
            get;
        }

        /// <summary>
        /// Gets whether joystick is supported.
        /// </summary>
        public abstract bool IsJoystickSupported
        {
            get;
        }

        /// <summary>
        /// Gets whether shuttle is supported.
        /// </summary>
        public abstract bool IsShuttleSupported
        {
            get;
        }

        /// <summary>
        /// Indicates whether the device is available.
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                // The public view is read-only. The value changes only through SetAvailable.
                return isAvailable;
            }
        }

        /// <summary>
        /// Indicates wheter the control keyboard is working.
        /// </summary>
        public ConnectionStatus Status
        {
            get
            {
                // The value changes only through SetStatus, which also raises
                // OnConnectionStatusChanged.
                return status;
            }
        }

        #endregion

        #region Public Events

        /// <summary>
        /// Called when connection status has changed.
        /// </summary>
        public event ConnectionStatusChangedHandler OnConnectionStatusChanged;

        /// <summary>
        /// Called when the device switches its availability.
        /// </summary>
        public event AvailableChangedHandler OnAvailableChanged;

        /// <summary>
        /// These input events are raised only by derived classes, through the matching protected
        /// Fire methods.
        /// </summary>
        public event PanTiltPositionHandler OnPanTiltPosition;

        public event ZoomPositionHandler OnZoomPosition;

        public event ShuttlePositionHandler OnShuttlePosition;

        public event EventHandler OnJogPrev;

        public event EventHandler OnJogNext;

        public event EventHandler OnHome;

        public event EventHandler OnRec;

        public event EventHandler OnPlay;

        public event EventHandler OnStop;

        public event EventHandler OnPause;

        public event EventHandler OnRewind;

        public event EventHandler OnFastForward;

        public event EventHandler OnFocusAuto;

        public event EventHandler OnFocusNear;

        public event EventHandler OnFocusFar;

        public event EventHandler OnIrisAuto;

        public event EventHandler OnIrisOpen;

        public event EventHandler OnIrisClose;

        public event EventHandler OnSpeedIncrement;

        public event EventHandler OnSpeedDecrement;

        public event PresetHandler OnPreset;

        public event PatrolHandler OnPatrol;

        public event EventHandler OnWasher;

        public event EventHandler OnWiper;

        public event EventHandler OnPrevFrame;

        public event EventHandler OnNextFrame;

        public event EventHandler OnFirstFrame;

        public event EventHandler OnLastFrame;

        #endregion

        #region Protected Methods

        /// <summary>
        /// Fires the OnConnectionStatusChanged event.
        /// </summary>
        protected void FireOnConnectionStatusChanged(ConnectionStatusChangedArgs e)
        {
            // Invoking an event with no subscribers would throw NullReferenceException, so every
            // Fire method checks for null first. Handlers run synchronously on the caller's
            // thread.
            if (OnConnectionStatusChanged != null)
            {
                OnConnectionStatusChanged(this, e);
            }
        }

        /// <summary>
        /// Fires the OnAvailableChanged event.
        /// </summary>
        protected void FireOnAvailableChanged(AvailableChangedArgs e)
        {
            if (OnAvailableChanged != null)
            {
                OnAvailableChanged(this, e);
            }
        }

        /// <summary>
        /// Fires the OnPanTiltPosition event.
        /// </summary>
        protected void FireOnPanTiltPosition(PanTiltPositionArgs e)
        {
            if (OnPanTiltPosition != null)
            {
                OnPanTiltPosition(this, e);
            }
        }

        /// <summary>
        /// Fires the OnZoomPosition event.
        /// </summary>
        protected void FireOnZoomPosition(ZoomPositionArgs e)
        {
            if (OnZoomPosition != null)
            {
                OnZoomPosition(this, e);
            }
        }

        /// <summary>
        /// Same null-guarded pattern as the other Fire methods, carrying the shuttle position
        /// arguments.
        /// </summary>
        protected void FireOnShuttlePosition(ShuttlePositionArgs e)
        {
            if (OnShuttlePosition != null)
            {
                OnShuttlePosition(this, e);
            }
        }

        protected void FireOnJogPrev(EventArgs e)
        {
            if (OnJogPrev != null)
            {
                OnJogPrev(this, e);
            }
        }

        protected void FireOnJogNext(EventArgs e)
        {
            if (OnJogNext != null)
            {
                OnJogNext(this, e);
            }
        }

        protected void FireOnHome(EventArgs e)
        {
            if (OnHome != null)
            {
                OnHome(this, e);
            }
        }
        
        protected void FireOnRec(EventArgs e)
        {
            if (OnRec != null)
            {
                OnRec(this, e);
            }
        }

        protected void FireOnPlay(EventArgs e)
        {
            if (OnPlay != null)
            {
                OnPlay(this, e);
            }
        }

        protected void FireOnStop(EventArgs e)
        {
            if (OnStop != null)
            {
                OnStop(this, e);
            }
        }

        protected void FireOnPause(EventArgs e)
        {
            if (OnPause != null)
            {
                OnPause(this, e);
            }
        }

        protected void FireOnRewind(EventArgs e)
        {
            if (OnRewind != null)
            {
                OnRewind(this, e);
            }
        }

        protected void FireOnFastForward(EventArgs e)
        {
            if (OnFastForward != null)
            {
                OnFastForward(this, e);
            }
        }

        protected void FireOnFocusAuto(EventArgs e)
        {
            if (OnFocusAuto != null)
            {
                OnFocusAuto(this, e);
            }
        }

        protected void FireOnFocusNear(EventArgs e)
        {
            if (OnFocusNear != null)
            {
                OnFocusNear(this, e);
            }
        }

        protected void FireOnFocusFar(EventArgs e)
        {
            if (OnFocusFar != null)
            {
                OnFocusFar(this, e);
            }
        }

        protected void FireOnIrisAuto(EventArgs e)
        {
            if (OnIrisAuto != null)
            {
                OnIrisAuto(this, e);
            }
        }

        protected void FireOnIrisOpen(EventArgs e)
        {
            if (OnIrisOpen != null)
            {
                OnIrisOpen(this, e);
            }
        }

        protected void FireOnIrisClose(EventArgs e)
        {
            if (OnIrisClose != null)
            {
                OnIrisClose(this, e);
            }
        }

        protected void FireOnSpeedIncrement(EventArgs e)
        {
            if (OnSpeedIncrement != null)
            {
                OnSpeedIncrement(this, e);
            }
        }

        protected void FireOnSpeedDecrement(EventArgs e)
        {
            if (OnSpeedDecrement != null)
            {
                OnSpeedDecrement(this, e);
            }
        }

        /// <summary>
        /// Preset and patrol events carry their own argument types rather than EventArgs.
        /// </summary>
        protected void FireOnPreset(PresetArgs e)
        {
            if (OnPreset != null)
            {
                OnPreset(this, e);
            }
        }

        protected void FireOnPatrol(PatrolArgs e)
        {
            if (OnPatrol != null)
            {
                OnPatrol(this, e);
            }
        }

        protected void FireOnWasher(EventArgs e)
        {
            if (OnWasher != null)
            {
                OnWasher(this, e);
            }
        }

        protected void FireOnWiper(EventArgs e)
        {
            if (OnWiper != null)
            {
                OnWiper(this, e);
            }
        }

        protected void FireOnPrevFrame(EventArgs e)
        {
            if (OnPrevFrame != null)
            {
                OnPrevFrame(this, e);
            }
        }

        protected void FireOnNextFrame(EventArgs e)
        {
            if (OnNextFrame != null)
            {
                OnNextFrame(this, e);
            }
        }

        protected void FireOnFirstFrame(EventArgs e)
        {
            if (OnFirstFrame != null)
            {
                OnFirstFrame(this, e);
            }
        }

        protected void FireOnLastFrame(EventArgs e)
        {
            if (OnLastFrame != null)
            {
                OnLastFrame(this, e);
            }
        }
        
        protected void SetStatus(ConnectionStatus newStatus)
        {
            // Setting the current value again raises nothing. For example, Connecting followed by
            // Connecting fires no event.
            if (status != newStatus)
            {
                var old = status;
                // The field is updated before the event fires, so a handler that reads Status sees
                // the new value.
                status = newStatus;
                FireOnConnectionStatusChanged(new ConnectionStatusChangedArgs(old, status));
            }
        }

        /// <summary>
        /// Internal rather than protected, so availability is switched from inside this assembly.
        /// It follows the same compare, store, then fire order as SetStatus.
        /// </summary>
        internal void SetAvailable(bool newAvailable)
        {
            if (isAvailable != newAvailable)
            {
                var old = isAvailable;
                isAvailable = newAvailable;
                FireOnAvailableChanged(new AvailableChangedArgs(old, isAvailable));
            }
        }

        #endregion

        #region Abstract Methods

        /// <summary>
        /// Derived implementations are expected to move Status through SetStatus.
        /// </summary>
        public abstract void Connect();

        public abstract void Disconnect();

        /// <summary>
        /// Abstract property; each derived class decides how it stores and applies this mode.
        /// </summary>
        public abstract bool ContinuosMode
        {
            get;
            set;
        }

        #endregion

        #region Dispose & Finalize

        /// <summary>
        /// Runs its body once; later calls find disposed set and do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // Only a Connected device is disconnected here. A device that is Connecting or
                    // Disconnecting is left as is.
                    if (Status == ConnectionStatus.Connected)
                    {
                        try
                        {
                            // Any exception from Disconnect is swallowed, so disposal still
                            // completes and the flag is still set.
                            Disconnect();
                        }
                        catch (Exception)
                        {
                        }
                    }
                }

                // The flag is set on both the disposing and the non-disposing path.
                disposed = true;
            }
        }

        #endregion

        #region POverridden Methods

        /// <summary>
        /// Public disposal entry point; it passes true so managed cleanup, including Disconnect,
        /// runs.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
