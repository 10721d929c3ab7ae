/*
 * Event arguments that carry a full-screen behaviour argument object to event handlers.
 */
using System;

namespace Spark.UserControls.Presentation.VideoMaps
{
    public class FullScreenEventArgs : EventArgs
    {
        public FullScreenEventArgs(Behaviour.FullScreenBehaviorArgs args)
        {
            this.Args = args;
        }

        public Behaviour.FullScreenBehaviorArgs Args { get; set; }

    }
}
