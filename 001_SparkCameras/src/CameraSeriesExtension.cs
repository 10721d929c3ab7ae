/*
 * Maps a camera series to a vector icon held as a StreamGeometry in the running WPF application's
 * resources. Each known series selects a resource key, and CameraSeries.None maps to the generic
 * icon. An unknown series, a key with no StreamGeometry behind it, or an exception during lookup
 * all yield the default Spark icon instead.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace Spark.Cameras
{
    public static class CameraSeriesExtension
    {
        public static StreamGeometry GetCameraIcon(this CameraSeries series)
        {
            string key;
            switch (series)
            {
                case CameraSeries.Norvaren:
                    key = "SrkGeometryNorvarenCameraModel";
                    break;
                case CameraSeries.Kiara:
                    key = "SrkGeometryKiaraCameraModel";
                    break;
                case CameraSeries.Mira:
                    key = "SrkGeometryMiraCameraModel";
                    break;
                case CameraSeries.Lumina:
                    key = "SrkGeometryLuminaCamera";
                    break;
                case CameraSeries.DomeSmart:
                    key = "SrkGeometryDomeCamera";
                    break;
                case CameraSeries.BulletSmart:
                    key = "SrkGeometryBulletCamera";
                    break;
                case CameraSeries.Norvaren2:
                    key = "SrkGeometryNorvaren2CameraModel";
                    break;
                case CameraSeries.None:
                    key = "SrkGeometryCameraGeneric";
                    break;
                // A series value with no case here skips the resource lookup and goes straight to
                // the default icon.
                default:
                    return GetDefaultCameraIcon();
            }
            try
            {
                // The as cast turns a missing key or a resource of another type into null rather
                // than an exception.
                StreamGeometry iconGeometry = Application.Current.Resources[key] as StreamGeometry;

                if (iconGeometry == null)
                {
                    return GetDefaultCameraIcon();
                }
                return iconGeometry;
            }
            catch (Exception)
            {
                // Any lookup failure, including one raised when no current Application exists, is
                // turned into the default icon.
                return GetDefaultCameraIcon();
            }
        }

        /// <summary>
        /// This lookup sits outside any try block, so an exception raised while reading the
        /// resource reaches the caller.
        /// </summary>
        public static StreamGeometry GetDefaultCameraIcon()
        {
            return (StreamGeometry)Application.Current.Resources["SrkGeometrySparkCamera"];
        }

        public static StreamGeometry GetGenericCameraIcon()
        {
            return (StreamGeometry)Application.Current.Resources["SrkGeometryCameraGeneric"];
        }
    }
}
