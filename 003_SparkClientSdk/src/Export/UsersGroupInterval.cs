/*
 * Wraps an XML interval element as a time-of-day range with a list of privilege children. Begin
 * and End are stored as text in child elements through GetElementValue and SetElementValue.
 * Privileges are read from the privileges child node. CreatePrivilege appends a new privilege
 * element there, wraps it in UsersGroupPrivilege and fills its four fields. RemovePrivilege
 * detaches a wrapper's element. Both mutators call UpdateModuleHasChanges only after the XML edit
 * has succeeded.
 */
namespace Spark.Client.Sdk.Export
{
    #region using directives
    using System;
    using System.Collections.Generic;
    using System.Xml;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    #endregion using directives

    [ElementName("interval")]
    internal class UsersGroupInterval : ComplexElement, IUsersGroupInterval, IInterval
    {
        #region ctors
        public UsersGroupInterval()
        {
        }

        public UsersGroupInterval(XmlElement xmlElement, Resource resource)
            : base(xmlElement, resource)
        {
        }
        #endregion ctors

        #region region interface
        /// <summary>
        /// Gets or sets beginning time of day of the interval, MUST be a positive value.
        /// </summary>
        [ElementName("start")]
        public TimeSpan Begin
        {
            // A missing value defaults to the empty string, and ToSdkTimeSpan turns that text into
            // the returned TimeSpan.
            get { return GetElementValue(() => Begin, string.Empty).ToSdkTimeSpan(); }
            // Text is written with ToSdkStringInterval rather than the plain ToSdkString the other
            // properties use, so that extension sets the stored format.
            set { SetElementValue(() => Begin, value.ToSdkStringInterval()); }
        }

        /// <summary>
        /// Gets or sets ending time of day of the interval, MUST be a positive value.
        /// </summary>
        [ElementName("end")]
        public TimeSpan End
        {
            get { return GetElementValue(() => End, string.Empty).ToSdkTimeSpan(); }
            set { SetElementValue(() => End, value.ToSdkStringInterval()); }
        }

        /// <summary>
        /// Gets the <see cref="Spark.Client.Sdk.Export.IUsersGroupPrivilege">privileges</see>.
        /// </summary>
        [ElementName("privileges")]
        public IEnumerable<IUsersGroupPrivilege> Privileges
        {
            // Each read goes through GetComplexElementCollection, which yields UsersGroupPrivilege
            // wrappers typed as the interface.
            get { return GetComplexElementCollection<UsersGroupPrivilege, IUsersGroupPrivilege>(() => Privileges); }
        }

        /// <summary>
        /// Appends an empty <see cref="Spark.Client.Sdk.Export.IUsersGroupPrivilege">privilege</see>.
        /// </summary>
        public IUsersGroupPrivilege CreatePrivilege(string name)
        {
            // All three identifiers are Guid.Empty. A second call with the same name hits the
            // duplicate check on name plus empty owner and returns null.
            return CreatePrivilege(name, Guid.Empty, Guid.Empty, Guid.Empty);
        }

        /// <summary>
        /// Appends a <see cref="Spark.Client.Sdk.Export.IUsersGroupPrivilege">privilege</see> if it is not already there.
        /// </summary>
        /// <param name="name">Privilege name.</param>
        /// <param name="ownerUid">Owner unique identifier.</param>
        /// <param name="moduleUid">Module unique identifier.</param>
        /// <param name="nodeUid">Node unique identifier.</param>
        public IUsersGroupPrivilege CreatePrivilege(string name, Guid ownerUid, Guid moduleUid, Guid nodeUid)
        {
            // Duplicates are detected on Name and OwnerUid only. For example, name "view" with
            // owner A and module M1 blocks adding "view" with owner A and module M2.
            if (Privileges.None(p => p.Name == name && p.OwnerUid == ownerUid) == true)
            {
                // The privileges node is looked up, not created. If it is absent or has no
                // OwnerDocument, nothing is appended and the method falls through to return null.
                var privilegesNode = GetXmlChildNode(() => Privileges);
                if ((privilegesNode != null) && (privilegesNode.OwnerDocument != null))
                {
                    // The element is created from the same owner document because
                    // XmlNode.AppendChild rejects nodes that belong to another document.
                    var privilegeNode = privilegesNode.OwnerDocument.CreateElement("privilege");
                    privilegesNode.AppendChild(privilegeNode);
                    var result = new UsersGroupPrivilege(privilegeNode, Resource);
                    result.Name = name;
                    result.OwnerUid = ownerUid;
                    result.ModuleUid = moduleUid;
                    result.NodeUid = nodeUid;

                    // The change is flagged once, after all four fields have been written into the
                    // new element.
                    UpdateModuleHasChanges();

                    return result;
                }
            }

            // Null covers both a duplicate and a missing or detached privileges node, so callers
            // cannot tell these two cases apart.
            return null;
        }

        public bool RemovePrivilege(IUsersGroupPrivilege privilege)
        {
            // Only the concrete wrapper exposes the xmlElement to detach. Any other implementation
            // of the interface yields false.
            var privilegeSchedule = privilege as UsersGroupPrivilege;
            if (privilegeSchedule != null)
            {
                var privilegesNode = GetXmlChildNode(() => Privileges);
                if (privilegesNode != null)
                {
                    // XmlNode.RemoveChild throws ArgumentException when the element is not a child
                    // of this node, for example a privilege taken from a different interval.
                    privilegesNode.RemoveChild(privilegeSchedule.xmlElement);

                    UpdateModuleHasChanges();

                    return true;
                }
            }

            return false;
        }
        #endregion region interface
    }
}
