/*
 * Plain data holders for analytics metadata of a stream sub-session. A frame carries detected
 * objects with bounding boxes and alarms with begin and end times, while a configuration carries
 * named scenarios built from polygons. MetadataContent bundles a frame, a configuration, both or
 * neither for one moment, and its constructor stamps that moment onto what it wraps. Collections
 * and arrays are stored as given.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Spark.Interop.MediaData
{
    public class MetadataObject
    {
        public MetadataObject(string id, string className, Rect boundingBox)
        {
            Id = id;
            Class = className;
            BoundingBox = boundingBox;
        }

        public string Id { get; private set; }
        public string Class { get; private set; }
        public Rect BoundingBox { get; private set; }
    }

    public class MetadataAlarm
    {
        /// <summary>
        /// Begin and end times are stored as given: nothing checks that end follows begin or that
        /// their kind is UTC.
        /// </summary>
        public MetadataAlarm(string id, string type, string objectId, string polygonName, DateTime beginTimestampUtc, DateTime endTimestampUtc)
        {
            Id = id;
            Type = type;
            ObjectId = objectId;
            PolygonName = polygonName;
            BeginTimestampUtc = beginTimestampUtc;
            EndTimestampUtc = endTimestampUtc;
        }

        public string Id { get; private set; }
        public string Type { get; private set; }
        public string ObjectId { get; private set; }
        public string PolygonName { get; private set; }
        public DateTime BeginTimestampUtc { get; private set; }
        public DateTime EndTimestampUtc { get; private set; }
    }

    public class MetadataFrame
    {
        public MetadataFrame(string streamSubsessionUid, IEnumerable<MetadataAlarm> alarms, IEnumerable<MetadataObject> objects)
        {
            StreamSubsessionUid = streamSubsessionUid;
            // Stays DateTime.MinValue until a MetadataContent wraps this frame and stamps its
            // time; the setter is internal, so outside code cannot set it directly.
            UtcFrameTime = DateTime.MinValue;
            Alarms = alarms;
            Objects = objects;
        }

        public string StreamSubsessionUid { get; private set; }
        public DateTime UtcFrameTime { get; internal set; }
        public IEnumerable<MetadataAlarm> Alarms { get; private set; }
        public IEnumerable<MetadataObject> Objects { get; private set; }
    }

    public class MetadataPolygon
    {
        public MetadataPolygon(string name, Point[] points)
        {
            Name = name;
            Points = points;
        }

        public string Name { get; private set; }
        public Point[] Points { get; private set; }
    }

    public class MetadataScenario
    {
        public MetadataScenario(string name, string type, IEnumerable<MetadataPolygon> polygons)
        {
            Name = name;
            Type = type;
            Polygons = polygons;
        }

        public string Name { get; private set; }
        public string Type { get; private set; }
        public IEnumerable<MetadataPolygon> Polygons { get; private set; }
    }

    public class MetadataConfiguration
    {
        public MetadataConfiguration(string streamSubsessionUid, IEnumerable<MetadataScenario> scenarios)
        {
            StreamSubsessionUid = streamSubsessionUid;
            // Same as for MetadataFrame: MinValue until a MetadataContent constructor assigns its
            // time.
            UtcFrameTime = DateTime.MinValue;
            Scenarios = scenarios;
        }

        public string StreamSubsessionUid { get; private set; }
        public DateTime UtcFrameTime { get; internal set; }
        public IEnumerable<MetadataScenario> Scenarios { get; private set; }
    }

    public class MetadataContent
    {
        /// <summary>
        /// Frame and configuration are both optional; with neither, the content holds only the
        /// sub-session id and the time.
        /// </summary>
        public MetadataContent(string streamSubsessionUid, DateTime utcFrameTime, MetadataFrame frame = null, MetadataConfiguration configuration = null)
        {
            StreamSubsessionUid = streamSubsessionUid;
            UtcFrameTime = utcFrameTime;
            Frame = frame;
            Configuration = configuration;

            // Copies the content time into the wrapped frame, so a frame read on its own reports
            // the same moment. If one frame instance is passed to two contents, the later
            // constructor's time wins.
            if (Frame != null)
                Frame.UtcFrameTime = utcFrameTime;

            if (Configuration != null)
                Configuration.UtcFrameTime = utcFrameTime;
        }

        public string StreamSubsessionUid { get; private set; }
        /// <summary>
        /// Unlike the others this setter is public, but a later change is not pushed to Frame or
        /// Configuration, which keep the time given at construction.
        /// </summary>
        public DateTime UtcFrameTime { get; set; }
        public MetadataFrame Frame { get; private set; }
        public MetadataConfiguration Configuration { get; private set; }
    }
}
