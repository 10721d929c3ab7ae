/*
 * Models a multi-tile layout whose columns, rows, format and tiles live in child elements of its
 * XML. Tiles are added and removed by editing the tiles element directly, and each successful
 * change calls UpdateModuleHasChanges to mark the owning module as modified. Privilege
 * notifications raise OnAccessPrivilegeChanged for the access privilege before the general event.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("quad")]
    internal class Quad : Resource, IQuad
    {
        #region Constructors

        public Quad(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Columns and Rows default to 1 when their elements are missing, so an unset quad reads as
        /// a single cell.
        /// </summary>
        [ElementName("columns")]
        public UInt16 Columns
        {
            get
            {
                return GetElementValue(() => Columns, "1").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => Columns, value.ToSdkString());
            }
        }

        [ElementName("rows")]
        public UInt16 Rows
        {
            get
            {
                return GetElementValue(() => Rows, "1").ToSdkUInt16();
            }
            set
            {
                SetElementValue(() => Rows, value.ToSdkString());
            }
        }

        /// <summary>
        /// Defaults to the enum name of Format16_9 when no format element exists.
        /// </summary>
        [ElementName("format")]
        public QuadFormats Format
        {
            get
            {
                return GetElementValue(() => Format, QuadFormats.Format16_9.ToString()).ToSdkQuadFormat();
            }
            set
            {
                SetElementValue(() => Format, value.ToSdkString());
            }
        }

        [ElementName("tiles")]
        public IEnumerable<IQuadTile> Tiles
        {
            get
            {
                return GetComplexElementCollection<QuadTile, IQuadTile>(() => Tiles);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tile indexes are unique: if any existing tile already has this index, null is returned
        /// and nothing changes. Example: with tiles 0 and 1, CreateTile(1, uid) returns null, while
        /// CreateTile(2, uid) appends a new tile element. Null is also returned when the tiles node
        /// cannot be obtained.
        /// </summary>
        public IQuadTile CreateTile(ushort index, Guid contentUid)
        {
            if (Tiles.None(p => p.Index == index))
            {
                var tilesNode = GetXmlChildNode(() => Tiles);

                if (tilesNode != null)
                {
                    var tileNode = tilesNode.OwnerDocument.CreateElement("tile");

                    if (tileNode != null)
                    {
                        tilesNode.AppendChild(tileNode);

                        // The QuadTile wraps the element just appended, so setting Index and
                        // ContentUid writes into that XML.
                        var tile = new QuadTile(tileNode, this);
                        tile.Index = index;
                        tile.ContentUid = contentUid;

                        this.UpdateModuleHasChanges();

                        return tile;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Only QuadTile instances can be removed; any other IQuadTile, or null, returns false.
        /// XmlNode.RemoveChild throws ArgumentException when the tile's element is not a child of
        /// the tiles node.
        /// </summary>
        public bool RemoveTile(IQuadTile tile)
        {
            var castedTile = tile as QuadTile;

            if (castedTile != null)
            {
                var tilesNode = GetXmlChildNode(() => Tiles);

                if (tilesNode != null)
                {
                    var removedTile = tilesNode.RemoveChild(castedTile.xmlElement);

                    if (removedTile != null)
                    {
                        this.UpdateModuleHasChanges();
                    }

                    return (removedTile != null);
                }
            }

            return false;
        }

        #endregion

        #region Public Properties

        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired);
            }
        }

        #endregion

        #region Event Handlers

        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;

        #endregion

        #region Internal Methods

        /// <summary>
        /// The access-specific handlers run first, and the base event then fires with the same
        /// arguments.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            // Fire specialized event
            if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired))
            {
                var onAccessPrivilegeChanged = OnAccessPrivilegeChanged;

                if (onAccessPrivilegeChanged != null)
                {
                    onAccessPrivilegeChanged(this, e);
                }
            }

            // Fire the default event
            base.FireOnPrivilegeChanged(e);
        }

        #endregion
    }
}
