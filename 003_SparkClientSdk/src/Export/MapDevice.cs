/*
 * Represents a device placed on a map by reading and writing named elements of its Resource base
 * as text, converted with the Sdk extension helpers. Alarm state is the exception: it lives in a
 * field and plain auto-properties, and every write to IsAlarmed raises OnSetAlarmStatus through
 * the virtual FireOnSetAlarmStatus. Privilege changes pass through the FireOnPrivilegeChanged
 * override, which raises an access-specific event before handing on to the base. Concrete device
 * kinds derive from this class.
 */
using System;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Attributes;
using System.Windows;

namespace Spark.Client.Sdk.Export
{
    internal abstract class MapDevice : Resource, IMapDevice
    {
        private bool isAlarmed;

        public MapDevice(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        public DateTime? LastAlarmDatetime { get; set; }
        public int NumActiveAlarms { get; set; }
        public bool IsAlarmedLive { get; set; }
        public bool IsAlarmed
        {
            get
            {
                return isAlarmed;
            }
            set
            {
                // The comparison only guards the assignment: setting true twice in a row leaves
                // the field true and raises OnSetAlarmStatus twice, each time with true.
                if (isAlarmed != value)
                {
                    isAlarmed = value;
                }

                // fire event - called in all cases!
                FireOnSetAlarmStatus(new ResourceAlarmEventArgs(this, value));
            }
        }

        public event ResourceAlarmEventHandler OnSetAlarmStatus;
        /// <summary>
        /// Derived devices may override this; the base version passes this device as sender and
        /// does nothing when no handler is attached.
        /// </summary>
        internal virtual void FireOnSetAlarmStatus(ResourceAlarmEventArgs e)
        {
            if (OnSetAlarmStatus != null) OnSetAlarmStatus(this, e);
        }

        #region access

        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired); }
        }
        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
        /// <summary>
        /// Raises OnAccessPrivilegeChanged only for the privilege named by
        /// IsAccessPrivilegeAcquired, then always calls the base, so general privilege handlers
        /// still see access changes, after the access-specific ones.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired))
                if (OnAccessPrivilegeChanged != null) OnAccessPrivilegeChanged(this, e);
            base.FireOnPrivilegeChanged(e);
        }

        #endregion
        #region complex properties

        [ElementName("aliasname")]
        public string Alias
        {
            get { return GetElementValue(() => Alias, ""); }
            set { SetElementValue(() => Alias, value); }
        }

        [ElementName("label")]
        public MapLabel Label
        {
            get { return GetComplexElement<MapLabel>(() => Label); }
        }
        IMapLabel IMapDevice.Label
        {
            get { return Label; }
        }

        [ElementName("rotation")]
        public short RotationAngle
        {
            // Stored as text: setting 90 stores its string form, and the "0" default is used when
            // the element yields no value.
            get { return GetElementValue(() => RotationAngle, "0").ToSdkInt16(); }
            set { SetElementValue(() => RotationAngle, value.ToSdkString()); }
        }

        [ElementName("angsize")]
        public ushort AngularSize
        {
            get { return GetElementValue(() => AngularSize, "0").ToSdkUInt16(); }
            set { SetElementValue(() => AngularSize, value.ToSdkString()); }
        }

        [ElementName("gripsize")]
        public ushort GripSize
        {
            get { return GetElementValue(() => GripSize, "0").ToSdkUInt16(); }
            set { SetElementValue(() => GripSize, value.ToSdkString()); }
        }

        #endregion

        #region custom properties

        /// <summary>
        /// Position has no single element: X and Y go to positionx and positiony separately, and
        /// the getter rebuilds the Point from both, converted with ToSdkInt16.
        /// </summary>
        public System.Windows.Point Position
        {
            get
            {
                return new Point(
                    GetElementValue("positionx", "0").ToSdkInt16(),
                    GetElementValue("positiony", "0").ToSdkInt16());
            }
            set
            {
                SetElementValue("positionx", value.X.ToSdkString());
                SetElementValue("positiony", value.Y.ToSdkString());
            }
        }

        /// <summary>
        /// Width and height use sizex and sizey, read back with the unsigned ToSdkUInt16
        /// conversion.
        /// </summary>
        public System.Windows.Size Size
        {
            get
            {
                return new Size(
                    GetElementValue("sizex", "0").ToSdkUInt16(),
                    GetElementValue("sizey", "0").ToSdkUInt16());
            }
            set
            {
                SetElementValue("sizex", value.Width.ToSdkString());
                SetElementValue("sizey", value.Height.ToSdkString());
            }
        }
        #endregion
    }
}
