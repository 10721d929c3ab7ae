/*
 * Describes a single quad tile: its position index, the Guid of its content, and how many rows and
 * columns it spans.
 */
using System;

namespace Spark.Client.Sdk
{
    public interface IQuadTile
    {
        ushort        Index { get; set; }
        Guid          ContentUid { get; set; }
        ushort        RowSpan { get; set; }
        ushort        ColumnSpan { get; set; }
    }
}
