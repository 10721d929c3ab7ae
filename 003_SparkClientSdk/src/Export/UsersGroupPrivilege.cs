namespace Spark.Client.Sdk.Export
{
    #region using directives
    using System;
    using System.Xml;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    #endregion using directives

    [ElementName("privilege")]
    internal class UsersGroupPrivilege : ComplexElement, IUsersGroupPrivilege
    {
        #region ctors
        public UsersGroupPrivilege()
        {
        }

        public UsersGroupPrivilege(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }
        #endregion ctors

        #region region interface
        /// <summary>
        /// Gets or sets the <see cref="Spark.Client.Sdk.Export.IModule">module</see> <see cref="Spark.Client.Sdk.Export.IEntity.Uid">unique identifier</see>. 
        /// </summary>
        [ElementName("module")]
        public Guid ModuleUid
        {
            get { return GetElementValue(() => ModuleUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => ModuleUid, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the name of the <see cref="Spark.Client.Sdk.Export.IInputChild">resource</see> <see cref="Spark.Client.Sdk.Export.IEntity.Uid">unique identifier</see>.
        /// </summary>
        [ElementName("name")]
        public string Name
        {
            get { return GetElementValue(() => Name, string.Empty); }
            set { SetElementValue(() => Name, value); }
        }

        /// <summary>
        /// Gets or sets the <see cref="Spark.Client.Sdk.Export.IInputChild">resource</see> <see cref="Spark.Client.Sdk.Export.IEntity.Uid">unique identifier</see>. 
        /// </summary>
        [ElementName("node")]
        public Guid NodeUid
        {
            get { return GetElementValue(() => NodeUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => NodeUid, value.ToSdkString()); }
        }

        /// <summary>
        /// Gets or sets the <see cref="Spark.Client.Sdk.Export.IInput">input</see> <see cref="Spark.Client.Sdk.Export.IEntity.Uid">unique identifier</see>. 
        /// </summary>
        [ElementName("owner")]
        public Guid OwnerUid
        {
            get { return GetElementValue(() => OwnerUid, string.Empty).ToSdkGuid(); }
            set { SetElementValue(() => OwnerUid, value.ToSdkString()); }
        }
        #endregion region interface
    }
}
