/*
 * Base for devices placed on a map. It combines alarm state held only in memory with layout values
 * stored as string elements of the resource: alias, label, rotation, angular size, grip size,
 * position and size. Setting IsAlarmed raises OnSetAlarmStatus. A change to the "access" privilege
 * raises OnAccessPrivilegeChanged before the base handler runs. Derived classes add
 * device-specific elements on top of these.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Windows;

    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;

    internal abstract class MapDevice : Resource, IMapDevice
    {
        #region Private members

        /// <summary>
        /// These four fields are plain in-memory state, not resource elements, so the element
        /// getters and setters never read or write them.
        /// </summary>
        private bool isAlarmed;
        private Int32 numActiveAlarms;
        private bool isAlarmedLive;
        private DateTime? lastAlarmDatetime;
        #endregion //Private members

        #region Constructor

        public MapDevice(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }
        #endregion //Constructor

        #region Public properties

        public DateTime? LastAlarmDatetime
        {
            get { return lastAlarmDatetime; }
            set { lastAlarmDatetime = value; }
        }

        public Int32 NumActiveAlarms
        {
            get { return numActiveAlarms; }
            set { numActiveAlarms = value; }
        }

        public bool IsAlarmedLive
        {
            get { return isAlarmedLive; }
            set { isAlarmedLive = value; }
        }

        public bool IsAlarmed
        {
            get
            {
                return isAlarmed;
            }
            set
            {
                if (isAlarmed != value)
                {
                    isAlarmed = value;
                }
                // The event fires on every set, even when the value does not change, so handlers
                // may see repeated notifications with the same state.
                this.FireOnSetAlarmStatus(new ResourceAlarmEventArgs(this, value));
            }
        }

        #region ISDKMapDevice Members
        #region Properties

        /// <summary>
        /// Device's name
        /// </summary>
        [ElementName("aliasname")]
        public string Alias
        {
            get
            {
                return this.GetElementValue<string>(() => this.Alias, "");
            }

            set
            {
                this.SetElementValue<string>(() => this.Alias, value);
            }
        }

        /// <summary>
        /// Device's label
        /// </summary>
        [ElementName("label")]
        public MapLabel Label
        {
            get
            {
                return this.GetComplexElement<MapLabel>(() => this.Label);
            }
        }

        #region ISDK Map Device implemantation

        /// <summary>
        /// Explicit interface member that returns the same MapLabel as the public Label, typed as
        /// IMapLabel.
        /// </summary>
        IMapLabel IMapDevice.Label { get { return this.Label; } }

        #endregion

        /// <summary>
        /// The rotation angle of the device
        /// </summary>
        [ElementName("rotation")]
        public short RotationAngle
        {
            get
            {
                // RotationAngle is a signed Int16, so negative angles can be stored, unlike the
                // unsigned angular and grip sizes.
                return this.GetElementValue<Int16>(() => this.RotationAngle, "0").ToSdkInt16();
            }

            set
            {
                this.SetElementValue<Int16>(() => this.RotationAngle, value.ToSdkString());
            }
        }

        /// <summary>
        /// Angular size of the device
        /// </summary>
        [ElementName("angsize")]
        public UInt16 AngularSize
        {
            get
            {
                return this.GetElementValue<UInt16>(() => this.AngularSize, "0").ToSdkUInt16();
            }

            set
            {
                this.SetElementValue<UInt16>(() => this.AngularSize, value.ToSdkString());
            }
        }

        /// <summary>
        /// The grip area of the device
        /// </summary>
        [ElementName("gripsize")]
        public UInt16 GripSize
        {
            get
            {
                return this.GetElementValue<UInt16>(() => this.GripSize, "0").ToSdkUInt16();
            }
            set
            {
                this.SetElementValue<UInt16>(() => this.GripSize, value.ToSdkString());
            }
        }

        /// <summary>
        /// The map position of the device
        /// </summary>
        public Point Position
        {
            get
            {
                // Position has no single element: X and Y live in "positionx" and "positiony" and
                // are parsed as Int16 on each read. The getter therefore returns a new Point
                // struct, and changing that copy does not update the resource.
                return new Point(this.GetElementValue("positionx", "0").ToSdkInt16(),
                    this.GetElementValue("positiony", "0").ToSdkInt16());
            }

            set
            {
                this.SetElementValue("positionx", value.X.ToSdkString());
                this.SetElementValue("positiony", value.Y.ToSdkString());
            }
        }

        /// <summary>
        /// The size of the device
        /// </summary>
        public Size Size
        {
            get
            {
                // Size is split the same way into "sizex" and "sizey", each parsed as UInt16.
                return new Size(this.GetElementValue("sizex", "0").ToSdkUInt16(),
                    this.GetElementValue("sizey", "0").ToSdkUInt16());
            }

            set
            {
                // Width and Height are written as two separate element updates.
                this.SetElementValue("sizex", value.Width.ToSdkString());
                this.SetElementValue("sizey", value.Height.ToSdkString());
            }
        }

        #endregion //Properties

        #region Events
        public event ResourceAlarmEventHandler OnSetAlarmStatus;

        #region Event firers

        /// <summary>
        /// Fires OnSetAlarmStatus event
        /// </summary>
        /// <param name="e">The arguments to give to the event handler</param>
        internal virtual void FireOnSetAlarmStatus(ResourceAlarmEventArgs e)
        {
            // Handlers receive this device as the sender together with the arguments passed in.
            OnSetAlarmStatus?.Invoke(this, e);
        }

        #endregion //Event firers
        #endregion //Events
        #endregion //ISDKMapDevice Members

        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired
        {
            get
            {
                return this.IsPrivilegeAcquired(() => this.IsAccessPrivilegeAcquired);
            }
        }

        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
        #endregion //Public properties

        /// <summary>
        /// The access event is raised only when the changed privilege matches this property; the
        /// base call then runs for every privilege change.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => this.IsAccessPrivilegeAcquired))
            {
                this.OnAccessPrivilegeChanged?.Invoke(this, e);
            }
            base.FireOnPrivilegeChanged(e);
        }
    }
}
