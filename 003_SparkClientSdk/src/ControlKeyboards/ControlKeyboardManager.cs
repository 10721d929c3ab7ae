/*
 * Keeps a lock-protected list of control keyboards built from attached DirectInput game-control
 * devices, in step with what is plugged in. Scan creates keyboards for new devices, marks known
 * ones available or unavailable, and queues connects, disconnects and appear events. Those queued
 * actions run only after the write lock is released. StartAutoScan hooks the process main window
 * so each device-change message triggers Scan, and StopAutoScan and Dispose remove that hook.
 * Readers get array snapshots under a read lock, so they can enumerate while a scan runs.
 */
namespace Spark.Client.Sdk.ControlKeyboards
{
    using Spark.Client.Sdk.Extensions;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Windows.Interop;
    using SharpDX.DirectInput;

    /// <summary>
    /// This class provides the instances of all current available control keyboards.
    /// </summary>
    internal class ControlKeyboardManager : IControlKeyboardManager, IDisposable
    {
        private HwndSource hwndSource;

        private HwndSourceHook currentHook;

        private ReaderWriterLockSlim locker;

        private List<IControlKeyboard> controlKeyboards;

        /// <summary>
        /// Keyboards that were connected when their device went away; Scan reconnects them when the
        /// device is attached again and then drops them from this list.
        /// </summary>
        private List<IControlKeyboard> connectedUnavailableKeyboards;
        private bool disposed;

        /// <summary>
        /// Constructs an object of type <code>ControlKeyboardManager</code>.
        /// </summary>
        public ControlKeyboardManager() 
        {
            controlKeyboards = new List<IControlKeyboard>();
            connectedUnavailableKeyboards = new List<IControlKeyboard>();
            // Recursion is allowed, so a thread holding the write lock can still take the read
            // lock, for example through ControlKeyboards.
            locker = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);
            disposed = false;
        }

        public IEnumerable<IControlKeyboard> ControlKeyboards
        {
            get 
            {
                locker.EnterReadLock();
                try
                {
                    // Copies the list under the read lock, so callers enumerate a snapshot that
                    // later scans cannot change.
                    return controlKeyboards.ToArray();
                }
                finally
                {
                    locker.ExitReadLock();
                }
            }
        }

        public IEnumerable<IControlKeyboard> AvailableControlKeyboards
        {
            get {
                return ControlKeyboards.Where(item => item.IsAvailable).ToArray();
            }
        }

        /// <summary>
        /// Fires when a new control keyboard appears.
        /// </summary>
        public event ControlKeyboardStatusChangedHandler OnControlKeyboardAppear;
        protected void FireOnControlKeyboardAppear(IControlKeyboard e)
        {
            OnControlKeyboardAppear?.Invoke(this, new ControlKeyboardStatusChangedArgs(e));
        }

        /// <summary>
        /// Starts the automatic scanning for new control keyboards.
        /// </summary>
        public void StartAutoScan() 
        {
            if (hwndSource == null)
            {
                // Only the process main window is hooked; when no HwndSource exists for it,
                // nothing is hooked and just the single Scan below runs.
                var mainWindowHandle = Process.GetCurrentProcess().MainWindowHandle;
                hwndSource = HwndSource.FromHwnd(mainWindowHandle);
            }
            if (hwndSource != null)
            {
                currentHook = new HwndSourceHook(hwndSourceHook);
                hwndSource.AddHook(currentHook);
            }
            // Runs one scan at once so devices already attached are found without waiting for a
            // device-change message.
            Scan();
        }

        /// <summary>
        /// Stops the automatic scanning for new control keyboards.
        /// </summary>
        public void StopAutoScan() 
        {
            if (hwndSource != null) {
                hwndSource.RemoveHook(currentHook);
                currentHook = null;
            }
        }

