/*
 * Folder resource that holds child folders and quads and can create or search them. Children come
 * from GetResources filtered by concrete type. New children are built through CreateResource with
 * an initializer that sets their fields, and name uniqueness is checked only among direct children
 * of the same kind. Access-privilege changes go to a dedicated event before the shared base
 * handling runs.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

using Spark.Client.Sdk;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("folder")]
    internal class Folder : Resource, IFolder
    {
        #region Public Constructors

        public Folder(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
        }

        #endregion

        #region IFolder Members

        public IEnumerable<IFolder> Folders
        {
            get { return GetResources<Folder>(); }
        }

        public IEnumerable<IQuad> Quads
        {
            get { return GetResources<Quad>(); }
        }

        /// <summary>
        /// Returns null instead of creating when a direct child folder already has the same name.
        /// The == comparison is ordinal and case-sensitive, so "A" and "a" may coexist, and folders
        /// deeper down are not checked.
        /// </summary>
        public IFolder CreateFolder(string name)
        {
            return Folders.None(p => p.Name == name)
                ? CreateResource<Folder>(folder =>
                    {
                        folder.Name = name;
                    })
                : null;
        }

        /// <summary>
        /// Same rule as CreateFolder but checked among quads only, so a quad and a folder may share
        /// a name. Rows, columns and format are set in the same initializer as the name.
        /// </summary>
        public IQuad CreateQuad(string name, ushort rows, ushort columns, QuadFormats format)
        {
            return Quads.None(p => p.Name == name)
                ? CreateResource<Quad>(quad =>
                    {
                        quad.Name = name;
                        quad.Rows = rows;
                        quad.Columns = columns;
                        quad.Format = format;
                    })
                : null;
        }

        /// <summary>
        /// Searches descendants only, starting from the children, so this folder's own Uid never
        /// matches.
        /// </summary>
        public IFolder FindFolder(Guid uid)
        {
            return innerFindFolder(Folders, uid);
        }

        /// <summary>
        /// Depth-first: each child is compared, then its whole subtree is searched before the next
        /// sibling, so the first match in that order wins. Guid.Empty returns null at once, at
        /// every level of the recursion.
        /// </summary>
        protected IFolder innerFindFolder(IEnumerable<IFolder> folders, Guid folderUid)
        {
            if (folderUid == Guid.Empty)
            {
                return null;
            }

            foreach (var folder in folders)
            {
                if (folder.Uid == folderUid)
                {
                    return folder;
                }
                IFolder innerFolder = innerFindFolder(folder.Folders, folderUid);
                if (innerFolder != null)
                {
                    return innerFolder;
                }
            }

            return null;
        }

        #endregion

        #region Privileges values changes handling

        [ElementName("access")]
        public Boolean IsAccessPrivilegeAcquired
        {
            get { return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired); }
        }

        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;

        /// <summary>
        /// Raises OnAccessPrivilegeChanged only for the access privilege, then always passes the
        /// event on to the base so inherited handling still runs.
        /// </summary>
        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired))
            {
                OnAccessPrivilegeChanged.SafeInvoke(this, e);
            }

            base.FireOnPrivilegeChanged(e);
        }

        #endregion
    }
}
