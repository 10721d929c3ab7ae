using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    /// <summary>Represents a memory counter resource received from the server.</summary>
    [ResourceType("memory")]
    internal class Memory : Resource, IMemory
    {
        public Memory(ResourcesFactory resourcesFactory) : base(resourcesFactory) { }

        /// <summary>Getter and setter for the 'id' element of the resource.</summary>
        [ElementName("id")]
        public string Id
        {
            get { return GetElementValue(() => Id, string.Empty); }
            set { SetElementValue(() => Id, value); }
        }

        /// <summary>Getter for the 'load_threshold' element of the resource.</summary>
        [ElementName("load_threshold")]
        public long LoadThreshold
        {
            get { return GetElementValue(() => LoadThreshold, "80").ToSdkInt64(); }
            set
            {
                if (value < 0 || value > 100)
                {
                    throw new System.ArgumentOutOfRangeException("LoadThreshold", value, string.Format("Value must be between {0} and {1}.", 0, 100));
                }
                SetElementValue(() => LoadThreshold, value.ToSdkString());
            }
        }

        /// <summary>Getter and setter for the 'physicalsize' element of the resource.</summary>
        [ElementName("physicalsize")]
        public ulong PhysicalSize
        {
            get { return GetElementValue(() => PhysicalSize, "0").ToSdkUInt64(); }
            set { SetElementValue(() => PhysicalSize, value.ToSdkString()); }
        }

        /// <summary>Getter and setter for the 'pagefilesize' element of the resource.</summary>
        [ElementName("pagefilesize")]
        public ulong PageFileSize
        {
            get { return GetElementValue(() => PageFileSize, "0").ToSdkUInt64(); }
            set { SetElementValue(() => PageFileSize, value.ToSdkString()); }
        }

        /// <summary>Getter and setter for the 'virtualsize' element of the resource.</summary>
        [ElementName("virtualsize")]
        public ulong VirtualSize
        {
            get { return GetElementValue(() => VirtualSize, "0").ToSdkUInt64(); }
            set { SetElementValue(() => VirtualSize, value.ToSdkString()); }
        }

        /// <summary>Getter and setter for the 'critical' status of the resource.</summary>
        [ElementName("critical")]
        public bool IsLoadCritical
        {
            get { return GetBooleanStatusValue(() => IsLoadCritical, false); }
            set { SetBooleanStatusValue(() => IsLoadCritical, value); }
        }

        /// <summary>Getter and setter for the 'load' status of the resource.</summary>
        [ElementName("load")]
        public long Load
        {
            get { return GetSignedStatusValue(() => Load, 0); }
            set { SetSignedStatusValue(() => Load, value); }
        }

        /// <summary>Getter and setter for the 'physical' status of the resource.</summary>
        [ElementName("physical")]
        public ulong AvailablePhysicalSize
        {
            get { return GetUnsignedStatusValue(() => AvailablePhysicalSize, 0); }
            set { SetUnsignedStatusValue(() => AvailablePhysicalSize, value); }
        }

        /// <summary>Getter and setter for the 'pagefile' status of the resource.</summary>
        [ElementName("pagefile")]
        public ulong AvailablePageFileSize
        {
            get { return GetUnsignedStatusValue(() => AvailablePageFileSize, 0); }
            set { SetUnsignedStatusValue(() => AvailablePageFileSize, value); }
        }

        /// <summary>Getter and setter for the 'virtual' status of the resource.</summary>
        [ElementName("virtual")]
        public ulong AvailableVirtualSize
        {
            get { return GetUnsignedStatusValue(() => AvailableVirtualSize, 0); }
            set { SetUnsignedStatusValue(() => AvailableVirtualSize, value); }
        }

        public event BooleanStatusEventHandler OnIsLoadCriticalStatusChanged;
        public event SignedStatusEventHandler OnLoadStatusChanged;
        public event UnsignedStatusEventHandler OnAvailablePhysicalSizeStatusChanged;
        public event UnsignedStatusEventHandler OnAvailablePageFileSizeStatusChanged;
        public event UnsignedStatusEventHandler OnAvailableVirtualSizeStatusChanged;
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsLoadCritical) && OnIsLoadCriticalStatusChanged != null)
                OnIsLoadCriticalStatusChanged(this, e.ToBooleanStatusEventArgs());
            else if (e.Status.IsNamed(() => Load) && OnLoadStatusChanged != null)
                OnLoadStatusChanged(this, e.ToSignedStatusEventArgs());
            else if (e.Status.IsNamed(() => AvailablePhysicalSize) && OnAvailablePhysicalSizeStatusChanged != null)
                OnAvailablePhysicalSizeStatusChanged(this, e.ToUnsignedStatusEventArgs());
            else if (e.Status.IsNamed(() => AvailablePageFileSize) && OnAvailablePageFileSizeStatusChanged != null)
                OnAvailablePageFileSizeStatusChanged(this, e.ToUnsignedStatusEventArgs());
            else if (e.Status.IsNamed(() => AvailableVirtualSize) && OnAvailableVirtualSizeStatusChanged != null)
                OnAvailableVirtualSizeStatusChanged(this, e.ToUnsignedStatusEventArgs());
            base.FireOnStatusChanged(e);
        }
    }
}
