/*
 * Represents a map folder resource holding child folders and map layers, both fetched through
 * GetResources on every access. The Create methods return null when a direct child of the same
 * kind already has the name, and otherwise build the child through CreateResource with an
 * initializer. The Find methods search the subtree depth-first by Uid and return the first match.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("mapfolder")]
    internal class MapFolder : Resource, IMapFolder
    {
        public MapFolder(ResourcesFactory resourcesFactory) : base (resourcesFactory)
        {
        }

        #region access

        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired); }
        }
        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;
        /// <summary>
        /// Same pattern as MapDevice: the access-specific event fires first for the access
        /// privilege, then the base runs for every privilege.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired))
                if (OnAccessPrivilegeChanged != null) OnAccessPrivilegeChanged(this, e);
            base.FireOnPrivilegeChanged(e);
        }

        #endregion

        public IEnumerable<IMapFolder> MapFolders
        {
            get { return GetResources<MapFolder>(); }
        }

        public IEnumerable<IMapLayer> MapLayers
        {
            get { return GetResources<MapLayer>(); }
        }

        

        /// <summary>
        /// Only direct children are checked and string == is ordinal and case-sensitive: with a
        /// child Floor1, CreateMapFolder("Floor1") returns null while "floor1" creates a new
        /// folder. A same-named folder deeper in the tree does not block creation.
        /// </summary>
        public IMapFolder CreateMapFolder(string name)
        {
            if (MapFolders.None(p => p.Name == name))
                return CreateResource<MapFolder>(mapfolder =>
                    {
                        mapfolder.Name = name;
                    });
            return null;
        }
        
        /// <summary>
        /// Same duplicate-name rule as CreateMapFolder, checked against MapLayers only, so a folder
        /// and a layer may share a name.
        /// </summary>
        public IMapLayer CreateMapLayer(string name, string fileName, ImageFileFormats format)
        {
            if (MapLayers.None(p => p.Name == name))
                return CreateResource<MapLayer>(maplayer =>
                    {
                        maplayer.Name = name;
                        maplayer.BkImagePath = fileName;
                        maplayer.Format = format;
                    });
            return null;
        }

        public IMapLayer CreateMapLayer(string name)
        {
            if (MapLayers.None(p => p.Name == name))
                return CreateResource<MapLayer>(maplayer =>
                {
                    maplayer.Name = name;
                });
            return null;
        }


        public IMapFolder FindMapFolder(Guid uid)
        {
            return innerFindMapFolder(MapFolders, uid);
        }

        /// <summary>
        /// Pre-order depth-first: each child is compared before its own subfolders are searched,
        /// and its whole subtree is searched before the next sibling. The folder whose
        /// FindMapFolder was called is never itself a match.
        /// </summary>
        protected IMapFolder innerFindMapFolder(IEnumerable<IMapFolder> mapfolders, Guid mapfolderUid)
        {
            if (mapfolderUid == Guid.Empty)
                return null;
            foreach (var mapfolder in mapfolders)
                if (mapfolder.Uid == mapfolderUid)
                    return mapfolder;
                else
                {
                    var found = innerFindMapFolder(mapfolder.MapFolders, mapfolderUid);
                    if (found != null) return found;
                }
            return null;
        }

        /// <summary>
        /// Layers directly in this folder are checked before any subfolder, so a match here wins
        /// over a same-Uid layer deeper down.
        /// </summary>
        public IMapLayer FindMapLayer(Guid uid)
        {
            if (uid == Guid.Empty)
                return null;
            foreach (var maplayer in MapLayers)
                if (maplayer.Uid == uid)
                    return maplayer;
            return innerFindMapLayer(MapFolders, uid);
        }
        
        protected IMapLayer innerFindMapLayer(IEnumerable<IMapFolder> mapfolders, Guid maplayerUid)
        {
            if (maplayerUid == Guid.Empty)
                return null;
            foreach (var mapfolder in mapfolders)
                {
                    foreach (var maplayer in mapfolder.MapLayers)
                        if (maplayer.Uid == maplayerUid)
                            return maplayer;
                    var found = innerFindMapLayer(mapfolder.MapFolders, maplayerUid);
                    if (found != null) return found;
                }
            return null;
        }
    }
}
