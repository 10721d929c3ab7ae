/*
 * Models an exported disk resource. Configuration values are stored as element strings, and
 * booleans, sizes and the disk type are converted to and from their types with the ToSdk extension
 * methods on each access. Online state and free space are status values that FireOnStatusChanged
 * routes to typed events.
 */
using System;
using System.Linq.Expressions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType(Constants.Resources.Disk)]
    internal class Disk : Resource, IDisk
    {
        public Disk(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        [ElementName(Constants.Elements.Id)]
        public string Id
        {
            get { return GetElementValue<string>(() => Id, string.Empty); }
            set { SetElementValue<string>(() => Id, value); }
        }

        [ElementName(Constants.Elements.FileSystem)]
        public string FileSystem
        {
            get { return GetElementValue<string>(() => FileSystem, string.Empty); }
            set { SetElementValue<string>(() => FileSystem, value); }
        }

        [ElementName(Constants.Elements.Path)]
        public string Path
        {
            get { return GetElementValue<string>(() => Path, string.Empty); }
            set { SetElementValue<string>(() => Path, value); }
        }

        [ElementName(Constants.Elements.Readonly)]
        public bool IsReadOnly
        {
            // Stored as text; an absent element falls back to the SDK string for false, so an
            // unset disk reads as writable.
            get { return GetElementValue<bool>(() => IsReadOnly, false.ToSdkString()).ToSdkBool(); }
            set { SetElementValue<bool>(() => IsReadOnly, value.ToSdkString()); }
        }

        [ElementName(Constants.Elements.RemotePath)]
        public string RemotePath
        {
            get { return GetElementValue<string>(() => RemotePath, string.Empty); }
            set { SetElementValue<string>(() => RemotePath, value); }
        }

        [ElementName(Constants.Elements.Removable)]
        public bool IsRemovable
        {
            // An absent element reads as false, so an unset disk reads as not removable.
            get { return GetElementValue<bool>(() => IsRemovable, false.ToSdkString()).ToSdkBool(); }
            set { SetElementValue<bool>(() => IsRemovable, value.ToSdkString()); }
        }

        [ElementName(Constants.Elements.Serial)]
        public string SerialNumber
        {
            get { return GetElementValue<string>(() => SerialNumber, string.Empty); }
            set { SetElementValue<string>(() => SerialNumber, value); }
        }

        [ElementName(Constants.Elements.Size)]
        public ulong Size
        {
            // An absent size falls back to "0" and reads as 0 after conversion to ulong.
            get { return GetElementValue<ulong>(() => Size, "0").ToSdkUInt64(); }
            set { SetElementValue<ulong>(() => Size, value.ToSdkString()); }
        }

        [ElementName(Constants.Elements.Type)]
        public DiskTypes DiskType
        {
            // An absent element falls back to the Fixed member's enum name before conversion. The
            // setter writes through ToSdkString instead.
            get { return GetElementValue<DiskTypes>(() => DiskType, DiskTypes.Fixed.ToString()).ToSdkDiskType(); }
            set { SetElementValue<DiskTypes>(() => DiskType, value.ToSdkString()); }
        }

        [ElementName(Constants.Elements.Connected)]
        public bool IsOnline
        {
            // Uses the same Connected element name as Device.IsDeviceConnected, but holds it as a
            // status value for this disk.
            get { return GetBooleanStatusValue<bool>(() => IsOnline); }
            set { SetBooleanStatusValue<bool>(() => IsOnline, value); }
        }

        [ElementName(Constants.Elements.Freesize)]
        public ulong FreeSize
        {
            // Free space is a live status value rather than a configuration element, so changes
            // are announced through OnFreeSizeStatusChanged.
            get { return GetUnsignedStatusValue<ulong>(() => FreeSize); }
            set { SetUnsignedStatusValue<ulong>(() => FreeSize, value); }
        }

        public event BooleanStatusEventHandler OnIsOnlineStatusChanged;
        public event UnsignedStatusEventHandler OnFreeSizeStatusChanged;

        /// <summary>
        /// Routes by property name and type: a boolean status named IsOnline goes to the online
        /// event, and an unsigned one named FreeSize goes to the free-size event. The base call
        /// runs in every case.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed<bool>(() => IsOnline))
            {
                if (OnIsOnlineStatusChanged != null)
                    OnIsOnlineStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed<ulong>(() => FreeSize))
            {
                if (OnFreeSizeStatusChanged != null)
                    OnFreeSizeStatusChanged(this, e.ToUnsignedStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }
    }
}
