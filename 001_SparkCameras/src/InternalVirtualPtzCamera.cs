/*
 * Extends the live-camera wrapper with a floating-window stream id and a set of virtual position
 * and movement hooks. The constructor runs after the base constructor and reads this.camera, a
 * base-class member, to find the stream. Every movement method here has an empty body, and
 * GetPosition returns a new default MoveTo, so any real positioning has to come from an override.
 */
using System;
using System.Linq;
using Spark.Sdk.Cameras.VirtualPtz;

namespace Spark.Cameras
{
    internal class InternalVirtualPtzCamera : InternalLiveCamera
    {
        internal readonly string floatingWindowStreamId;

        public InternalVirtualPtzCamera(AbstractCamera abstractCamera, Spark.Media.IBaseMediaSourceResolver resolver, Spark.Client.Sdk.IDevice camera, Spark.Cameras.MediaSources.IMediaSourcesManager manager)
            : base(abstractCamera, resolver, camera, manager)
        {
            // SelectMany flattens the streams of every video input. FirstOrDefault keeps only the
            // first stream tagged as a floating window, in input order, and yields null when none
            // matches.
            var videoStreamFloatingWindow = this.camera.VideoInputs.SelectMany(vi => vi.VideoStreams).FirstOrDefault(vs => vs.Tags.Contains(Spark.Client.Sdk.VideoStreamTags.FloatingWindow));
            if (videoStreamFloatingWindow != null)
            {
                floatingWindowStreamId = videoStreamFloatingWindow.Id;
            }
            else
            {
                // An empty string, not null, marks a device without a floating-window stream, so
                // readers of this field must test for empty.
                floatingWindowStreamId = string.Empty;
            }
        }

        public virtual MoveTo GetPosition()
        {
            return new MoveTo();
        }

        public virtual void MoveTo(int? w, int? h, int? x, int? y, Reference reference)
        {
        }

        public virtual void MoveTo(int? w, int? h, int? x, int? y, Reference reference, MoveToMethod m, int t)
        {
        }

        public virtual void Move()
        {
        }

        public virtual void Move(int z, MoveMethod m)
        {
        }

        public virtual void Move(int? x, int? y, MoveMethod m)
        {
        }

        public virtual void Move(int? z, int? x, int? y, MoveMethod m)
        {
        }
    }
}
