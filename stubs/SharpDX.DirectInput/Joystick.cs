// Stand-in for SharpDX.DirectInput: a device opened by its instance guid, its properties and the joystick state.
using System;
using System.Threading;

namespace SharpDX.DirectInput
{
    public enum DeviceAxisMode
    {
        Absolute = 1,
        Relative = 0,
    }

    public struct InputRange
    {
        public InputRange(int minimum, int maximum)
        {
            Minimum = minimum;
            Maximum = maximum;
        }

        public int Minimum;
        public int Maximum;
    }

    public class DeviceProperties
    {
        public int BufferSize { get; set; }
        public DeviceAxisMode AxisMode { get; set; }
        public InputRange Range { get; set; }
    }

    public abstract class Device : IDisposable
    {
        private bool acquired;

        protected Device(DirectInput directInput, Guid deviceGuid)
        {
            if (directInput == null)
                throw new ArgumentNullException("directInput");
            // a device that is not attached cannot be created
            Information = directInput.Find(deviceGuid);
            if (Information == null)
                throw new SharpDXException("DirectInput device not found: " + deviceGuid);
            Properties = new DeviceProperties();
        }

        public DeviceInstance Information { get; private set; }

        public DeviceProperties Properties { get; private set; }

        public WaitHandle Notification { get; private set; }

        public void SetNotification(WaitHandle eventHandle)
        {
            Notification = eventHandle;
        }

        public void Acquire()
        {
            acquired = true;
        }

        public void Unacquire()
        {
            acquired = false;
        }

        public void Poll()
        {
            if (!acquired)
                throw new SharpDXException("DirectInput device not acquired");
        }

        public void Dispose()
        {
            acquired = false;
        }
    }

    public class JoystickState
    {
        public JoystickState()
        {
            Buttons = new bool[128];
            PointOfViewControllers = new int[4];
        }

        public int X { get; set; }
        public int Y { get; set; }
        public int Z { get; set; }
        public int RotationX { get; set; }
        public int RotationY { get; set; }
        public int RotationZ { get; set; }
        public bool[] Buttons { get; private set; }
        public int[] PointOfViewControllers { get; private set; }
    }

    public class Joystick : Device
    {
        public Joystick(DirectInput directInput, Guid deviceGuid)
            : base(directInput, deviceGuid)
        {
        }

        public JoystickState GetCurrentState()
        {
            // nothing moves on a device that is not there: a state at rest
            return new JoystickState();
        }
    }
}
