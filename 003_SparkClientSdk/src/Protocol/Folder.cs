/*
 * Models a folder resource that holds child folders and quads, creates uniquely named children and
 * searches its subtree by Uid. Children are fetched through GetResources on each access. Creation
 * goes through CreateResource with an initializer that sets the new resource's fields. A
 * privilege-change override raises OnAccessPrivilegeChanged for the access privilege.
 */
using System;
using Spark.Protocol.Interop.Common;
using Spark.Client.Sdk.Extensions;
using System.Linq.Expressions;
using System.Collections.Generic;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Client.Sdk.Attributes;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("folder")]
    class Folder : Resource, IFolder
    {
        public event PrivilegeChangedEventHandler OnAccessPrivilegeChanged;

        public Folder(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {

        }

        #region IFolder imp
        public System.Collections.Generic.IEnumerable<IFolder> Folders
        {
            get { return GetResources<Folder>(); }
        }

        public System.Collections.Generic.IEnumerable<IQuad> Quads
        {
            get { return GetResources<Quad>(); }
        }

        public IFolder CreateFolder(string name)
        {
            // Uniqueness is checked only among direct child folders, using case-sensitive string
            // equality. A duplicate name returns null and nothing is created.
            if (Folders.None(p => p.Name == name))
            {
                return CreateResource<Folder>((folder) =>
                {
                    folder.Name = name;
                });
            }
            return null;
        }

        public IQuad CreateQuad(string name, UInt16 rows, UInt16 columns, QuadFormats format)
        {
            // Same rule as CreateFolder, but names are compared only with existing quads, so a
            // quad may share a name with a folder.
            if (Quads.None(p => p.Name == name))
            {
                return CreateResource<Quad>((quad) =>
                {
                    quad.Name = name;
                    quad.Rows = rows;
                    quad.Columns = columns;
                    quad.Format = format;
                });
            }
            return null;
        }

        public IFolder FindFolder(System.Guid uid)
        {
            return innerFindFolder(Folders, uid);
        }

        /// <summary>
        /// Depth-first, pre-order search: each folder is compared before its subtree is descended.
        /// For example, with children A then B, where A holds C, looking up C's Uid tests A,
        /// recurses into A and finds C before B is visited. Guid.Empty returns null at once.
        /// FindFolder never compares the folder it is called on, only its descendants.
        /// </summary>
        protected IFolder innerFindFolder(IEnumerable<IFolder> folders, Guid folderUid)
        {
            if (folderUid == Guid.Empty)
                return null;

            foreach (var folder in folders)
            {
                if (folder.Uid == folderUid)
                    return folder;

                var subfolder = innerFindFolder(folder.Folders, folderUid);
                if (subfolder != null)
                    return subfolder;
            }

            return null;
        }

        #endregion //IFolder imp

        #region Element Values

        [ElementName("access")]
        public bool IsAccessPrivilegeAcquired { get { return IsPrivilegeAcquired(() => IsAccessPrivilegeAcquired); } }
        #endregion //Element Values

        #region Public Events Firing Methods

        internal override void FireOnPrivilegeChanged(PrivilegeChangedEventArgs e)
        {
            if (e.Privilege.IsNamed(() => IsAccessPrivilegeAcquired))
            {
                if (OnAccessPrivilegeChanged != null) OnAccessPrivilegeChanged(this, e);
            }

            base.FireOnPrivilegeChanged(e);
        }

        #endregion //Public Events Firing Methods
    }
}
