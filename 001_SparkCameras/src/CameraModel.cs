/*
 * Describes one known camera model in a form XmlSerializer can write and read. The three Type
 * properties are ignored by XML and round-trip through string properties that carry the
 * assembly-qualified type name under the elements CameraType, CameraSdkType and CameraDtoType.
 * Icon is computed from Series on every read and is not serialized.
 */
using Spark.DAL.ObjectModel;
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Xml.Serialization;

namespace Spark.Cameras
{
    /// <summary>
    /// Represents the specification of known camera brand models.
    /// </summary>
    public class CameraModel
    {
        /// <summary>
        /// Setting each name property to an empty string goes through its setter and leaves the
        /// matching Type null. Reading the name back therefore gives null, not an empty string.
        /// </summary>
        public CameraModel()
        {
            LatestTestedFirmwareVersion = new CameraFirmwareVersion();

            this.CameraModelId = Guid.Empty;
            this.ProductName = string.Empty;
            this.ProductCode = string.Empty;
            this.Series = CameraSeries.None;
            this.CameraType = null;
            this.AssemblyQualifiedCameraTypeName = string.Empty;
            this.CameraSdkType = null;
            this.AssemblyQualifiedCameraSdkTypeName = string.Empty;
            this.CameraDtoType = null;
            this.AssemblyQualifiedCameraDtoTypeName = string.Empty;
            this.DefaultEncoders = new List<MediaSourceEncoder>();
        }

        public CameraFirmwareVersion LatestTestedFirmwareVersion { get; set; }

        public Guid CameraModelId { get; set; }

        public string ProductName { get; set; }

        public string ProductCode { get; set; }

        public CameraSeries Series { get; set; }

        [XmlIgnore]
        public Type CameraType { get; set; }

        [XmlElement("CameraType")]
        public string AssemblyQualifiedCameraTypeName
        {
            get
            {
                return CameraType != null ? CameraType.AssemblyQualifiedName : null;
            }
            set
            {
                // Type.GetType returns null for a name it cannot load, so an unknown type in the
                // XML leaves CameraType null and throws nothing here.
                CameraType = String.IsNullOrEmpty(value) ? null : Type.GetType(value);
            }
        }

        [XmlIgnore]
        public Type CameraSdkType { get; set; }

        [XmlElement("CameraSdkType")]
        public string AssemblyQualifiedCameraSdkTypeName
        {
            get
            {
                return CameraSdkType != null ? CameraSdkType.AssemblyQualifiedName : null;
            }
            set
            {
                CameraSdkType = String.IsNullOrEmpty(value) ? null : Type.GetType(value);
            }
        }

        [XmlIgnore]
        public Type CameraDtoType { get; set; }

        [XmlElement("CameraDtoType")]
        public string AssemblyQualifiedCameraDtoTypeName
        {
            get
            {
                return CameraDtoType != null ? CameraDtoType.AssemblyQualifiedName : null;
            }
            set
            {
                CameraDtoType = String.IsNullOrEmpty(value) ? null : Type.GetType(value);
            }
        }

        /// <summary>
        /// Each read asks Series for its icon, so changing Series changes Icon with it.
        /// </summary>
        [XmlIgnore]
        public StreamGeometry Icon
        {
            get
            {
                return Series.GetCameraIcon();
            }
        }

        public List<MediaSourceEncoder> DefaultEncoders { get; set; }
    }
}