        /// <summary>
        /// Scans for new control keyboards.
        /// </summary>
        public void Scan() 
        {
            // Initialize DirectInput
            var directInput = new DirectInput();
            // A keyboard is matched to a device by comparing its Uid with the device instance
            // GUID.
            var attachedDevices = directInput.GetDevices(DeviceClass.GameControl, DeviceEnumerationFlags.AttachedOnly);
            var devicesAppeared = new List<IControlKeyboard>();
            var devicesNeedingConnect = new List<IControlKeyboard>();
            var devicesNeedingDisconnect = new List<IControlKeyboard>();
            var devicesAvailableChanged = new Dictionary<AbstractControlKeyboard, bool>();
            locker.EnterWriteLock();
            try
            {
                // New devices are attached ones whose GUID matches no known keyboard. Only product
                // name DCZ yields a keyboard; other devices are not stored, so every scan examines
                // them again.
                attachedDevices
                    .Where(d => controlKeyboards.All(controlK => d.InstanceGuid != controlK.Uid))
                    .ForEach(device =>
                    {
                        var productName = device.ProductName;
                        switch (productName)
                        {
                            case "DCZ":
                                var joystick = new SharpDX.DirectInput.Joystick(directInput, device.InstanceGuid);
                                var videotecDczKeyboard = new VideotecDCZKeyboard(joystick);
                                videotecDczKeyboard.Initialize();
                                controlKeyboards.Add(videotecDczKeyboard);
                                devicesAppeared.Add(videotecDczKeyboard);
                                break;
                            default:
                                break;
                        }
                    });

                // Known keyboards that are attached but flagged unavailable are marked available
                // again. They are also queued for Connect if they were connected when their device
                // went away. This includes a keyboard added above in this scan if it reports not
                // available.
                controlKeyboards
                    .Join(attachedDevices, ck => ck.Uid, d => d.InstanceGuid, (ck, d) => ck)
                    .Where(ck => !ck.IsAvailable)
                    .ForEach((controlKeyboard) => {
                        var controlKeyboardConcrete = controlKeyboard as AbstractControlKeyboard;
                        if (controlKeyboardConcrete != null)
                        {
                            devicesAvailableChanged.Add(controlKeyboardConcrete, true);
                        }

                        if (connectedUnavailableKeyboards.Contains(controlKeyboard))
                        {
                            try
                            {
                                devicesNeedingConnect.Add(controlKeyboard);
                                connectedUnavailableKeyboards.Remove(controlKeyboard);
                            }
                            catch (Exception)
                            { }
                        }
                    });

                // Known keyboards with no attached device are marked unavailable, and if still
                // connected they are remembered and queued for Disconnect. This pass needs a
                // missing device while the one above needs an attached one, so a keyboard never
                // gets two dictionary entries.
                controlKeyboards
                    .Where((cK) => !attachedDevices.Any(d => cK.Uid == d.InstanceGuid))
                    .ForEach((controlKeyboard) =>
                    {
                        try 
                        {
                            if (controlKeyboard.Status == ConnectionStatus.Connected)
                            {
                                if (!connectedUnavailableKeyboards.Contains(controlKeyboard))
                                {
                                    connectedUnavailableKeyboards.Add(controlKeyboard);
                                }
                                devicesNeedingDisconnect.Add(controlKeyboard);
                            }
                        }
                        catch (Exception)
                        { }

                        var controlKeyboardConcrete = controlKeyboard as AbstractControlKeyboard;
                        if (controlKeyboardConcrete != null)
                        {
                            devicesAvailableChanged.Add(controlKeyboardConcrete, false);
                        }
                    });
            }
            finally
            {
                locker.ExitWriteLock();

                // These run in the finally block after the write lock is released, so handlers and
                // device calls never run under the lock. Whatever was queued before an exception
                // still runs. The order is appear events, availability flags, connects, then
                // disconnects.
                devicesAppeared.ForEach(device => FireOnControlKeyboardAppear(device) );
                devicesAvailableChanged.ForEach(pair => pair.Key.SetAvailable(pair.Value));
                devicesNeedingConnect.ForEach(device => device.Connect());
                devicesNeedingDisconnect.ForEach(device => device.Disconnect());
            }
        }

        private IntPtr hwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            const int WM_DEVICECHANGE = 0x0219;
            // Any device-change message triggers a full rescan. Returning zero without setting
            // handled leaves the message to other hooks.
            if (msg == WM_DEVICECHANGE)
            {
                Scan();
            }
            return IntPtr.Zero;
        }

        public void Dispose()
        {
            if (!disposed)
            {
                // Set first so a repeated Dispose does nothing; the hook is removed before the
                // lock is disposed.
                disposed = true;
                StopAutoScan();
                locker.Dispose();
            }
        }
    }
}
