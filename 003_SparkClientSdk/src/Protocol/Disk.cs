/*
 * Exposes a disk resource's fixed properties and its two live status values. Fixed properties are
 * read from named elements stored as text and converted on read, with defaults used while an
 * element is absent. IsOnline and FreeSize are status values instead. FireOnStatusChanged
 * dispatches incoming status changes to the matching typed event by property name, then always
 * hands the change to the base class.
 */
namespace Spark.Client.Sdk.Protocol
{
    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    using Spark.Client.Sdk.Protocol.Factories;

    [ResourceType("disk")]
    internal class Disk : Resource, IDisk
    {
        public Disk(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        [ElementName("id")]
        public string Id
        {
            get { return this.GetElementValue(() => Id, string.Empty); }
        }

        [ElementName("filesystem")]
        public string FileSystem
        {
            get { return this.GetElementValue(() => FileSystem, string.Empty); }
        }

        [ElementName("path")]
        public string Path
        {
            get { return this.GetElementValue(() => Path, string.Empty); }
        }

        [ElementName("readonly")]
        public bool IsReadOnly
        {
            // Booleans are stored as text, so the default is false converted with ToSdkString, and
            // the stored text is parsed back with ToSdkBool; IsRemovable reads the same way.
            get { return this.GetElementValue(() => IsReadOnly, false.ToSdkString()).ToSdkBool(); }
        }

        [ElementName("remotepath")]
        public string RemotePath
        {
            get { return this.GetElementValue(() => RemotePath, string.Empty); }
        }

        [ElementName("removable")]
        public bool IsRemovable
        {
            get { return this.GetElementValue(() => IsRemovable, false.ToSdkString()).ToSdkBool(); }
        }

        [ElementName("serial")]
        public string SerialNumber
        {
            get { return this.GetElementValue(() => SerialNumber, string.Empty); }
        }

        [ElementName("size")]
        public ulong Size
        {
            // An absent "size" element reads as "0" and so gives 0.
            get { return this.GetElementValue(() => Size, "0").ToSdkUInt64(); }
        }

        [ElementName("type")]
        public DiskTypes DiskType
        {
            // The default is the text of DiskTypes.Fixed, so a disk with no "type" element reads
            // as Fixed after ToSdkDiskType.
            get { return this.GetElementValue(() => DiskType, DiskTypes.Fixed.ToString()).ToSdkDiskType(); }
        }

        /// <summary>
        /// Unlike the element-backed properties, this and FreeSize come from status values, which
        /// is why they have change events.
        /// </summary>
        [ElementName("connected")]
        public bool IsOnline
        {
            get { return this.GetBooleanStatusValue(() => IsOnline, false); }
        }

        public event BooleanStatusEventHandler OnIsOnlineStatusChanged;

        [ElementName("freesize")]
        public ulong FreeSize
        {
            get { return this.GetUnsignedStatusValue(() => FreeSize, 0); }
        }

        public event UnsignedStatusEventHandler OnFreeSizeStatusChanged;

        /// <summary>
        /// The status name picks which typed event fires, with the event args converted to the
        /// matching boolean or unsigned form; the base call runs for every status.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsOnline))
            {
                var handler = this.OnIsOnlineStatusChanged;
                if (handler != null)
                {
                    handler(this, e.ToBooleanStatusEventArgs());
                }
            }
            else if (e.Status.IsNamed(() => FreeSize))
            {
                var handler = this.OnFreeSizeStatusChanged;
                if (handler != null)
                {
                    handler(this, e.ToUnsignedStatusEventArgs());
                }
            }

            base.FireOnStatusChanged(e);
        }
    }
}
