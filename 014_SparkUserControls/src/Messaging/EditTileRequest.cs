using System;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// This class contains informations about content which needs to be placed in selected tile
    /// If this content is Private Alarm, ContentUid will holds Private ALarm UId in ClientUiBackend
    /// </summary>
    public class EditTileRequest
    {
        public EditTileRequest(ushort indexTileInQuad, Guid contentUid)
        {
            ContentUid = contentUid;
            IndexTileInQuad = indexTileInQuad;
        }

        #region Public Properties
        public Guid ContentUid { get; set; }

        public ushort IndexTileInQuad { get; set; }
        #endregion Public Properties
    }
}
