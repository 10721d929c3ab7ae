using System.Windows;

namespace Spark.UserControls.Presentation.VideoMaps.Helpers
{
    /// <summary>
    /// What the map canvas hands to a layer's Add*Command: where on the map, and what (a dropped resource or a drawing step).
    /// </summary>
    public class MapDragObject
    {
        public MapDragObject(Point? position, object content)
        {
            Position = position;
            Content = content;
        }

        public Point? Position { get; private set; }

        public object Content { get; private set; }
    }

    /// <summary>A point put down while drawing a zone, a perimeter or a label; the first one starts the drawing.</summary>
    public class DrawPoint
    {
        public DrawPoint(Point point, bool isStartPoint = false, object data = null)
        {
            Point = point;
            IsStartPoint = isStartPoint;
            Data = data;
        }

        public Point Point { get; private set; }

        public bool IsStartPoint { get; private set; }

        /// <summary>What the drawing is for (the sensor a perimeter belongs to).</summary>
        public object Data { get; private set; }
    }

    /// <summary>A side drawn between two points; the last one closes the drawing.</summary>
    public class DrawLine
    {
        public DrawLine(Point startPoint, Point endPoint, bool isLastPoint = false)
        {
            StartPoint = startPoint;
            EndPoint = endPoint;
            IsLastPoint = isLastPoint;
        }

        public Point StartPoint { get; private set; }

        public Point EndPoint { get; private set; }

        public bool IsLastPoint { get; private set; }
    }

    /// <summary>The mouse moved while drawing: the side being drawn follows it.</summary>
    public class MovePoint
    {
        public MovePoint(Point point)
        {
            Point = point;
        }

        public Point Point { get; private set; }
    }
}
