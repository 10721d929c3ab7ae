/*
 * Rebuilds an alarm action from an XML fragment. The root element's uid attribute gives Uid and
 * its name child gives Name, and a non-empty Uid is resolved to an action through the client.
 */
namespace Spark.Client.Sdk.Alarms
{
    using System;
    using System.Xml;

    internal class AlarmAction : IAlarmAction
    {
        public Guid Uid { get; }
        public string Name { get; }
        public IAction Action { get; }

        public AlarmAction(IClientSdk clientSdk, string alarmActionXML)
        {
            // Rebuild IAlarmAction from xml
            XmlDocument actionXML = new XmlDocument();
            actionXML.XmlResolver = null;
            actionXML.LoadXml(alarmActionXML);
            var rootNode = actionXML.DocumentElement;
            if (rootNode == null)
            {
                return;
            }
            
            var uidString = rootNode.Attributes["uid"]?.Value;
            Guid uid = Guid.Empty;
            // A missing or unparsable attribute leaves Uid as Guid.Empty, which also skips the
            // lookup below.
            Guid.TryParse(uidString, out uid);
            Uid = uid;
            Name = rootNode.SelectSingleNode("name")?.InnerText;
            if (Uid != Guid.Empty)
            {
                Action = clientSdk.GetResource<IAction>(Uid);
            }
        }
    }
}
