namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Linq.Expressions;

    using Attributes;

    using Extensions;
    using Spark.Client.Sdk.Extensions;

    using Factories;

    /// <summary>
    /// Represents a memory object.
    /// </summary>
    [ResourceType("memory")]
    class Memory : Resource, IMemory
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Memory"/> class.
        /// </summary>
        /// <param name="resourcesFactory">Resource factory instance.</param>
        public Memory(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        #region Element values

        /// <summary>
        /// Gets the id.
        /// </summary>
        [ElementName("id")]
        public string Id => GetElementValue(() => Id, string.Empty);

        /// <summary>
        /// Gets or sets the load threshold percentage (0-100)
        /// </summary>
        [ElementName("load_threshold")]
        public long LoadThreshold
        {
            get { return GetElementValue(() => LoadThreshold, "80").ToSdkInt64(); }
            set
            {
                if (value < 0 || value > 100) throw new ArgumentOutOfRangeException($@"LoadThreshold", value, $@"Value must be between {0} and {100}.");

                SetElementValue(() => LoadThreshold, value.ToSdkString());
            }
        }
        
        /// <summary>
        /// Gets physical size.
        /// </summary>
        [ElementName("physicalsize")]
        public ulong PhysicalSize => GetElementValue(() => PhysicalSize, "0").ToSdkUInt64();

        /// <summary>
        /// Gets page file size.
        /// </summary>
        [ElementName("pagefilesize")]
        public ulong PageFileSize => GetElementValue(() => PageFileSize, "0").ToSdkUInt64();

        /// <summary>
        /// Gets virtual size.
        /// </summary>
        [ElementName("virtualsize")]
        public ulong VirtualSize => GetElementValue(() => VirtualSize, "0").ToSdkUInt64();

        /// <summary>
        /// Gets a value whether the load is critical (theshold exceeded).
        /// </summary>
        [ElementName("critical")]
        public bool IsLoadCritical => GetBooleanStatusValue(() => IsLoadCritical, false);

        #endregion

        #region Status values

        /// <summary>
        /// Whether the critical load state has changed.
        /// </summary>
        public event BooleanStatusEventHandler OnIsLoadCriticalStatusChanged;
        
        /// <summary>
        /// Gets load.
        /// </summary>
        [ElementName("load")]
        public long Load => GetSignedStatusValue(() => Load, 0);

        /// <summary>
        /// Whether the memory load has changed.
        /// </summary>
        public event SignedStatusEventHandler OnLoadStatusChanged;

        /// <summary>
        /// Gets physically installed memory available.
        /// </summary>
        [ElementName("physical")]
        public ulong AvailablePhysicalSize => GetUnsignedStatusValue(() => AvailablePhysicalSize, 0UL);

        /// <summary>
        /// Whether the size of the installed physical memory available has changed.
        /// </summary>
        public event UnsignedStatusEventHandler OnAvailablePhysicalSizeStatusChanged;

        /// <summary>
        /// Gets page file size available.
        /// </summary>
        [ElementName("pagefile")]
        public ulong AvailablePageFileSize => GetUnsignedStatusValue(() => AvailablePageFileSize, 0UL);

        /// <summary>
        /// Whether the size of the page file available has changed.
        /// </summary>
        public event UnsignedStatusEventHandler OnAvailablePageFileSizeStatusChanged;

        /// <summary>
        /// Gets virtual memory available.
        /// </summary>
        [ElementName("virtual")]
        public ulong AvailableVirtualSize => GetUnsignedStatusValue(() => AvailableVirtualSize, 0UL);

        /// <summary>
        /// Whether the size of the virtual memory available has changed.
        /// </summary>
        public event UnsignedStatusEventHandler OnAvailableVirtualSizeStatusChanged;

        #endregion

        /// <summary>
        /// Is called whenever a status has changed (used for firing events).
        /// </summary>
        /// <param name="e">Status event arguments.</param>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            #region bool

            if (e.Status.IsNamed(() => IsLoadCritical))
            {
                OnIsLoadCriticalStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            }
            else

            #endregion
            #region long

            if (e.Status.IsNamed(() => Load))
            {
                OnLoadStatusChanged?.Invoke(this, e.ToSignedStatusEventArgs());
            }
            else

            #endregion
            #region ulong

            if (e.Status.IsNamed(() => AvailablePhysicalSize))
            {
                OnAvailablePhysicalSizeStatusChanged?.Invoke(this, e.ToUnsignedStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => AvailablePageFileSize))
            {
                OnAvailablePageFileSizeStatusChanged?.Invoke(this, e.ToUnsignedStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => AvailableVirtualSize))
            {
                OnAvailableVirtualSizeStatusChanged?.Invoke(this, e.ToUnsignedStatusEventArgs());
            }

            #endregion

            base.FireOnStatusChanged(e);
        }
    }
}
