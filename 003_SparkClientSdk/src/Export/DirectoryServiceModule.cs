/*
 * Manages two trees in an exported package: folders holding quads, and map folders holding map
 * layers. Create methods refuse a name already used at the top level and return null in that case.
 * Find methods look at the top-level items first, then search the folder tree depth-first. Two
 * privilege flags are exposed, and FireOnPrivilegeChanged routes their changes to matching events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ModuleType(Constants.Resources.DirectoryServiceModule)]
    class DirectoryServiceModule : Module, IDirectoryServiceModule
    {
        public DirectoryServiceModule(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        public IEnumerable<IEntityReference> EntityReferences
        {
            // Always empty in this class; no entity references are stored.
            get { return Enumerable.Empty<IEntityReference>(); }
        }

        public IEnumerable<IFolder> Folders
        {
            get { return GetResources<Folder>(); }
        }

        public IEnumerable<IQuad> Quads
        {
            get { return GetResources<Quad>(); }
        }

        // using a depth-first traversal algorithm we look for the chosen quadUid...
        public IQuad FindQuad(Guid quadUid)
        {
            // Top-level quads win over any quad inside a folder with the same Uid. That check has
            // no Guid.Empty guard, while innerFindQuad returns null for Guid.Empty.
            var quad = Quads.FirstOrDefault(q => q.Uid == quadUid);
            if (quad != null)
                return quad;
            return innerFindQuad(Folders, quadUid);
        }

        public IQuad FindFirstQuad()
        {
            // Returns the first top-level quad if there is one. Otherwise it returns the first
            // quad found in pre-order through the folders, in the order GetResources yields them.
            var quad = Quads.FirstOrDefault();
            if (quad != null)
                return quad;
            return innerFindFirstQuad(Folders);
        }

        public IFolder CreateFolder(string name)
        {

            // The duplicate test compares names with case-sensitive string equality among
            // top-level folders only. A subfolder with the same name does not block creation.
            if (!Folders.Any(p => p.Name == name))
                return CreateResource<Folder>(
                                          (folder) =>
                                          {
                                              folder.Name = name;
                                          });
            else
                return null;
        }

        public IQuad CreateQuad(string name, ushort rows, ushort columns, QuadFormats format)
        {
            // Only top-level quads are checked for a clashing name. Rows, columns and format are
            // stored as passed, with no range check here.
            if (Quads.Any(p => p.Name == name))
                return null;

            return CreateResource<Quad>((quad) =>
            {
                quad.Name = name;
                quad.Rows = rows;
                quad.Columns = columns;
                quad.Format = format;
            });
        }

        public IFolder FindFolder(Guid uid)
        {
            // No separate top-level pass is needed, because innerFindFolder tests each folder
            // itself before descending into it.
            return innerFindFolder(Folders, uid);
        }

        public IEnumerable<IMapFolder> MapFolders
        {
            get { return GetResources<MapFolder>(); }
        }

        public IEnumerable<IMapLayer> MapLayers
        {
            get { return GetResources<MapLayer>(); }
        }

        // using a depth-first traversal algorithm we look for the chosen maplayerUid...
        public IMapLayer FindMapLayer(Guid maplayerUid)
        {
            // Same order as FindQuad: top-level map layers first, then a depth-first search
            // through the map folders.
            var maplayer = MapLayers.FirstOrDefault(q => q.Uid == maplayerUid);
            if (maplayer != null)
                return maplayer;
            return innerFindMapLayer(MapFolders, maplayerUid);
        }

        public IMapLayer FindFirstMapLayer()
        {
            var maplayer = MapLayers.FirstOrDefault();
            if (maplayer != null)
                return maplayer;
            return innerFindFirstMapLayer(MapFolders);
        }

        public IMapFolder CreateMapFolder(string name)
        {
            // Returns null when a top-level map folder already has this name; otherwise the new
            // folder carries only its name.
            if (!MapFolders.Any(p => p.Name == name))
                return CreateResource<MapFolder>(
                                          (mapfolder) =>
                                          {
                                              mapfolder.Name = name;
                                          });

            return null;
        }

        public IMapLayer CreateMapLayer(string name, string fileName, ImageFileFormats format)
        {
            // Name clashes are checked only among top-level map layers. The file name is stored as
            // BkImagePath without any check that the file exists.
            if (!MapLayers.Any(p => p.Name == name))
                return CreateResource<MapLayer>(
                                          (maplayer) =>
                                          {
                                              maplayer.Name = name;
                                              maplayer.BkImagePath = fileName;
                                              maplayer.Format = format;
                                          });

            else
                return null;
        }
        public IMapLayer CreateMapLayer(string name)
        {
            // Creates a layer with a name only and no background image path or format set.
            if (!MapLayers.Any(p => p.Name == name))
                return CreateResource<MapLayer>(
                                          (maplayer) =>
                                          {
                                              maplayer.Name = name;
                                          });

            else
                return null;
        }

        public IMapFolder FindMapFolder(Guid uid)
        {
            return innerFindMapFolder(MapFolders, uid);
        }

    
        /// <summary>
        /// Pre-order search: each folder's own quads, then its subfolders, then the next sibling.
        /// With folders A (containing A1) and B, the order is A's quads, A1's quads, then B's
        /// quads. Returns null for Guid.Empty or when nothing matches.
        /// </summary>
        protected IQuad innerFindQuad(IEnumerable<IFolder> folders, Guid quadUid)
        {
            if (quadUid == Guid.Empty)
                return null;

            foreach (IFolder folder in folders)
            {
                foreach (IQuad item in folder.Quads)
                {
                    if (item.Uid == quadUid)
                    {
                        return item;
                    }
                }
                var subQuad = innerFindQuad(folder.Folders, quadUid);
                if (subQuad != null)
                {
                    return subQuad;
                }
            }
            return null;
        }

        /// <summary>
        /// Count() walks the whole quad list just to test for emptiness. With A empty, A1 holding
        /// q1 and B holding q2, the result is q1, because A's subtree is searched before B.
        /// </summary>
        protected IQuad innerFindFirstQuad(IEnumerable<IFolder> folders)
        {
            foreach (IFolder folder in folders)
            {
                if (folder.Quads.Count() > 0)
                {
                    return folder.Quads.FirstOrDefault();
                }
                var subQuad = innerFindFirstQuad(folder.Folders);
                if (subQuad != null)
                {
                    return subQuad;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first folder in pre-order whose Uid matches, or null for Guid.Empty or no
        /// match.
        /// </summary>
        protected IFolder innerFindFolder(IEnumerable<IFolder> folders, Guid folderUid)
        {
            if (folderUid == Guid.Empty)
                return null;

            foreach (IFolder folder in folders)
            {
                if (folder.Uid == folderUid)
                {
                    return folder;
                }
                var subFolder = innerFindFolder(folder.Folders, folderUid);
                if (subFolder != null)
                {
                    return subFolder;
                }
            }
            return null;
        }

        /// <summary>
        /// Same pre-order walk as innerFindFolder, over map folders.
        /// </summary>
        protected IMapFolder innerFindMapFolder(IEnumerable<IMapFolder> mapfolders, Guid mapfolderUid)
        {
            if (mapfolderUid == Guid.Empty)
                return null;

            foreach (IMapFolder mapfolder in mapfolders)
            {
                if (mapfolder.Uid == mapfolderUid)
                {
                    return mapfolder;
                }
                var subMapFolder = innerFindMapFolder(mapfolder.MapFolders, mapfolderUid);
                if (subMapFolder != null)
                {
                    return subMapFolder;
                }
            }
            return null;
        }


        /// <summary>
        /// Visits each map folder's layers before its subfolders, as innerFindQuad does, and
        /// returns null for Guid.Empty.
        /// </summary>
        protected IMapLayer innerFindMapLayer(IEnumerable<IMapFolder> mapfolders, Guid maplayerUid)
        {
            if (maplayerUid == Guid.Empty)
                return null;
            foreach (IMapFolder mapfolder in mapfolders)
            {
                foreach (IMapLayer item in mapfolder.MapLayers)
                {
                    if (item.Uid == maplayerUid)
                    {
                        return item;
                    }
                }
                var submaplayer = innerFindMapLayer(mapfolder.MapFolders, maplayerUid);
                if (submaplayer != null)
                {
                    return submaplayer;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first layer of the first map folder in pre-order that has any layers, or
        /// null when the tree has none.
        /// </summary>
        protected IMapLayer innerFindFirstMapLayer(IEnumerable<IMapFolder> mapfolders)
        {
            foreach (IMapFolder mapfolder in mapfolders)
            {
                if (mapfolder.MapLayers.Count() > 0)
                {
                    return mapfolder.MapLayers.FirstOrDefault();
                }
                var submaplayer = innerFindFirstMapLayer(mapfolder.MapFolders);
                if (submaplayer != null)
                {
                    return submaplayer;
                }
            }
            return null;
        }

      
        [ElementName(Constants.Elements.ConfigClientAccess)]
        public bool IsConfigClientAccessPrivilegeAcquired
        {
            // Read through the base privilege lookup under this property's element name; there is
            // no setter.
            get { return IsPrivilegeAcquired(() => IsConfigClientAccessPrivilegeAcquired); }
        }

        public event PrivilegeChangedEventHandler OnConfigClientAccessPrivilegeChanged;

        /// <summary>
        /// Routes a privilege change by property name to the config or the maps event, passing the
        /// arguments unchanged. The base call runs after either branch and when neither matches.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed<bool>(() => IsConfigClientAccessPrivilegeAcquired))
            {
                if (OnConfigClientAccessPrivilegeChanged != null)
                    OnConfigClientAccessPrivilegeChanged(this, e);
            }
            else if (e.Privilege.IsNamed<bool>(() => IsMapsClientAccessPrivilegeAcquired))
            {
                if (OnMapsClientAccessPrivilegeChanged != null)
                    OnMapsClientAccessPrivilegeChanged(this, e);
            }

            base.FireOnPrivilegeChanged(e);
        }

        [ElementName(Constants.Elements.MapsAccess)]
        public bool IsMapsClientAccessPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsMapsClientAccessPrivilegeAcquired); }
        }

        public event PrivilegeChangedEventHandler OnMapsClientAccessPrivilegeChanged;
    }
}
