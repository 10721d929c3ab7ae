/*
 * Message turning snapshot text on or off and giving its position as a System.Drawing
 * ContentAlignment, a GDI+ enum rather than a WPF alignment.
 */
using System;
using System.Drawing;

namespace Spark.UserControls.Messaging
{
    public class ShowTextOnSnapshotImage
    {
        public ShowTextOnSnapshotImage(bool isTextOnSnapshotImageVisible, ContentAlignment textposition)
        {
            IsTextOnSnapshotImageVisible = isTextOnSnapshotImageVisible;
            TextPosition = textposition;
        }

        public Boolean IsTextOnSnapshotImageVisible { get; set; }

        public ContentAlignment TextPosition { get; set; }
    }
}
