using System;
using System.Linq;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>Represents a map layer reference resource received from the server.</summary>
    [ResourceType("maplayerreference")]
    internal class MapLayerReference : Resource, IMapLayerReference
    {
        public MapLayerReference(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
            isAlarmed = false;
        }

        #region Alarms

        private bool isAlarmed;
        /// <summary>Returns a value indicating whether the resource is alarmed or not.</summary>
        public bool IsAlarmed
        {
            get { return isAlarmed; }
            set
            {
                if (isAlarmed != value)
                {
                    isAlarmed = value;
                    FireOnSetAlarmStatus(new ResourceAlarmEventArgs(this, value));
                }
            }
        }

        public event ResourceAlarmEventHandler OnSetAlarmStatus;
        internal virtual void FireOnSetAlarmStatus(ResourceAlarmEventArgs e)
        {
            if (OnSetAlarmStatus != null)
                OnSetAlarmStatus(this, e);
        }

        #endregion

        /// <summary>Getter and setter for the 'maplayerrefid' element of the resource.</summary>
        [ElementName("maplayerrefid")]
        public Guid MapLayerRefID
        {
            get { return GetElementValue(() => MapLayerRefID).ToSdkGuid(); }
            set { SetElementValue(() => MapLayerRefID, ((Guid)value).ToSdkString()); }
        }

        /// <summary>Getter and setter for the 'gripsize' element of the resource.</summary>
        [ElementName("gripsize")]
        public ushort GripSize
        {
            get { return GetElementValue(() => GripSize, "0").ToSdkUInt16(); }
            set { SetElementValue(() => GripSize, value.ToSdkString()); }
        }

        /// <summary>Getter for the 'label' element of the resource.</summary>
        [ElementName("label")]
        public MapLabel Label
        {
            get { return GetComplexElement(() => Label); }
        }

        /// <summary>Getter for the 'shape' element of the resource.</summary>
        [ElementName("shape")]
        public MapShape Shape
        {
            get { return GetComplexElement(() => Shape); }
        }

        IMapLabel IMapLayerReference.Label
        {
            get { return Label; }
        }

        IMapShape IMapLayerReference.Shape
        {
            get { return Shape; }
        }

        /// <summary>Returns a value indicating whether access to the resource is acquired or not.</summary>
        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired); }
        }

        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired) && OnAccessPrivilegeChanged != null)
                OnAccessPrivilegeChanged(this, e);
            base.FireOnPrivilegeChanged(e);
        }
    }
}
