/*
 * Models one map layer resource on the client by keeping its settings in protocol elements of the
 * base Resource and converting them to and from text on every get and set. Labels are wrapped
 * around the child elements of a labels element, while sensors, cameras, I/O points and layer
 * references are child resources fetched by concrete type. Each Create method first checks that no
 * existing item shares its key and returns null on a duplicate, and each Remove method matches by
 * Uid. UploadBkg sends the local file at BkImagePath, then replaces that path with the server file
 * name and stores the file's MD5. DownloadBkg later fetches that name and writes the bytes to disk
 * only when their MD5 equals the stored hash.
 */
namespace Spark.Client.Sdk.Protocol
{
    using Attributes;
    using Extensions;
    using Spark.Client.Sdk.Extensions;
    using Spark.Protocol.Interop.Common;
    using Protocol;
    using Protocol.Factories;
    using Spark.Protocol.Interop.Packet.Ipc;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Security.Cryptography;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Media;

    [ResourceType("maplayer")]
    class MapLayer : Resource, IMapLayer
    {
        public MapLayer(ResourcesFactory resourcesFactory) : base(resourcesFactory) { }

        #region Custom Attributes

        /// <summary>
        /// Name of the picture background
        /// </summary>
        [ElementName("bkimagepath")]
        public string BkImagePath
        {
            get
            {
                // The second argument is the default text, so with nothing stored this yields an
                // empty string rather than null; DownloadBkg relies on that when it tests for a
                // blank path.
                return GetElementValue<string>(() => BkImagePath, string.Empty).ToString();
            }
            set
            {
                SetElementValue(() => BkImagePath, value);
            }
        }

        /// <summary>
        /// Hash of the picture background
        /// </summary>
        [ElementName("bkfilecrc")]
        public byte[] BkImageHash
        {
            get
            {
                // The element holds lowercase hex text, which StringToByteArray turns back into
                // bytes. With the empty default the result is an empty array, not null.
                return StringToByteArray(GetElementValue<byte[]>(() => BkImageHash, string.Empty).ToString());
            }
            set
            {
                // Encodes the hash as lowercase hex without separators, e.g. {0x0A, 0xFF} gives
                // "0A-FF" from BitConverter and is stored as "0aff". A null value throws in
                // BitConverter.ToString.
                SetElementValue(() => BkImageHash, BitConverter.ToString(value).Replace("-", "").ToLowerInvariant());
            }
        }

        /// <summary>
        /// Type of the picture background
        /// </summary>
        [ElementName("bkfileimagetype")]
        public ImageFileFormats Format
        {
            get
            {
                // Falls back to the text of ImageFileFormats.Unknown when no format is stored,
                // then converts the text with ToSdkImageFileFormat.
                return GetElementValue<ImageFileFormats>(() => Format, ImageFileFormats.Unknown.ToString()).ToSdkImageFileFormat();
            }
            set
            {
                // Written in upper case; the getter's conversion must accept that form.
                SetElementValue(() => Format, value.ToSdkString().ToUpper());
            }
        }

        /// <summary>
        /// Height of the picture
        /// </summary>
        [ElementName("bkimagesizey")]
        public ushort ImageHeight
        {
            get
            {
                // Sizes are stored as text through ToSdkString and parsed back with ToSdkUInt16,
                // defaulting to "0"; the same pattern holds for the width and canvas properties.
                return GetElementValue<ushort>(() => ImageHeight, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => ImageHeight, value.ToSdkString());
            }
        }

        /// <summary>
        /// Width of the picture
        /// </summary>
        [ElementName("bkimagesizex")]
        public ushort ImageWidth
        {
            get
            {
                return GetElementValue<ushort>(() => ImageWidth, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => ImageWidth, value.ToSdkString());
            }
        }

        /// <summary>
        /// Height of the canvas grid
        /// </summary>
        [ElementName("canvassizey")]
        public ushort CanvasHeight
        {
            get
            {
                // The canvas grid size is kept separately from the picture's own size, and nothing
                // here keeps the two in step.
                return GetElementValue<ushort>(() => CanvasHeight, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => CanvasHeight, value.ToSdkString());
            }
        }

