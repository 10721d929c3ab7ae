/*
 * Event argument types for control keyboards. Most carry an old and a new value of one quantity,
 * the preset and patrol arguments carry a single number, and the last carries the keyboard whose
 * status changed. Every value is set once in the constructor and has a private setter.
 */
namespace Spark.Client.Sdk.ControlKeyboards
{
    using System;

    public class ConnectionStatusChangedArgs : EventArgs
    {
        public ConnectionStatusChangedArgs(ConnectionStatus oldStatus, ConnectionStatus newStatus)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public ConnectionStatus OldStatus { get; private set; }

        public ConnectionStatus NewStatus { get; private set; }
    }

    public class AvailableChangedArgs : EventArgs
    {
        public AvailableChangedArgs(bool oldAvailable, bool newAvailable)
        {
            OldAvailable = oldAvailable;
            NewAvailable = newAvailable;
        }

        public bool OldAvailable { get; private set; }

        public bool NewAvailable { get; private set; }
    }

    public class PanTiltPositionArgs : EventArgs
    {
        /// <summary>
        /// Arguments come in the order old pan, old tilt, new pan, new tilt, not grouped by axis,
        /// so callers must keep that order.
        /// </summary>
        public PanTiltPositionArgs(short oldPan, short oldTilt, short newPan, short newTilt)
        {
            OldPan = oldPan;
            OldTilt = oldTilt;
            NewPan = newPan;
            NewTilt = newTilt;
        }

        /// <summary>
        /// The DCZ keyboard fills these from its joystick X reading and negated Y reading, cast to
        /// short.
        /// </summary>
        public short OldPan { get; private set; }

        public short OldTilt { get; private set; }

        public short NewPan { get; private set; }

        public short NewTilt { get; private set; }
    }

    public class ZoomPositionArgs : EventArgs
    {
        public ZoomPositionArgs(short oldZoom, short newZoom)
        {
            OldZoom = oldZoom;
            NewZoom = newZoom;
        }

        public short OldZoom { get; private set; }

        public short NewZoom { get; private set; }
    }

    public class ShuttlePositionArgs : EventArgs
    {
        public ShuttlePositionArgs(short oldShuttle, short newShuttle)
        {
            OldShuttle = oldShuttle;
            NewShuttle = newShuttle;
        }

        public short OldShuttle { get; private set; }

        public short NewShuttle { get; private set; }
    }
    
    public class PresetArgs : EventArgs
    {
        /// <summary>
        /// The DCZ keyboard passes 1 to 9 for number keys 1 to 9 and 0 for key 0; patrol numbers
        /// follow the same mapping.
        /// </summary>
        public PresetArgs(uint presetNumber)
        {
            PresetNumber = presetNumber;
        }

        public uint PresetNumber { get; private set; }
    }

    public class PatrolArgs : EventArgs
    {
        public PatrolArgs(uint patrolNumber)
        {
            PatrolNumber = patrolNumber;
        }

        public uint PatrolNumber { get; private set; }
    }

    public class ControlKeyboardStatusChangedArgs : EventArgs
    {
        public ControlKeyboardStatusChangedArgs(IControlKeyboard controlKeyboard)
        {
            ControlKeyboard = controlKeyboard;
        }

        public IControlKeyboard ControlKeyboard { get; private set; }
    }
}
