/*
 * Holds an X/Y pair of doubles in a class with public setters and a parameterless constructor,
 * giving (0, 0), so a position can be stored apart from the WPF Point struct.
 */
namespace Spark.Utils
{
	using System.Windows;

	/// <summary>
	/// A point serializable class.
	/// </summary>
	public class PointObject
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="PointObject"/> class. 
		/// </summary>
		public PointObject()
			: this(0, 0)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PointObject"/> class. 
		/// </summary>
		/// <param name="point">A WPF point object.</param>
		public PointObject(Point point)
			: this(point.X, point.Y)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="PointObject"/> class. 
		/// </summary>
		/// <param name="x">X position.</param>
		/// <param name="y">Y position.</param>
		public PointObject(double x, double y)
		{
			// The Point constructor copies the coordinates, so this object keeps no link to the
			// Point it came from.
			this.X = x;
			this.Y = y;
		}

		/// <summary>
		/// Gets or sets X position.
		/// </summary>
		public double X { get; set; }

		/// <summary>
		/// Gets or sets Y position.
		/// </summary>
		public double Y { get; set; }
	}
}
