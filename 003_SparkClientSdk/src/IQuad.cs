/*
 * Describes a quad layout resource as a grid of rows and columns with a format and a set of tiles.
 * Each tile maps a ushort index to a content Guid.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
    public enum QuadFormats
    { 
        /// <summary>
        /// Unlike the alias members in the other enums, the values from FULL onward are new and
        /// distinct, numbered 3 to 6.
        /// </summary>
        Format4_3,
        Format16_9,
        Custom,
        // members that callers in other parts use
        FULL,
        One,
        TwentyFourByNine,
        MatrixFitSquare,
    }

    public interface IQuad : IResource
    {
        ushort Rows { get; set; }

        ushort Columns { get; set; }

        QuadFormats Format { get; set; }

        IEnumerable<IQuadTile> Tiles { get; }
        /// <summary>
        /// A tile is created from its grid index and the Guid of the content it shows, and it is
        /// removed by passing the tile object.
        /// </summary>
        IQuadTile CreateTile(ushort index, Guid contentUid);

        bool RemoveTile(IQuadTile tile);
        bool IsAccessPrivilegeAcquired { get; }

        // privilege changes
        event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
    }
}
