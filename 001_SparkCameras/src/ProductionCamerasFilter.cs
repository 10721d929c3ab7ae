/*
 * Removes listed camera models from a SupportedCameras catalogue and drops any brand left with no
 * models. The abstract base owns the exclusion list of model ids and the filtering logic. That
 * list starts empty, so a subclass that adds nothing lets every model through.
 * ProductionCamerasFilter replaces the list in its constructor, which runs after the base
 * constructor, with a fixed set of demo and vendor model ids. Filter edits the brands of its input
 * in place, then builds a new SupportedCameras holding only brands that still have models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Utils;

namespace Spark.Cameras
{
    /// <summary>
    /// Subclasses set the excluded model ids; the filtering itself is shared here.
    /// </summary>
    public abstract class AbstractSupportedCamerasFilter : ISupportedCamerasFilter
    {
        /// <summary>
        /// This field is protected and not readonly, so a subclass can swap in a whole new list.
        /// Filter reads it on every call, so a change takes effect at the next call.
        /// </summary>
        protected List<Guid> notSupportedCameraModelIds;

        /// <summary>
        /// With this empty list, Filter removes no models and drops only brands that already had
        /// none.
        /// </summary>
        public AbstractSupportedCamerasFilter()
        {
            notSupportedCameraModelIds = new List<Guid>();
        }

        /// <summary>
        /// A null input or null Brands throws here. No null checks are made.
        /// </summary>
        public SupportedCameras Filter(SupportedCameras supportedCamerasToFilter)
        {
            // Each brand's Models is replaced with a new list that omits the excluded ids, which
            // changes the caller's brand objects too. For example, a brand with models A, B and C,
            // where B is excluded, ends up holding A and C. Contains is a linear scan, so cost
            // grows with the number of models times the number of excluded ids.
            supportedCamerasToFilter.Brands.ForEach(b => b.Models = new List<CameraModel>(b.Models.Where(m => !notSupportedCameraModelIds.Contains(m.CameraModelId))));
            // The returned object is new, and its brand list keeps only brands with at least one
            // model left. A brand whose models were all excluded, or that had none to begin with,
            // is left out. The kept brand objects are the same instances as in the input.
            return new SupportedCameras
            {
                Brands = new List<CameraBrand>(supportedCamerasToFilter.Brands.Where(b => b.Models.Count > 0))
            };
        }
        
    }

    /// <summary>
    /// Fixes its exclusion list at construction; after that it filters exactly as the base does.
    /// </summary>
    public class ProductionCamerasFilter : AbstractSupportedCamerasFilter
    {
        public ProductionCamerasFilter()
        {
            // Assigning a new list discards the empty one made by the base constructor. Filter
            // only tests membership, so the order of ids and any duplicates make no difference to
            // its result.
            notSupportedCameraModelIds = new List<Guid>
            {
                #region Spark demo devices to filter          
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_SRCF26110BULLET
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_SRCF25100VPTZ
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_SRCF24110FVDOMEIR
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_SRCF23120VMINIDOME
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_SRCF22100VDOME
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_SRCF21100CAMERA
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_STREAMER
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_IMAGE_FILE_SEQUENCE
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_ATOMIC_IMAGE_FILE_SEQUENCE
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_BINARY_IMAGE_FILE_SEQUENCE
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.SPARK_ARCHIVE
                },
                #endregion
                #region Axis devices to filter
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.AXIS_P1346
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.AXIS_P1347
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.AXIS_P1343
                },
                #endregion
                #region Dallmeier devices to filter
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DALLMEIER_DDF4910HDV
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DALLMEIER_DDF4500HD
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DALLMEIER_DDF4910HDDNIR
                },
                #endregion
                #region CNB devices to filter
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.CNB_IGP1000FEU1
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.CNB_IGP1030KC3
                },
                #endregion
                #region Bosch devices to filter
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.BOSCH_FLEXYDOMENDC455V0911B
                },
                #endregion
                #region Dynacolor devices to filter
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_NA083FISHEYE
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_NH82030F3PTZ30X
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_NH82018F1PTZ18X
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_NH083BOX18X
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_NV073BOX3X
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_NA053
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_NV053
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_X0S66
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_X076
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_X0S7A
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_X0S7M
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DYNACOLOR_Z4S96
                },
                #endregion
                #region Lilin devices to filter
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.LILIN_BULLET_IR
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.LILIN_MINIDOME
                },
                #endregion
                #region Dahua devices to filter
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DAHUA_SD63220SHNPTZ
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DAHUA_IPCHFW5200CBULLET
                },
                {
                    Spark.Cameras.SupportedCameras.CameraModelIds.DAHUA_PCHDBW5200PMINIDOME
                }
                #endregion
            };
        }
    }
}
