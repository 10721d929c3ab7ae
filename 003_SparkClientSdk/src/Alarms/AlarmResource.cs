/*
 * Describes a resource tied to an alarm, built either from a resource object or from an XML
 * fragment. In the XML case the uid attribute is looked up through the client SDK. An unparsable
 * uid leaves Guid.Empty, and then no lookup is made.
 */
using System;
using System.Xml;

namespace Spark.Client.Sdk.Alarms
{
    public class AlarmResource : IAlarmResource
    {
        public Guid Uid { get; private set; }

        public string Name { get; private set; }

        public IResource Resource { get; private set; }

        public AlarmResource(IResource resource)
        {
            Name = resource.Name;
            Uid = resource.Uid;
            Resource = resource;
        }

        public AlarmResource(IClientSdk clientSdk, string alarmResourceXML)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(alarmResourceXML);
            XmlElement root = xmlDoc.DocumentElement;

            // With no root element every property stays at its default: Guid.Empty, a null name
            // and a null resource.
            if (root == null) return;

            Guid.TryParse(root.Attributes["uid"]?.Value, out Guid uid);

            Uid = uid;
            Name = root.Attributes["name"]?.Value;

            if (Uid != Guid.Empty)
                Resource = clientSdk.GetResource<IResource>(Uid);
        }

        /// <summary>
        /// Sets the same three properties as the first constructor, replacing whatever was parsed
        /// from XML.
        /// </summary>
        public void updateWithResource(IResource resource)
        {
            Name = resource.Name;
            Uid = resource.Uid;
            Resource = resource;
        }
    }

}
