/*
 * Wraps a "shape" protocol element, exposing its drawing attributes as typed properties and its
 * "vertexes" child container as vertex objects. Each attribute getter reads the element's text,
 * falls back to a default when the element is unset, and converts the result. Each setter writes
 * the value back as a string. Creating or removing a vertex goes straight to the container
 * element, and the module is flagged as changed only when something actually changed. CreatePoint
 * and RemovePoint also keep a private point list, which is separate from the stored vertices.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Media;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;

namespace Spark.Client.Sdk.Protocol
{
    [ElementName("shape")]
    class MapShape : ComplexElement, IMapShape
    {
        /// <summary>
        /// Only CreatePoint adds to this cache and only RemovePoint trims it; the Points property
        /// ignores it and reads the vertices instead.
        /// </summary>
        private IEnumerable<Point> points = new List<Point>();

        public MapShape() { }

        public MapShape(Resource resource, Element protocolElement) :
            base(resource, protocolElement) { }

        [ElementName("pensize")]
        public UInt16 PenSize
        {
            get
            {
                // An unset element falls back to "1", so a new shape reads a pen size of 1.
                return GetElementValue(() => PenSize, "1")
                .ToSdkUInt16();
            }

            set
            {
                SetElementValue(() => PenSize, value.ToSdkString());
            }
        }

        [ElementName("pencolor")]
        public Color PenColor
        {
            get
            {
                return GetElementValue(() => PenColor, "Black").ToSdkColor();
            }
            set
            {
                SetElementValue(() => PenColor, value.ToSdkString());
            }
        }        

        [ElementName("bkcolor")]
        public Color FillColor
        {
            get
            {
                return GetElementValue(() => FillColor, "Yellow").ToSdkColor();
            }
            set
            {
                SetElementValue(() => FillColor, value.ToSdkString());
            }
        }

        [ElementName("angsize")]
        public UInt16 AngularSize
        {
            get
            {
                return GetElementValue(() => AngularSize, "0").
                    ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => AngularSize, value.ToSdkString());
            }
        }

        [ElementName("trasparency")]
        public UInt16 Opacity
        {
            get
            {
                return GetElementValue(() => Opacity, "0").
                    ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => Opacity, value.ToSdkString());
            }
        }

        [ElementName("vertexes")]
        public IEnumerable<IMapVertex> Vertexes
        {
            get
            {
                // A fresh list of new wrappers is built on every read, so callers get a snapshot;
                // with no container element the result is empty.
                var result = new List<IMapVertex>();
                var container = GetElement(() => Vertexes);
                if (container != null)
                {
                    container.Elements.
                        ForEach(elem =>
                            result.Add(
                                new MapVertex(Resource, elem)));
                };            
                return result;
            }
        }

        public IMapVertex CreateVertex(Int16 x, Int16 y)
        {
            // A vertex already present at the same x and y makes this return null, and so does a
            // missing container or a failed Create.
            if(Vertexes.None(p => p.PointX == x && p.PointY == y))
            {
                Element container = GetElement(() => Vertexes);
                if(container != null)
                {
                    Element element = container.Create();
                    if (element != null)
                    {
                        var vertex = new MapVertex(Resource, element);
                        vertex.PointX = x;
                        vertex.PointY = y;
                        UpdateModuleHasChanges();
                        return vertex;
                    }
                }
            }
            return null;
        }

        public bool RemoveVertex(IMapVertex vertex)
        {
            // Only MapVertex carries the protocol element that the container can remove; any other
            // IMapVertex yields false.
            if(vertex is MapVertex)
            {
                Element container = GetElement(() => Vertexes);
                if (container != null)
                {
                    bool result = container.Remove(
                        (vertex as MapVertex)
                            .ProtocolElement);
                    // The module is marked changed only when the container really removed the
                    // element.
                    if(result)
                    {
                        UpdateModuleHasChanges();
                    }
                    return result;                            
                }
            }
            return false;
        }

        public bool RemoveAllVertex()
        {
            // ToArray snapshots the vertices before any removal; the method returns true even if
            // some removals fail.
            foreach (var vertex in Vertexes.ToArray())
            {
                RemoveVertex(vertex);
            }

            return true;
        }

        public IEnumerable<Point> Points
        {
            get
            {
                // This is rebuilt from the vertices on each read, so it includes vertices added
                // through CreateVertex directly.
                List <Point> result = new List<Point>(); 
                Vertexes.ForEach(elem => result.Add(new Point(elem.PointX, elem.PointY)));
                return result;
            }
        }

        public Point CreatePoint(Int16 x, Int16 y)
        {
            // The duplicate check looks only at the cache, not the stored vertices. For example,
            // CreateVertex(3,4) followed by CreatePoint(3,4) caches and returns (3,4), but
            // CreateVertex then returns null and the shape keeps one vertex.
            if(points.None(p => p.X == x && p.Y == y))
            {
                Point result = new Point(x, y);
                (points as List<Point>).Add(result);
                CreateVertex(x, y);
                return result;
            }
            // A point already in the cache yields a point at the origin rather than the existing
            // point.
            return new Point(0.0, 0.0);
        }

        public bool RemovePoint(Point point)
        {
            // This local shadows the field, and the cache entry is removed whether or not a
            // matching vertex exists.
            List<Point> points = (this.points as List<Point>);
            int index = points.FindIndex(x => x.X == point.X 
                            && x.Y == point.Y);
            if (index >= 0)
            {
                points.RemoveAt(index);
            }
            // Vertexes returns a separate list, so removing inside this loop does not disturb the
            // enumeration. Only the first matching vertex is removed, and true is returned only in
            // that case.
            foreach (var item in Vertexes)
            {
                if (item.PointX == point.X && item.PointY == point.Y)
                {
                    RemoveVertex(item);
                    return true;
                }
            }
            return false;
        }
    }
}
