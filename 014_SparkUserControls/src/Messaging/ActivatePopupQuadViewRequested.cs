/*
 * Message requesting a popup quad view, filled in after construction through its settable members.
 * The constructor starts it in live mode with no quad, alarm time, click arguments or container
 * id, so a sender overwrites only what its request needs.
 */
using System;
using Spark.Client.Sdk;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.VideoMaps.Models;
using Spark.Utils.MVVM.Behaviour;
using System.Windows;

namespace Spark.UserControls.Messaging                                                                            
{
    public class ActivatePopupQuadViewRequested
    {
        public ActivatePopupQuadViewRequested()
        {
            PopupMode = QuadMode.Live;
            Quad = null;
            AlarmDateTime = null;
            Args = null;
            QuadContainerID = Guid.Empty;
        }

        public QuadMode PopupMode { get; set; }
        /// <summary>
        /// QUAD Details, to be used in QuadPopupControl by Quad edit confirmation.
        /// </summary>
        public IQuad Quad { get; set; }
        /// <summary>
        /// MapDeviceDesignerItemViewModel and Position are not set by the constructor, so they stay
        /// null and (0,0) until a sender assigns them.
        /// </summary>
        public MapDeviceVideoCamDesignerItemViewModel MapDeviceDesignerItemViewModel { get; set; }
        public PreviewMouseLeftButtonDownBehaviourArgs Args;
        public Guid QuadContainerID;
        public Point Position { get; set; }
        public DateTime? AlarmDateTime { get; set; }
    }
}