        /// <summary>
        /// Width of the canvas grid
        /// </summary>
        [ElementName("canvassizex")]
        public ushort CanvasWidth
        {
            get
            {
                return GetElementValue<ushort>(() => CanvasWidth, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => CanvasWidth, value.ToSdkString());
            }
        }

        #endregion

        #region MapLabels

        /// <summary>
        /// Labels hosted by the MapLayer
        /// </summary>
        [ElementName("labels")]
        public IEnumerable<IMapLabel> Labels
        {
            get
            {
                // A fresh list is built on every read, with a new MapLabel wrapping each child
                // element. Adding to or removing from the returned list does not change the layer;
                // use CreateLabel and RemoveLabel for that.
                var list = new List<IMapLabel>();

                Element e = GetElement(() => Labels);
                // A missing labels element yields an empty list.
                if (e != null)
                {
                    e.Elements.ForEach(elem =>
                    {
                        list.Add(new MapLabel(this, elem));
                    });
                }

                return list;
            }
        }

        public IMapLabel CreateLabel(string alias, string text, Point position)
        {
            // Aliases must be unique: when any existing label already has this alias, nothing is
            // created and null is returned. Labels is rebuilt here, so the check sees the current
            // elements.
            if (Labels.None(p => p.Alias == alias))
            {
                Element e = GetElement(() => Labels);
                if (e != null)
                {
                    // A new child element is created under labels; if creation yields null, the
                    // method returns null without flagging changes.
                    Element elem = e.Create();
                    if (elem != null)
                    {
                        MapLabel result = new MapLabel(this, elem);
                        result.Alias = alias;
                        result.Text = text;
                        result.Position = position;
                        // New labels always start in 14-point Arial, black, with no bold, italic
                        // or underline; callers change these afterwards.
                        result.FontFamilyName = "Arial";
                        result.FontSize = 14;
                        result.Bold = false;
                        result.Italic = false;
                        result.Underlined = false;
                        result.ForegroundColor = Colors.Black;
                        // The module is flagged as changed only after every property of the label
                        // is set.
                        UpdateModuleHasChanges();
                        return result;
                    }
                }
            }
            // Reached on a duplicate alias, a missing labels element or a failed element creation.
            return null;
        }

