/*
 * Lists and creates the directory-service resources (entity references, folders, quads, map
 * folders and map layers) and looks them up by Uid through a nested folder tree. Each lookup
 * checks the module's own top-level resources first, then walks Folders or MapFolders depth-first.
 * The walk visits each folder's own items before recursing into its subfolders, and returns the
 * first match. Creation refuses duplicate names among the top-level collection only. Two access
 * privileges are exposed, and privilege-change notifications are routed to the matching event
 * before the base handler runs.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    using Spark.Client.Sdk.Protocol.Factories;

    [ModuleType("Spark.Module.DirectoryService")]
    internal class DirectoryServiceModule : Module, IDirectoryServiceModule
    {
        public DirectoryServiceModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        public IEnumerable<IEntityReference> EntityReferences
        {
            get { return this.GetResources<EntityReference>(); }
        }

        public IEnumerable<IFolder> Folders
        {
            get { return this.GetResources<Folder>(); }
        }

        public IEnumerable<IQuad> Quads
        {
            get { return this.GetResources<Quad>(); }
        }

        /// <summary>
        /// Top-level quads are checked first, so a top-level quad wins over a folder quad with the
        /// same Uid. An empty Guid can still match a top-level quad here, but the folder search
        /// returns null for it.
        /// </summary>
        public IQuad FindQuad(Guid quadUid)
        {
            var quad = this.Quads.FirstOrDefault(q => q.Uid == quadUid);
            if (quad != null)
                return quad;
            
            return this.innerFindQuad(Folders, quadUid);
        }

        /// <summary>
        /// Returns the first top-level quad if there is any; otherwise the first quad found in the
        /// folder tree in depth-first order, or null when no folder holds one.
        /// </summary>
        public IQuad FindFirstQuad()
        {
            var quad = this.Quads.FirstOrDefault();
            if (quad != null)
                return quad;

            return this.innerFindFirstQuad(Folders);
        }

        public IFolder CreateFolder(string name)
        {
            // The name check uses == (ordinal, case-sensitive) against top-level folders only.
            // When a match exists, null is returned and nothing is created; a folder of that name
            // nested deeper does not block creation.
            return this.Folders.None(p => p.Name == name)
                       ? this.CreateResource<Folder>(folder => { folder.Name = name; })
                       : null;
        }

        /// <summary>
        /// As with folders, a name already used by a top-level quad makes this return null;
        /// otherwise the quad is created with the given name, size and format.
        /// </summary>
        public IQuad CreateQuad(string name, ushort rows, ushort columns, QuadFormats format)
        {
            return this.Quads.None(p => p.Name == name)
                       ? this.CreateResource<Quad>(
                           quad =>
                               {
                                   quad.Name = name;
                                   quad.Rows = rows;
                                   quad.Columns = columns;
                                   quad.Format = format;
                               })
                       : null;
        }

        public IFolder FindFolder(Guid uid)
        {
            return this.innerFindFolder(Folders, uid);
        }

        public IEnumerable<IMapFolder> MapFolders
        {
            get { return this.GetResources<MapFolder>(); }
        }

        public IEnumerable<IMapLayer> MapLayers
        {
            get { return this.GetResources<MapLayer>(); }
        }

        public IMapLayer FindMapLayer(Guid maplayerUid)
        {
            var maplayer = this.MapLayers.FirstOrDefault(q => q.Uid == maplayerUid);
            if (maplayer != null)
                return maplayer;

            return this.innerFindMapLayer(MapFolders, maplayerUid);
        }

        public IMapLayer FindFirstMapLayer()
        {
            var maplayer = this.MapLayers.FirstOrDefault();
            if (maplayer != null)
                return maplayer;

            return this.innerFindFirstMapLayer(MapFolders);
        }

        /// <summary>
        /// Same rule as CreateFolder, applied to the map folder collection: a duplicate top-level
        /// name yields null.
        /// </summary>
        public IMapFolder CreateMapFolder(string name)
        {
            return this.MapFolders.None(p => p.Name == name)
                       ? this.CreateResource<MapFolder>(mapfolder => { mapfolder.Name = name; })
                       : null;
        }

        /// <summary>
        /// A duplicate top-level layer name yields null; otherwise the new layer gets the name, the
        /// file name as its background image path, and the format.
        /// </summary>
        public IMapLayer CreateMapLayer(string name, string fileName, ImageFileFormats format)
        {
            return this.MapLayers.None(p => p.Name == name)
                       ? this.CreateResource<MapLayer>(
                           maplayer =>
                               {
                                   maplayer.Name = name;
                                   maplayer.BkImagePath = fileName;
                                   maplayer.Format = format;
                               })
                       : null;
        }

        /// <summary>
        /// Creates a layer with only its name set, leaving the image path and format at whatever
        /// defaults MapLayer gives them; a duplicate top-level name yields null.
        /// </summary>
        public IMapLayer CreateMapLayer(string name)
        {
            return this.MapLayers.None(p => p.Name == name)
                       ? this.CreateResource<MapLayer>(
                           maplayer =>
                               {
                                   maplayer.Name = name;
                               })
                       : null;
        }

        public IMapFolder FindMapFolder(Guid uid)
        {
            return this.innerFindMapFolder(MapFolders, uid);
        }

        /// <summary>
        /// The ElementName is the privilege key that IsPrivilegeAcquired and the IsNamed checks in
        /// FireOnPrivilegeChanged resolve through this property.
        /// </summary>
        [ElementName("configclient_access")]
        public bool IsConfigClientAccessPrivilegeAcquired
        {
            get { return this.IsPrivilegeAcquired(() => IsConfigClientAccessPrivilegeAcquired); }
        }

        public event PrivilegeChangedEventHandler OnConfigClientAccessPrivilegeChanged;

        [ElementName("maps_access")]
        public bool IsMapsClientAccessPrivilegeAcquired
        {
            get { return this.IsPrivilegeAcquired(() => IsMapsClientAccessPrivilegeAcquired); }
        }

        public event PrivilegeChangedEventHandler OnMapsClientAccessPrivilegeChanged; 

        /// <summary>
        /// Raises at most one of the two specific events, chosen by which property the privilege
        /// name matches; the base call then runs for every privilege, including unmatched ones.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsConfigClientAccessPrivilegeAcquired))
            {
                var handler = this.OnConfigClientAccessPrivilegeChanged;
                if (handler != null)
                {
                    handler(this, e);
                }
            } 
            else if (e.Privilege.IsNamed(() => IsMapsClientAccessPrivilegeAcquired))
            {
                var handler = this.OnMapsClientAccessPrivilegeChanged;
                if (handler != null)
                {
                    handler(this, e);
                }                
            }

            base.FireOnPrivilegeChanged(e);
        }

        /// <summary>
        /// Depth-first pre-order search: each folder is compared before its subfolders are
        /// searched, and the first hit at any depth ends the walk. An empty Guid returns null at
        /// once.
        /// </summary>
        protected IFolder innerFindFolder(IEnumerable<IFolder> folders, Guid folderUid)
        {
            if (folderUid == Guid.Empty)
                return null;

            foreach (var folder in folders)
            {
                if (folder.Uid == folderUid)
                    return folder;

                var inFolder = this.innerFindFolder(folder.Folders, folderUid);

                if (inFolder != null)
                    return inFolder;
            }
            return null;
        }

        /// <summary>
        /// Within each folder its own quads are scanned before recursing into its subfolders. For a
        /// root with folder A (no quads, child B holding the target) and folder C, B is reached
        /// before C.
        /// </summary>
        protected IQuad innerFindQuad(IEnumerable<IFolder> folders, Guid quadUid)
        {
            if (quadUid == Guid.Empty)
                return null;

            foreach (var folder in folders)
            {
                foreach (var quad in folder.Quads)
                {
                    if (quad.Uid == quadUid)
                        return quad;
                }

                var inFolder = this.innerFindQuad(folder.Folders, quadUid);

                if (inFolder != null)
                    return inFolder;
            }
            return null;
        }

        /// <summary>
        /// A folder that has quads returns its first one immediately, without looking at its
        /// subfolders. Otherwise the search descends before moving to the next sibling, so a quad
        /// deep under the first folder wins over one in the second folder.
        /// </summary>
        protected IQuad innerFindFirstQuad(IEnumerable<IFolder> folders)
        {
            foreach (var folder in folders)
            {
                if (folder.Quads.Count() > 0)
                    return folder.Quads.FirstOrDefault();

                var inFolder = this.innerFindFirstQuad(folder.Folders);

                if (inFolder != null)
                    return inFolder;
            }
            return null;
        }

        /// <summary>
        /// Same depth-first Uid search as innerFindFolder, over map folders and their MapFolders
        /// children.
        /// </summary>
        protected IMapFolder innerFindMapFolder(IEnumerable<IMapFolder> mapfolders, Guid mapfolderUid)
        {
            if (mapfolderUid == Guid.Empty)
                return null;

            foreach (var mapfolder in mapfolders)
            {
                if (mapfolder.Uid == mapfolderUid)
                    return mapfolder;

                var inFolder = this.innerFindMapFolder(mapfolder.MapFolders, mapfolderUid);

                if (inFolder != null)
                    return inFolder;
            }
            return null;
        }

        /// <summary>
        /// Map layers of each map folder are checked before its child map folders, mirroring
        /// innerFindQuad.
        /// </summary>
        protected IMapLayer innerFindMapLayer(IEnumerable<IMapFolder> mapfolders, Guid maplayerUid)
        {
            if (maplayerUid == Guid.Empty)
                return null;

            foreach (var folder in mapfolders)
            {
                foreach (var quad in folder.MapLayers)
                {
                    if (quad.Uid == maplayerUid)
                        return quad;
                }

                var inFolder = this.innerFindMapLayer(folder.MapFolders, maplayerUid);

                if (inFolder != null)
                    return inFolder;
            }
            return null;
        }

        /// <summary>
        /// Returns the first layer of the first map folder, in depth-first order, that has any
        /// layers; null if none in the tree do.
        /// </summary>
        protected IMapLayer innerFindFirstMapLayer(IEnumerable<IMapFolder> mapfolders)
        {
            foreach (var folder in mapfolders)
            {
                if (folder.MapLayers.Count() > 0)
                    return folder.MapLayers.FirstOrDefault();

                var inFolder = this.innerFindFirstMapLayer(folder.MapFolders);

                if (inFolder != null)
                    return inFolder;
            }
            return null;
        }
    }
}
