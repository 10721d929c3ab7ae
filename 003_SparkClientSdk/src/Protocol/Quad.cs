/*
 * Models a quad layout resource whose settings (columns, rows, format) and tile list are stored as
 * protocol elements held by the base Resource. Getters read element text with a fallback default
 * and convert it, while setters convert values back to strings. Tiles are rewrapped from the tiles
 * element on every read. Creating or removing a tile marks the module as changed. Privilege
 * notifications for access raise a dedicated event before reaching the base handler.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("quad")]
    internal class Quad : Resource, IQuad
    {
        #region Ctor

        public Quad(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region Elements

        /// <summary>
        /// Number of columns in the overall quad layout.  This dictates the starting X position of incoming quad tiles
        /// </summary>
        [ElementName("columns")]
        public ushort Columns
        {
            // When the element holds no value, "1" is used, so an unset layout reads as one
            // column.
            get { return GetElementValue(() => Columns, "1").ToSdkUInt16(); }
            set { SetElementValue(() => Columns, value.ToSdkString()); }
        }

        /// <summary>
        /// Number of rows in the overall quad layout.  This dictates the starting Y position of incoming quad tiles
        /// </summary>
        [ElementName("rows")]
        public ushort Rows
        {
            get { return GetElementValue(() => Rows, "1").ToSdkUInt16(); }
            set { SetElementValue(() => Rows, value.ToSdkString()); }
        }

        /// <summary>
        /// The overall format of the quad layout.  This dictates the pixel size of incoming quad tiles
        /// </summary>
        [ElementName("format")]
        public QuadFormats Format
        {
            // The fallback is the name of Format16_9, which is parsed back through
            // ToSdkQuadFormat.
            get { return GetElementValue(() => Format, QuadFormats.Format16_9.ToString()).ToSdkQuadFormat(); }
            set { SetElementValue(() => Format, value.ToSdkString()); }
        }

        #endregion

        #region Child Elements

        /// <summary>
        /// Individual quads of this quad layout
        /// </summary>
        [ElementName("tiles")]
        public IEnumerable<IQuadTile> Tiles
        {
            get
            {
                // A new list is built on each read, so callers get a snapshot of the tiles. A
                // missing tiles element gives an empty list, not null.
                var tiles = new List<QuadTile>();
                var element = GetElement(() => Tiles);
                if (element != null) element.Elements.ForEach(elem => tiles.Add(new QuadTile(this, elem)));
                return tiles;
            }
        }

        public IQuadTile CreateTile(ushort index, Guid contentUid)
        {
            // A tile whose index is already taken is not added and null is returned. Each Tiles
            // read rewraps every tile element.
            if (Tiles.None(p => p.Index == index))
            {
                var element = GetElement(() => Tiles);

                if (element != null)
                {
                    var quadTileElement = element.Create();
                    if (quadTileElement != null)
                    {
                        // Index and ContentUid are written through the wrapper into the newly
                        // created element.
                        var quadTile = new QuadTile(this, quadTileElement)
                        {
                            Index = index,
                            ContentUid = contentUid
                        };

                        // This is reached only after a tile element was actually created.
                        UpdateModuleHasChanges();

                        return quadTile;
                    }
                }
            }

            // Null covers three cases: a duplicate index, no tiles element, or Create returning
            // nothing.
            return null;
        }

        public bool RemoveTile(IQuadTile tile)
        {
            // Only a QuadTile exposes the ProtocolElement needed for removal, so any other
            // IQuadTile returns false.
            var mediaElement = tile as QuadTile;
            if (mediaElement != null)
            {
                var element = GetElement(() => Tiles);
                if (element != null)
                {
                    var response = element.Remove(mediaElement.ProtocolElement);
                    // The module is flagged as changed only when the element was really removed.
                    if (response)
                    {
                        UpdateModuleHasChanges();
                    }
                    return response;
                }
            }

            return false;
        }

        #endregion

        #region Privileges

        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired); }
        }

        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;

        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            // The event is raised only for the privilege matching IsAccessPrivilegeAcquired. The
            // base handler runs for every privilege.
            if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired))
                if (OnAccessPrivilegeChanged != null)
                    OnAccessPrivilegeChanged(this, e);

            base.FireOnPrivilegeChanged(e);
        }

        #endregion
    }
}
