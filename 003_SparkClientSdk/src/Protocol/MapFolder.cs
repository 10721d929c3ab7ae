/*
 * Represents a folder in a map tree. Child folders and map layers are read as resources of this
 * folder, and new ones are created under it. Lookups by Uid walk the tree recursively, depth
 * first. Creation refuses a duplicate name among the direct children only and returns null in that
 * case. The folder also reports and signals the "access" privilege the way map devices do.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Collections.Generic;
    using Sdk.Attributes;
    using Sdk.Extensions;
    using Factories;

    [ResourceType("mapfolder")]
    internal class MapFolder : Resource, IMapFolder
    {
        public MapFolder(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        public IEnumerable<IMapFolder> MapFolders
        {
            get
            {
                return this.GetResources<MapFolder>();
            }
        }

        public IEnumerable<IMapLayer> MapLayers
        {
            get
            {
                return this.GetResources<MapLayer>();
            }
        }

        public IMapFolder CreateMapFolder(string name)
        {
            // The name check is an exact, case-sensitive comparison against direct child folders
            // only. A folder with the same name deeper in the tree does not block creation.
            if (this.MapFolders.None(p => p.Name == name))
            {
                // The callback sets the new folder's Name.
                return this.CreateResource<MapFolder>(mapfolder =>
                    {
                        mapfolder.Name = name;
                    });
            }
            return null;
        }

        /// <summary>
        /// Follows the same duplicate-name rule as folders, checked against this folder's layers.
        /// This overload also sets the background image path and the image format.
        /// </summary>
        public IMapLayer CreateMapLayer(string name, string fileName, ImageFileFormats format)
        {
            if (this.MapLayers.None(p => p.Name == name))
            {
                return this.CreateResource<MapLayer>(maplayer =>
                {
                    maplayer.Name = name;
                    maplayer.BkImagePath = fileName;
                    maplayer.Format = format;
                });
            }
            return null;
        }

        public IMapLayer CreateMapLayer(string name)
        {
            if (this.MapLayers.None(p => p.Name == name))
            {
                return this.CreateResource<MapLayer>(maplayer =>
                {
                    maplayer.Name = name;
                });
            }
            return null;
        }

        public IMapFolder FindMapFolder(Guid uid)
        {
            // The search starts at the child folders, so passing this folder's own Uid returns
            // null.
            return this.innerFindMapFolder(this.MapFolders, uid);
        }

        protected IMapFolder innerFindMapFolder(IEnumerable<IMapFolder> mapfolders, Guid mapfolderUid)
        {
            // Guid.Empty never matches and returns null at once, before any walk.
            if (mapfolderUid == Guid.Empty)
            {
                return null;
            }

            // The walk is pre-order depth-first: each folder is compared, then its subtree is
            // searched before its next sibling. For example, with children A and B and C under A,
            // a search for C checks A, then C, and never reaches B.
            foreach (var mapfolder in mapfolders)
            {
                if (mapfolder.Uid == mapfolderUid)
                {
                    return mapfolder;
                }

                IMapFolder currentMapFolder = this.innerFindMapFolder(mapfolder.MapFolders, mapfolderUid);
                if (currentMapFolder != null)
                {
                    return currentMapFolder;
                }
            }

            return null;
        }

        public IMapLayer FindMapLayer(Guid uid)
        {
            // Wrapping this folder in a one-element array lets the search include this folder's
            // own layers, unlike FindMapFolder.
            return this.innerFindMapLayer(new IMapFolder[] { this }, uid);
        }

        protected IMapLayer innerFindMapLayer(IEnumerable<IMapFolder> mapfolders, Guid maplayerUid)
        {
            if (maplayerUid == Guid.Empty)
            {
                return null;
            }

            foreach (var mapfolder in mapfolders)
            {
                // A folder's own layers are checked before its subfolders are descended into.
                foreach (var maplayer in mapfolder.MapLayers)
                {
                    if (maplayer.Uid == maplayerUid)
                    {
                        return maplayer;
                    }
                }

                IMapLayer currentMapLayer = this.innerFindMapLayer(mapfolder.MapFolders, maplayerUid);
                if ( currentMapLayer != null)
                {
                    return currentMapLayer;
                }
            }

            return null;
        }
        #region Permissions

        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired
        {
            get
            {
                return IsPrivilegeAcquired(() => this.IsAccessPrivilegeAcquired);
            }
        }

        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
        #endregion

        /// <summary>
        /// The access event is raised only for the access privilege, and every change is then
        /// passed on to the base.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => this.IsAccessPrivilegeAcquired))
            {
                this.OnAccessPrivilegeChanged?.Invoke(this, e);
            }
            base.FireOnPrivilegeChanged(e);
        }
    }
}
