// Stand-in for SharpDX.DirectInput: the system keyboard and mouse devices and their states (014's Services/Keyboard, Services/Mouse).
using System;
using System.Collections.Generic;

namespace SharpDX.DirectInput
{
    public enum Key
    {
        Unknown = 0,
        Escape = 1,
        Return = 28,
        F5 = 63,
        F6 = 64,
        F7 = 65,
        F8 = 66,
        F9 = 67,
    }

    public static class SystemGuid
    {
        public static readonly Guid Keyboard = new Guid("6f1d2b61-d5a0-11cf-bfc7-444553540000");
        public static readonly Guid Mouse = new Guid("6f1d2b60-d5a0-11cf-bfc7-444553540000");
    }

    public class KeyboardState
    {
        public KeyboardState()
        {
            PressedKeys = new List<Key>();
        }

        public List<Key> PressedKeys { get; private set; }
    }

    public class MouseState
    {
        public MouseState()
        {
            Buttons = new bool[8];
        }

        public bool[] Buttons { get; private set; }
    }

    public class Keyboard : Device
    {
        public Keyboard(DirectInput directInput)
            : base(directInput, SystemGuid.Keyboard)
        {
        }

        public KeyboardState GetCurrentState()
        {
            // no key is pressed here
            return new KeyboardState();
        }
    }

    public class Mouse : Device
    {
        public Mouse(DirectInput directInput)
            : base(directInput, SystemGuid.Mouse)
        {
        }

        public MouseState GetCurrentState()
        {
            // no button is pressed here
            return new MouseState();
        }
    }
}
