/*
 * Mutable request describing which quad view to activate and how. The constructor sets explicit
 * defaults: no quad, normal mode, empty Guids and playback off. A sender then assigns only the
 * properties that differ.
 */
using System;

using Spark.Client.Sdk;
using Spark.UserControls.Presentation.InitializeParameters;

namespace Spark.Client.Messaging
{
    public class ActivateQuadViewRequested
    {
        public ActivateQuadViewRequested()
        {
            Quad = null;
            QuadMode = QuadMode.Normal;
            StartupStreamUid = Guid.Empty;
            StartTime = null;
            PlaybackOnly = false;
            SelectedControlKeyboardUid = Guid.Empty;
        }


        public IQuad Quad { get; set; }

        public QuadMode QuadMode { get; set; }

        public Guid StartupStreamUid { get; set; }

        /// <summary>
        /// Nullable, so the default of null stays distinct from every real start time.
        /// </summary>
        public DateTime? StartTime { get; set; }

        public bool PlaybackOnly { get; set; }

        public Guid SelectedControlKeyboardUid { get; set; }

    }
}
