/*
 * Models a volume resource. Its path, size and credentials are stored as child elements of the
 * resource's XML, and its mount state (mounted, mounting percentage, mount error) is read and
 * written as status values. When a status change arrives, FireOnStatusChanged raises the matching
 * typed event for those three statuses and then always passes the change on to the base handler.
 */
namespace Spark.Client.Sdk.Export
{
    using Attributes;
    using Export.Factories;
    using Extensions;

    [ResourceType("volume")]
    class Volume : Resource, IVolume
    {
        public Volume(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        { }

        #region Element properties

        [ElementName("path")]
        public string Path
        {
            // A missing path or credential reads as an empty string, and a missing size reads as
            // 0.
            get { return GetElementValue(() => Path, string.Empty); }
            set { SetElementValue(() => Path, value); }
        }

        [ElementName("size")]
        public ulong Size
        {
            get { return GetElementValue(() => Size, "0").ToSdkUInt64(); }
            set { SetElementValue(() => Size, value.ToSdkString()); }
        }

        [ElementName("username")]
        public string Username
        {
            get { return GetElementValue(() => Username, string.Empty); }
            set { SetElementValue(() => Username, value); }
        }

        [ElementName("password")]
        public string Password
        {
            get { return GetElementValue(() => Password, string.Empty); }
            set { SetElementValue(() => Password, value); }
        }

        #endregion // Element properties

        #region Status

        [ElementName("mounted")]
        public bool IsMounted
        {
            get { return GetBooleanStatusValue(() => IsMounted); }
            set { SetBooleanStatusValue(() => IsMounted, value); }
        }

        [ElementName("mounting")]
        public ulong MountingPercentage
        {
            get { return GetUnsignedStatusValue(() => MountingPercentage); }
            set { SetUnsignedStatusValue(() => MountingPercentage, value); }
        }

        [ElementName("mount_error")]
        public bool MountError
        {
            get { return GetBooleanStatusValue(() => MountError); }
            set { SetBooleanStatusValue(() => MountError, value); }
        }

        #endregion // Status




        /// <summary>
        /// Raised only from FireOnStatusChanged. Each handler receives the status arguments
        /// converted to the matching boolean or unsigned form.
        /// </summary>
        public event BooleanStatusEventHandler OnMountedStatusChanged;
        public event UnsignedStatusEventHandler OnMountingPercentageStatusChanged;
        public event BooleanStatusEventHandler OnMountErrorStatusChanged;

        /// <summary>
        /// The checks are chained, so at most one typed event fires per change. A status with any
        /// other name reaches only the base handler, which runs after the typed event in every
        /// case.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // Specific status events
            if (e.Status.IsNamed(() => IsMounted))
            {
                // A status with no subscribers is skipped without error.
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
