using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType(Volume.ResourceTypeValue)]
    class Volume : Resource, IVolume
    {
        /// <summary>
        /// Type of <see cref="Volume"/> resource represented as string.
        /// </summary>
        private const string ResourceTypeValue = "volume";

        /// <summary>
        /// <see cref="Volume"/> class constructor.
        /// </summary>
        /// <param name="resourcesFactory">Resources factory.</param>
        public Volume(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        /// <summary>
        /// Volume path.
        /// </summary>
        [ElementName("path")]
        public string Path
        {
            get { return GetElementValue(() => Path, string.Empty); }
            set { SetElementValue(() => Path, value); }
        }

        /// <summary>
        /// Volume size.
        /// </summary>
        [ElementName("size")]
        public ulong Size
        {
            get { return GetElementValue(() => Size, "0").ToSdkUInt64(); }
            set { SetElementValue(() => Size, value.ToSdkString()); }
        }

        /// <summary>
        /// Username.
        /// </summary>
        [ElementName("username")]
        public string Username
        {
            get { return GetElementValue(() => Username, string.Empty); }
            set { SetElementValue(() => Username, value); }
        }

        /// <summary>
        /// Password.
        /// </summary>
        [ElementName("password")]
        public string Password
        {
            get { return GetElementValue(() => Password, string.Empty); }
            set { SetElementValue(() => Password, value); }
        }

        /// <summary>
        /// Boolean status value indicating if the volume is mounted or not.
        /// </summary>
        [ElementName("mounted")]
        public bool IsMounted
        {
            get { return GetBooleanStatusValue(() => IsMounted, false); }
        }

        /// <summary>
        /// Unsigned status value indicating the percentage of volume mounting.
        /// <remarks>This status value is not needed if the volume is mounted instantly.</remarks>
        /// </summary>
        [ElementName("mounting")]
        public ulong MountingPercentage
        {
            get { return GetUnsignedStatusValue(() => MountingPercentage, 0ul); }
        }

        /// <summary>
        /// Boolean status value indicating if the volume is mounted successfully or if an error occured.
        /// </summary>
        [ElementName("mount_error")]
        public bool MountError
        {
            get { return GetBooleanStatusValue(() => MountError, false); }
        }

        /// <summary>
        /// Event fired if <see cref="IsMounted"/> status has changed.
        /// </summary>
        public event BooleanStatusEventHandler OnMountedStatusChanged;
        /// <summary>
        /// Event fired if <see cref="MountingPercentage"/> status has changed.
        /// </summary>
        public event UnsignedStatusEventHandler OnMountingPercentageStatusChanged;
        /// <summary>
        /// Event fired if <see cref="MountError"/> status has changed.
        /// </summary>
        public event BooleanStatusEventHandler OnMountErrorStatusChanged;
        /// <summary>
        /// Fire status changed event.
        /// </summary>
        /// <param name="e">Event args.</param>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsMounted))
            {
                if (OnMountedStatusChanged != null)
                    OnMountedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => MountingPercentage))
            {
                if (OnMountingPercentageStatusChanged != null)
                    OnMountingPercentageStatusChanged(this, e.ToUnsignedStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => MountError))
            {
                if (OnMountErrorStatusChanged != null)
                    OnMountErrorStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            base.FireOnStatusChanged(e);
        }
    }
}
