/*
 * Rotation helpers for WPF points and vectors, taking angles in degrees or in radians.
 */
using System;
using System.Windows;

namespace Spark.UserControls.Presentation.VideoMaps.ItemDecorator
{
    public static class VectorExtentions
    {
        /// <summary>
        /// The angle is in degrees. The point is moved to the origin, rotated, and moved back.
        /// </summary>
        public static Point Rotate(this Point pt, double angle, Point center)
        {
            Vector rotated = Rotate(new Vector(pt.X - center.X, pt.Y - center.Y), angle);
            return new Point(rotated.X + center.X, rotated.Y + center.Y);
        }

        public static Vector Rotate(this Vector v, double degrees)
        {
            return RotateRadians(v, degrees * Math.PI / 180d);
        }

        public static Vector RotateRadians(this Vector v, double radians)
        {
            double cos = Math.Cos(radians);
            double sin = Math.Sin(radians);
            // This applies the standard 2D rotation matrix. In WPF's y-down space, rotating (1, 0)
            // by 90° gives about (0, 1), which is a clockwise turn on screen.
            return new Vector(cos * v.X - sin * v.Y, sin * v.X + cos * v.Y);
        }
    }
}
