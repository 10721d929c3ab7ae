namespace Spark.Client.Sdk.Export
{
    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;

    [ResourceType("cpu")]
    internal class Cpu : Resource, ICpu
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Cpu" /> class.
        /// </summary>
        /// <param name="resourcesFactory">The resources factory.</param>
        public Cpu(Factories.ResourcesFactory resourcesFactory) : base(resourcesFactory) { }

        /// <summary>
        /// Gets the id.
        /// </summary>
        /// <value>The id.</value>
        [ElementName("id")]
        public string Id
        {
            get
            {
                return GetElementValue(() => Id, string.Empty);
            }
            internal set
            {
                SetElementValue(() => Id, value);
            }
        }

        /// <summary>
        /// Gets the vendor.
        /// </summary>
        /// <value>The vendor.</value>
        [ElementName("vendor")]
        public string Vendor
        {
            get
            {
                return GetElementValue(() => Vendor, string.Empty);
            }
            internal set
            {
                SetElementValue(() => Vendor, value);
            }
        }

        /// <summary>
        /// Gets the model.
        /// </summary>
        /// <value>The model.</value>
        [ElementName("type")]
        public string Model
        {
            get
            {
                return GetElementValue(() => Model, string.Empty);
            }
            internal set
            {
                SetElementValue(() => Model, value);
            }
        }

        /// <summary>
        /// Gets the MHZ.
        /// </summary>
        /// <value>The MHZ.</value>
        [ElementName("mhz")]
        public string Mhz
        {
            get
            {
                return GetElementValue(() => Mhz, string.Empty);
            }
            internal set
            {
                SetElementValue(() => Mhz, value);
            }
        }

        /// <summary>
        /// Gets the usage.
        /// </summary>
        /// <value>The usage.</value>
        [ElementName("usage")]
        public long Usage
        {
            get
            {
                return GetSignedStatusValue(() => Usage, default(long));
            }
            set
            {
                SetSignedStatusValue(() => Usage, value);
            }
        }

        /// <summary>
        /// Gets the kernel usage.
        /// </summary>
        /// <value>The kernel usage.</value>
        [ElementName("kernel")]
        public long KernelUsage
        {
            get
            {
                return GetSignedStatusValue(() => KernelUsage, default(long));
            }
            set
            {
                SetSignedStatusValue(() => KernelUsage, value);
            }
        }

        #region Events for Status Detail


        /// <summary>
        /// Occurs when cpu usage status changed.
        /// </summary>
        /// <remarks>This event is fired on named status Usage changed</remarks>
        public event SignedStatusEventHandler OnUsageStatusChanged;

        /// <summary>
        /// Occurs when cpu kernel usage status changed.
        /// </summary>
        /// <remarks>This event is fired on named status KernelUsage changed</remarks>
        public event SignedStatusEventHandler OnKernelUsageStatusChanged;

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // Named event firing
            if (e.Status.IsNamed(() => Usage))
            {
                if (OnUsageStatusChanged != null)
                    OnUsageStatusChanged(this, e.ToSignedStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => KernelUsage))
            {
                if (OnKernelUsageStatusChanged != null)
                    OnKernelUsageStatusChanged(this, e.ToSignedStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }


        #endregion 
    
    }
}
