/*
 * Exposes a map shape stored as an XML element: pen size, pen and fill colors, angular size and
 * opacity are read from and written to named child elements, with defaults when a child is absent.
 * Vertexes live under one child element, and CreateVertex and RemoveVertex edit that XML directly
 * and then mark the module changed. Points is rebuilt from the vertexes on each read. CreatePoint
 * and RemovePoint also keep a separate in-memory list in the points field, which they use for
 * their duplicate and removal checks.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using System.Xml;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ElementName("shape")]
    class MapShape : ComplexElement, IMapShape
    {
        /// <summary>
        /// Declared as IEnumerable but created as a List so CreatePoint and RemovePoint can cast
        /// and mutate it; it starts empty for each instance and is never filled from the XML, so it
        /// only holds points added through CreatePoint.
        /// </summary>
        private IEnumerable<Point> points = new List<Point>();

        public MapShape() { }

        public MapShape(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }

        [ElementName("pensize")]
        public ushort PenSize
        {
            // Stored as text: a missing element reads as the default "1" and is converted with
            // ToSdkUInt16.
            get { return GetElementValue(() => PenSize, 1.ToString()).ToSdkUInt16(); }
            set { SetElementValue(() => PenSize, value.ToSdkString()); }
        }

        [ElementName("pencolor")]
        public Color PenColor
        {
            get { return GetElementValue(() => PenColor, "Black").ToSdkColor(); }
            set { SetElementValue(() => PenColor, value.ToSdkString()); }
        }

        [ElementName("bkcolor")]
        public Color FillColor
        {
            get { return GetElementValue(() => FillColor, "Yellow").ToSdkColor(); }
            set { SetElementValue(() => FillColor, value.ToSdkString()); }
        }

        [ElementName("angsize")]
        public ushort AngularSize
        {
            get { return GetElementValue(() => AngularSize, 0.ToString()).ToSdkUInt16(); }
            set { SetElementValue(() => AngularSize, value.ToSdkString()); }
        }

        [ElementName("trasparency")]
        public ushort Opacity
        {
            get { return GetElementValue(() => Opacity, 0.ToString()).ToSdkUInt16(); }
            set { SetElementValue(() => Opacity, value.ToSdkString()); }
        }

        [ElementName("vertexes")]
        public IEnumerable<IMapVertex> Vertexes
        {
            get
            {
                return GetComplexElementCollection<MapVertex, IMapVertex>(() => Vertexes);
            }
        }

        public IMapVertex CreateVertex(short x, short y)
        {
            // If a vertex with the same coordinates already exists, or the vertexes element cannot
            // be obtained, the method returns null and leaves the XML unchanged.
            if (Vertexes.None(p => p.PointX == x && p.PointY == y))
            {
                var vertexes = GetXmlChildNode(() => Vertexes);
                if (vertexes != null)
                {
                    // The element is created in the shape's own document and appended before
                    // MapVertex sets the coordinates, so PointX and PointY are written into a node
                    // that is already attached.
                    XmlElement newVertex = vertexes.OwnerDocument.CreateElement("vertex");
                    if (newVertex != null)
                    {
                        vertexes.AppendChild(newVertex);
                        var vertex = new MapVertex(newVertex, Resource) { PointX = x, PointY = y };
                        UpdateModuleHasChanges();
                        return vertex;
                    }
                }
            }
            return null;
        }

        public bool RemoveVertex(IMapVertex vertex)
        {
            // Only MapVertex instances carry the XML element to remove; any other IMapVertex
            // implementation returns false.
            var mapVertex = vertex as MapVertex;
            if (mapVertex != null)
            {
                var vertexes = GetXmlChildNode(() => Vertexes);
                if (vertexes != null)
                {
                    vertexes.RemoveChild(mapVertex.xmlElement);
                    UpdateModuleHasChanges();
                    return true;
                }
            }
            return false;
        }

        public bool RemoveAllVertex()
        {
            // Returns true whatever the outcome, including when there were no vertexes at all.
            foreach (var mapVertex in Vertexes)
            {
                RemoveVertex(mapVertex);
            }
            return true;
        }

        public IEnumerable<Point> Points
        {
            get
            {
                var points = new List<Point>();
                // Example: vertexes (3,4) and (5,6) give the points [(3,4),(5,6)], in vertex
                // order.
                Vertexes.ForEach(elem => points.Add(new Point(elem.PointX, elem.PointY)));
                return points;
            }
        }

        public Point CreatePoint(short x, short y)
        {
            // Duplicates are checked against the in-memory points list, not the XML vertexes; a
            // duplicate returns (0,0) because Point is a struct, and the result of CreateVertex is
            // not used.
            if (points.None(p => p.X == x && p.Y == y))
            {
                Point point = new Point(x, y);
                (points as List<Point>).Add(point);
                CreateVertex(x, y);
                return point;
            }
            return new Point(0, 0);
        }

        public bool RemovePoint(Point point)
        {
            var temp = points as List<Point>;
            // Every matching entry leaves the in-memory list, but the loop below removes at most
            // one matching XML vertex and returns false when none matched, even if list entries
            // were removed.
            temp.RemoveAll(x => x.X == point.X && x.Y == point.Y);
            foreach (var vertex in Vertexes)
            {
                if (vertex.PointX == point.X && vertex.PointY == point.Y)
                {
                    RemoveVertex(vertex);
                    return true;
                }
            }
            return false;
        }
    }
}