        public bool RemoveLabel(IMapLabel lab)
        {
            // Only a MapLabel exposes the ProtocolElement needed for removal, so any other
            // IMapLabel implementation returns false.
            if (lab is MapLabel)
            {
                Element e = GetElement(() => Labels);
                if (e != null)
                {
                    // When the element is not found under labels, Remove returns false and the
                    // module is not flagged as changed.
                    if (e.Remove(((MapLabel)lab).ProtocolElement))
                    {
                        UpdateModuleHasChanges();
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region Sensors

        #region CIASWidgets

        public IEnumerable<IMapCIASWidget> CIASWidgets
        {
            get
            {
                // Returns only the child resources whose concrete type is MapCIASWidget; the other
                // collections filter the same way by their own types.
                return GetResources<MapCIASWidget>();
            }
        }

        public IMapCIASWidget CreateCIASWidget(Guid sensorID, string name, CIASSensorType sensortype)
        {
            // At most one widget per SensorID; a duplicate returns null and CreateResource is
            // never called.
            if (CIASWidgets.None(p => p.SensorID == sensorID))
            {
                // The initializer sets both Name and Alias from name, clears the alarm flag and
                // records the sensor type. CreateCIASRadar, CreateCIASBarrier and CreateCIASSioux
                // follow the same steps without a sensor type.
                return CreateResource<MapCIASWidget>(sensorCIAS =>
                {
                    sensorCIAS.Name = name;
                    sensorCIAS.Alias = name;
                    sensorCIAS.SensorID = sensorID;
                    sensorCIAS.IsAlarmed = false;
                    sensorCIAS.SensorType = sensortype;
                });
            }
            return null;
        }

        public bool RemoveCIASWidget(IMapCIASWidget CIASWidget)
        {
            if (CIASWidgets != null)
            {
                // Removes the first child whose Uid matches and stops there; returns false when
                // none matches. The other Remove methods below work the same way.
                foreach (var res in CIASWidgets)
                {
                    if (res.Uid == CIASWidget.Uid)
                    {
                        res.Remove();
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
        #region CIASRadars

        public IEnumerable<IMapCIASRadar> CIASRadars
        {
            get
            {
                return GetResources<MapCIASRadar>();
            }
        }

        public IMapCIASRadar CreateCIASRadar(Guid sensorID, string name)
        {
            // Radars are unique per SensorID, as are widgets, but the two are checked against
            // separate collections, so a radar and a widget may share one SensorID.
            if (CIASRadars.None(p => p.SensorID == sensorID))
            {
                return CreateResource<MapCIASRadar>(sensorCIAS =>
                {
                    sensorCIAS.Name = name;
                    sensorCIAS.Alias = name;
                    sensorCIAS.SensorID = sensorID;
                    sensorCIAS.IsAlarmed = false;
                });
            }
            return null;
        }

        public bool RemoveCIASRadar(IMapCIASRadar CIASRadar)
        {
            if (CIASRadars != null)
            {
                foreach (var res in CIASRadars)
                {
                    if (res.Uid == CIASRadar.Uid)
                    {
                        res.Remove();
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
        #region CIASBarriers

        public IEnumerable<IMapCIASBarrier> CIASBarriers
        {
            get
            {
                return GetResources<MapCIASBarrier>();
            }
        }

        public IMapCIASBarrier CreateCIASBarrier(Guid sensorID, string name)
        {
            // Duplicates are looked up among barriers only.
            if (CIASBarriers.None(p => p.SensorID == sensorID))
            {
                return CreateResource<MapCIASBarrier>(sensorCIAS =>
                {
                    sensorCIAS.Name = name;
                    sensorCIAS.Alias = name;
                    sensorCIAS.SensorID = sensorID;
                    sensorCIAS.IsAlarmed = false;
                });
            }
            return null;
        }

        public bool RemoveCIASBarrier(IMapCIASBarrier CIASBarrier)
        {
            if (CIASBarriers != null)
            {
                foreach (var res in CIASBarriers)
                {
                    if (res.Uid == CIASBarrier.Uid)
                    {
                        res.Remove();
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
        #region CIASSioux

        public IEnumerable<IMapCIASSioux> CIASSiouxs
        {
            get
            {
                return GetResources<MapCIASSioux>();
            }
        }

        public IMapCIASSioux CreateCIASSioux(Guid sensorID, string name)
        {
            // Duplicates are looked up among Sioux items only.
            if (CIASSiouxs.None(p => p.SensorID == sensorID))
            {
                return CreateResource<MapCIASSioux>(sensorCIAS =>
                {
                    sensorCIAS.Name = name;
                    sensorCIAS.Alias = name;
                    sensorCIAS.SensorID = sensorID;
                    sensorCIAS.IsAlarmed = false;
                });
            }
            return null;
        }

        public bool RemoveCIASSioux(IMapCIASSioux CIASSioux)
        {
            if (CIASSiouxs != null)
            {
                foreach (var res in CIASSiouxs)
                {
                    if (res.Uid == CIASSioux.Uid)
                    {
                        res.Remove();
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #endregion
        #region VideoCams

        public IEnumerable<IMapVideoCam> VideoCams
        {
            get
            {
                return GetResources<MapVideoCam>();
            }
        }

        public IMapVideoCam CreateVideoCam(Guid sourceID, string name)
        {
            // Cameras are keyed by SourceID rather than by a sensor ID; both alarm flags start
            // cleared.
            if (VideoCams.None(p => p.SourceID == sourceID))
            {
                return CreateResource<MapVideoCam>(videocam =>
                {
                    videocam.Name = name;
                    videocam.Alias = name;
                    videocam.SourceID = sourceID;
                    videocam.IsAlarmed = false;
                    videocam.IsAlarmedLive = false;
                });
            }
            return null;
        }

        public bool RemoveVideoCam(IMapVideoCam videocam)
        {
            if (VideoCams != null)
            {
                foreach (var res in VideoCams)
                {
                    if (res.Uid == videocam.Uid)
                    {
                        res.Remove();
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
        #region IOSensors

        public IEnumerable<IMapIOSensor> IOSensors
        {
            get
            {
                return GetResources<MapIOSensor>();
            }
        }

        public IMapIOSensor CreateIOSensor(Guid sensorUid, string name)
        {
            // The sensorUid argument is compared with and stored as AuxOutputID, which is the
            // uniqueness key for I/O sensors. No alarm flag is set here.
            if (IOSensors.None(p => p.AuxOutputID == sensorUid))
            {
                return CreateResource<MapIOSensor>(iosensor =>
                {
                    iosensor.Name = name;
                    iosensor.Alias = name;
                    iosensor.AuxOutputID = sensorUid;
                });
            }
            return null;
        }

        public bool RemoveIOSensor(IMapIOSensor iosensor)
        {
            if (IOSensors != null)
            {
                foreach (var res in IOSensors)
                {
                    if (res.Uid == iosensor.Uid)
                    {
                        res.Remove();
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion
        #region MapLayersReferences

        public IEnumerable<IMapLayerReference> MapLayerReferences
        {
            get
            {
                return GetResources<MapLayerReference>();
            }
        }

        public IMapLayerReference CreateMapLayerReference(string name)
        {
            // References are unique by Name, and the name is the only property set at creation.
            if (MapLayerReferences.None(p => p.Name == name))
            {
                return CreateResource<MapLayerReference>(maplayerreference =>
                {
                    maplayerreference.Name = name;
                });
            }
            return null;
        }

        public bool RemoveMapLayerReference(IMapLayerReference maplayerreference)
        {
            if (MapLayerReferences != null)
            {
                foreach (var res in MapLayerReferences)
                {
                    // Matching is by Uid, not by Name, so the argument must be an item taken from
                    // this layer.
                    if (res.Uid == maplayerreference.Uid)
                    {
                        res.Remove();
                        return true;
                    }
                }
            }

            return false;
        }

        #endregion

        #region Image
        public Task<UploadImageResult> UploadBkg()
        {
            // Declared outside both lambdas so that the answer handler can store the hash that the
            // packet builder computes from the uploaded bytes.
            byte[] hashbyte = null;
            return PacketsManager.SendPacket<UploadImageResult, UploadFileAnswer>(client,
                () =>
                {
                    // At this point BkImagePath must be a readable local path, and the whole file
                    // is held in memory.
                    var bytes = System.IO.File.ReadAllBytes(BkImagePath);
                    using (var md5 = MD5.Create())
                    {
                        hashbyte = md5.ComputeHash(bytes);
                    }
                    // The server-side name is a new GUID followed by the local file's extension,
                    // e.g. "floor.png" is sent as a GUID plus ".png". The local file name is not
                    // sent.
                    var fileName = Guid.NewGuid().ToString() + System.IO.Path.GetExtension(BkImagePath);
                    // The byte count is passed as uint alongside the data.
                    return new UploadFile(Module.NodeUid, fileName, bytes, (uint)bytes.Length);
                },
                result =>
                {
                    if (result.PacketAnswer != null)
                    {
                        // On success BkImagePath switches from the local path to the server's file
                        // name, and that name is what DownloadBkg later requests. The MD5 is
                        // stored through the BkImageHash setter as hex.
                        BkImagePath = result.PacketAnswer.Filename;
                        BkImageHash = hashbyte;
                        return UploadImageResult.FromAnswer(result.PacketAnswer.Filename);
                    }
                    else
                    {
                        // With no answer, all background settings are reset. The hash becomes 16
                        // zero bytes, the length of an MD5 digest.
                        log.Error( string.Format(Spark.Localization.Strings.ErrorDownloadFile,  BkImagePath + " UploadImageResult.NoAnswer"));
                        BkImagePath = string.Empty;
                        BkImageHash = new byte[16];
                        ImageHeight = 0;
                        ImageWidth = 0;
                        Format = ImageFileFormats.Unknown;
                        return UploadImageResult.NoAnswer(result.CommandSent);
                    }
                }
            );
        }

        public Task<DownloadImageResult> DownloadBkg(string filePath)
        {
            // When no server file is recorded, nothing is sent; a task that yields NoAnswer(false)
            // is returned instead.
            if (string.IsNullOrWhiteSpace(BkImagePath) || (BkImageHash == null) || (BkImageHash.Length == 0))
            {
                log.Error(string.Format(Spark.Localization.Strings.ErrorDownloadFile, filePath + " BkImageHash null or empty"));
                return System.Threading.Tasks.Task<DownloadImageResult>.Factory.StartNew(() =>
                {
                    return DownloadImageResult.NoAnswer(false);
                });
            }
            return PacketsManager.SendPacket<DownloadImageResult, Spark.Protocol.Interop.Packet.Ipc.DownloadFileAnswer>(client,
                () =>
                {
                    return new Spark.Protocol.Interop.Packet.Ipc.DownloadFile(Module.NodeUid, BkImagePath);
                },
                result =>
                {
                    if (result.PacketAnswer != null)
                    {
                        // The first call with a null buffer returns the size of the data, which is
                        // used to allocate the array the second call fills.
                        uint length = result.PacketAnswer.GetData((byte[])null);
                        // A zero length falls through to the NoAnswer path below.
                        if (length != 0)
                        {
                            Byte[] bytes = new Byte[(int)length];
                            result.PacketAnswer.GetData(bytes);
                            byte[] hashbyte = null;
                            using (var md5 = MD5.Create())
                            {
                                hashbyte = md5.ComputeHash(bytes);
                            }
                            // The downloaded bytes are compared with the hash stored at upload
                            // time. Only on a match are they written to filePath, overwriting any
                            // existing file.
                            if (BkImageHash.SequenceEqual(hashbyte))
                            {
                                System.IO.File.WriteAllBytes(filePath, bytes);
                                return DownloadImageResult.FromAnswer(result.PacketAnswer.Filename, hashbyte);
                            }
                            else
                            {
                                log.Error(string.Format(Spark.Localization.Strings.ErrorDownloadFile, filePath + " DownloadImageResult.HashError"));
                                // On a mismatch nothing is written to disk.
                                return DownloadImageResult.HashError();
                            }
                        }
                    }
                    // Reached when there is no answer or the answer carries no data.
                    log.Error(string.Format(Spark.Localization.Strings.ErrorDownloadFile, filePath + " DownloadImageResult.NoAnswer"));
                    return DownloadImageResult.NoAnswer(result.CommandSent);
                }
            );

        }
        #endregion

        #region Privileges

        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired); }
        }

        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;

        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            // Only changes to the access privilege raise OnAccessPrivilegeChanged; the base
            // handler is called afterwards for every privilege, including this one.
            if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired))
            {
                // Raising is skipped when there are no subscribers.
                if (OnAccessPrivilegeChanged != null)
                {
                    OnAccessPrivilegeChanged(this, e);
                }
            }
            base.FireOnPrivilegeChanged(e);
        }
        #endregion
        /// <summary>
        /// Parses each pair of hex characters into one byte, e.g. "0aff" gives {0x0A, 0xFF};
        /// Convert.ToByte with base 16 accepts either letter case. An empty string gives an empty
        /// array.
        /// </summary>
        public static  byte[] StringToByteArray(string hex) {
        int NumberChars = hex.Length;
        byte[] bytes = new byte[NumberChars / 2];
        for (int i = 0; i < NumberChars; i += 2)
            bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
        return bytes;
        }

        /// <summary>
        /// One shared logger, named "Spark.Client.Protocol", for all layers; it records the upload
        /// and download errors above.
        /// </summary>
        private static readonly global::log4net.ILog log = global::log4net.LogManager.GetLogger("Spark.Client.Protocol");


    }
}
