/*
 * Exposes one map layer as a view over XML-backed resource data. Each scalar setting is read and
 * written as text in a child element named by its ElementName attribute, and is converted to
 * bytes, an enum or a ushort on the way in and out. Labels are raw XML elements under the labels
 * node, wrapped in MapLabel objects. Sensors, cameras, nested layers and layer references are
 * child resources built through CreateResource. Every Create method refuses a duplicate key and
 * returns null, every Remove method matches by Uid, and privilege changes pass through
 * FireOnPrivilegeChanged.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Export.Factories;
using Spark.Utils;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Threading.Tasks;

namespace Spark.Client.Sdk.Export
{
    /// <summary>
    /// A layer can hold further MapLayer instances through MapLayers, so this one type serves for
    /// both top-level and nested layers.
    /// </summary>
    [ResourceType("maplayer")]
    internal class MapLayer : Resource, IMapLayer
    {
        /// <summary>
        /// All storage and child-resource handling is left to the Resource base, which receives the
        /// factory; this class keeps no fields of its own.
        /// </summary>
        public MapLayer(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #region Properties

        /// <summary>
        /// Path of the background image as stored; nothing here checks that it exists or that it
        /// matches BkImageHash.
        /// </summary>
        [ElementName("bkimagepath")]
        public string BkImagePath
        {
            get
            {
                return GetElementValue(() => BkImagePath, string.Empty).ToString();
            }
            set
            {
                SetElementValue(() => BkImagePath, value);
            }
        }

        [ElementName("bkfilecrc")]
        public byte[] BkImageHash
        {
            get
            {
                // The hash is stored as lowercase hex without separators and is decoded two
                // characters per byte by StringToByteArray.
                return StringToByteArray(GetElementValue(() => BkImageHash, string.Empty).ToString());
            }
            set
            {
                // Example: bytes {0xAB, 0x01} become "AB-01" from BitConverter, then "ab01" once
                // the dashes are removed and the text is lowercased, and StringToByteArray turns
                // that back into the same two bytes. A null array makes BitConverter.ToString
                // throw ArgumentNullException.
                SetElementValue(() => BkImageHash, BitConverter.ToString(value).Replace("-", "").ToLowerInvariant());
            }
        }

        [ElementName("bkfileimagetype")]
        public ImageFileFormats Format
        {
            get
            {
                // The fallback is the name of ImageFileFormats.Unknown, which goes through the
                // same text-to-enum conversion as stored values.
                return GetElementValue(() => Format, ImageFileFormats.Unknown.ToString()).ToSdkImageFileFormat();
            }
            set
            {
                // The text is upper-cased before it is stored, so the getter relies on
                // ToSdkImageFileFormat to read that case back.
                SetElementValue(() => Format, value.ToSdkString().ToUpper());
            }
        }

        /// <summary>
        /// Height maps to the y element and width to the x element; the canvas pair below follows
        /// the same rule.
        /// </summary>
        [ElementName("bkimagesizey")]
        public ushort ImageHeight
        {
            get
            {
                // Values are kept as text, and a missing element reads as 0 through the "0"
                // default.
                return GetElementValue(() => ImageHeight, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => ImageHeight, value.ToSdkString());
            }
        }

        [ElementName("bkimagesizex")]
        public ushort ImageWidth
        {
            get
            {
                return GetElementValue(() => ImageWidth, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => ImageWidth, value.ToSdkString());
            }
        }

        /// <summary>
        /// The canvas size is stored apart from the image size, so the two can differ; nothing here
        /// keeps them in step.
        /// </summary>
        [ElementName("canvassizey")]
        public ushort CanvasHeight
        {
            get
            {
                return GetElementValue(() => CanvasHeight, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => CanvasHeight, value.ToSdkString());
            }
        }

        [ElementName("canvassizex")]
        public ushort CanvasWidth
        {
            get
            {
                return GetElementValue(() => CanvasWidth, "0").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => CanvasWidth, value.ToSdkString());
            }
        }

        /// <summary>
        /// There is no setter: labels are added and removed through CreateLabel and RemoveLabel,
        /// which edit the XML under this element directly.
        /// </summary>
        [ElementName("labels")]
        public IEnumerable<IMapLabel> Labels
        {
            get
            {
                return GetComplexElementCollection<MapLabel, IMapLabel>(() => Labels);
            }
        }

        /// <summary>
        /// Returns null when the layer has no labels element, so callers must check the result.
        /// </summary>
        public IMapLabel CreateLabel(string alias, string text, Point position)
        {
            var rootXmlElement = GetXmlChildNode(() => Labels);
            if (rootXmlElement != null)
            {
                // The element is created from the layer's own document so that it can be appended
                // under the labels node.
                var labelXmlElement = rootXmlElement.OwnerDocument.CreateElement("label");
                if (labelXmlElement != null)
                {
                    // The element is appended before the wrapper is built, so it is already part
                    // of the labels node when the initializer sets the label's properties.
                    rootXmlElement.AppendChild(labelXmlElement);
                    // A new label starts as 14-point Arial in black, with no bold, italic or
                    // underline.
                    var newLabel = new MapLabel(labelXmlElement, this)
                    {
                        Alias = alias,
                        Text = text,
                        Position = position,
                        FontFamilyName = "Arial",
                        FontSize = 14,
                        Bold = false,
                        Italic = false,
                        Underlined = false,
                        ForegroundColor = Colors.Black
                    };
                    // The change flag is set after the XML edit; RemoveLabel sets it only when a
                    // node was actually removed.
                    UpdateModuleHasChanges();
                    return newLabel;
                }
            }
            return null;
        }

        public bool RemoveLabel(IMapLabel lab)
        {
            // Only a MapLabel carries the XML element to remove, so any other IMapLabel
            // implementation gets false.
            var newLab = lab as MapLabel;
            if (newLab != null)
            {
                var rootXmlElement = GetXmlChildNode(() => Labels);
                if (rootXmlElement != null)
                {
                    var removedChild = rootXmlElement.RemoveChild(newLab.xmlElement);
                    if (removedChild != null)
                    {
                        UpdateModuleHasChanges();
                    }
                    return (removedChild != null);
                }
            }
            return false;
        }

        public IEnumerable<IMapCIASWidget> CIASWidgets { get { return GetResources<MapCIASWidget>(); } }

        /// <summary>
        /// SensorID is the uniqueness key: if a widget for the same sensor already exists, nothing
        /// is created and null is returned.
        /// </summary>
        public IMapCIASWidget CreateCIASWidget(Guid sensorID, string name, CIASSensorType sensorType)
        {
            if (CIASWidgets.None(p => p.SensorID == sensorID))
            {
                // The lambda fills in the new resource. Alias starts equal to Name and the widget
                // starts out not alarmed.
                return CreateResource<MapCIASWidget>(sensorCIAS =>
                {
                    sensorCIAS.Name = name;
                    sensorCIAS.Alias = name;
                    sensorCIAS.SensorID = sensorID;
                    sensorCIAS.IsAlarmed = false;
                    sensorCIAS.SensorType = sensorType;
                });
            }
            return null;
        }

        /// <summary>
        /// Matches by Uid rather than by reference, so a separate object with the same Uid removes
        /// the stored widget. The search stops at the first match.
        /// </summary>
        public bool RemoveCIASWidget(IMapCIASWidget CIASWidget)
        {
            if (CIASWidgets == null)
            {
                return false;
            }

            foreach (var item in this.CIASWidgets)
            {
                if (item.Uid == CIASWidget.Uid)
                {
                    item.Remove();
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<IMapCIASRadar> CIASRadars { get { return GetResources<MapCIASRadar>(); } }

        /// <summary>
        /// Follows the widget pattern, keyed by SensorID, but has no sensor type to set.
        /// </summary>
        public IMapCIASRadar CreateCIASRadar(Guid sensorID, string name)
        {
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
            if (CIASRadars == null)
            {
                return false;
            }

            foreach (var item in this.CIASRadars)
            {
                if (item.Uid == CIASRadar.Uid)
                {
                    item.Remove();
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<IMapCIASBarrier> CIASBarriers { get { return GetResources<MapCIASBarrier>(); } }

        /// <summary>
        /// Barriers use the same SensorID duplicate check and the same initial values as radars.
        /// </summary>
        public IMapCIASBarrier CreateCIASBarrier(Guid sensorID, string name)
        {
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
            if (CIASBarriers == null)
            {
                return false;
            }

            foreach (var item in this.CIASBarriers)
            {
                if (item.Uid == CIASBarrier.Uid)
                {
                    item.Remove();
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<IMapCIASSioux> CIASSiouxs { get { return GetResources<MapCIASSioux>(); } }

        /// <summary>
        /// Same shape as the barrier factory: a duplicate SensorID gives null and no new resource.
        /// </summary>
        public IMapCIASSioux CreateCIASSioux(Guid sensorID, string name)
        {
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
            if (CIASSiouxs == null)
            {
                return false;
            }

            foreach (var item in this.CIASSiouxs)
            {
                if (item.Uid == CIASSioux.Uid)
                {
                    item.Remove();
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<IMapVideoCam> VideoCams { get { return GetResources<MapVideoCam>(); } }

        /// <summary>
        /// Cameras are keyed by SourceID and, unlike the sensor kinds, get no Alias.
        /// </summary>
        public IMapVideoCam CreateVideoCam(Guid sourceID, string name)
        {
            if (VideoCams.None(p => p.SourceID == sourceID))
            {
                return CreateResource<MapVideoCam>(videocam =>
                        {
                            videocam.Name = name;
                            videocam.SourceID = sourceID;
                        });
            }
            return null;
        }

        public bool RemoveVideoCam(IMapVideoCam videocam)
        {
            if (VideoCams == null)
            {
                return false;
            }

            foreach (var item in this.VideoCams)
            {
                if (item.Uid == videocam.Uid)
                {
                    item.Remove();
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<IMapIOSensor> IOSensors { get { return GetResources<MapIOSensor>(); } }

        /// <summary>
        /// I/O sensors are keyed by AuxOutputID, which is given the iosensorUid argument.
        /// </summary>
        public IMapIOSensor CreateIOSensor(Guid iosensorUid, string name)
        {
            if (IOSensors.None(p => p.AuxOutputID == iosensorUid))
            {
                return CreateResource<MapIOSensor>(iosensor =>
                        {
                            iosensor.Name = name;
                            iosensor.Alias = name;
                            iosensor.AuxOutputID = iosensorUid;
                        });
            }
            return null;
        }

        public bool RemoveIOSensor(IMapIOSensor iosensor)
        {
            if (IOSensors == null)
            {
                return false;
            }

            foreach (var item in this.IOSensors)
            {
                if (item.Uid == iosensor.Uid)
                {
                    item.Remove();
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<IMapLayer> MapLayers { get { return GetResources<MapLayer>(); } }

        /// <summary>
        /// Nested layers are unique by Name only among this layer's direct children; the same name
        /// further down the tree is not checked here.
        /// </summary>
        public IMapLayer CreateMapLayer(string name)
        {
            if (MapLayers.None(p => p.Name == name))
            {
                return CreateResource<MapLayer>(maplayer =>
                        {
                            maplayer.Name = name;
                        });
            }
            return null;
        }

        /// <summary>
        /// Sets the background path and format but not the hash or the sizes, which keep their
        /// getter defaults until they are set.
        /// </summary>
        public IMapLayer CreateMapLayer(string name, string filename, ImageFileFormats format)
        {
            if (MapLayers.None(p => p.Name == name))
            {
                return CreateResource<MapLayer>(maplayer =>
                        {
                            maplayer.Name = name;
                            maplayer.BkImagePath = filename;
                            maplayer.Format = format;
                        });
            }
            return null;
        }

        public bool RemoveMapLayer(IMapLayer maplayer)
        {
            if (MapLayers == null)
            {
                return false;
            }

            foreach (var item in this.MapLayers)
            {
                if (item.Uid == maplayer.Uid)
                {
                    item.Remove();
                    return true;
                }
            }
            return false;
        }

        public IEnumerable<IMapLayerReference> MapLayerReferences { get { return GetResources<MapLayerReference>(); } }

        /// <summary>
        /// References are keyed by Name but checked only against other references, so a reference
        /// and a nested layer may share a name.
        /// </summary>
        public IMapLayerReference CreateMapLayerReference(string name)
        {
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
            if (MapLayerReferences == null)
            {
                return false;
            }

            foreach (var item in this.MapLayerReferences)
            {
                if (item.Uid == maplayerreference.Uid)
                {
                    item.Remove();
                    return true;
                }
            }
            return false;
        }

        public Task<UploadImageResult> UploadBkg()
        {          
            return null;
        }

        public Task<DownloadImageResult> DownloadBkg(string filePath)
        {
            return null;
        }

        #endregion

        #region Privileges

        /// <summary>
        /// Reports whether the access privilege, named by this property's ElementName, is currently
        /// held.
        /// </summary>
        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired { get { return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired); } }

        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;

        /// <summary>
        /// Raises OnAccessPrivilegeChanged only for the access privilege, then always hands the
        /// event to the base so that its handling runs for every privilege.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            // The null-conditional invoke skips the call when no handler is attached.
            if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired)) { OnAccessPrivilegeChanged?.Invoke(this, e); }
            base.FireOnPrivilegeChanged(e);
        }

        #endregion

        /// <summary>
        /// Parses two hex digits per byte, so "ab01" gives {0xAB, 0x01}. An odd length makes the
        /// final Substring throw, and a non-hex character makes Convert.ToByte throw
        /// FormatException.
        /// </summary>
        public static byte[] StringToByteArray(String hex)
        {
            int NumberChars = hex.Length;
            // Integer division sizes the array at half the character count.
            byte[] bytes = new byte[NumberChars / 2];
            for (int i = 0; i < NumberChars; i += 2)
            {
                bytes[i / 2] = Convert.ToByte(hex.Substring(i, 2), 16);
            }
            return bytes;
        }
    }
}
