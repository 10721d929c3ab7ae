/*
 * Reads who an alarm was sent to from an XML element: a user or group uid plus session and host
 * attributes. The uid is first resolved as a user. Only when that lookup returns null is it tried
 * as a group, so at most one of User and Group is set.
 */
using System;
using System.Xml;

namespace Spark.Client.Sdk.Alarms
{
    internal class AlarmTarget : IAlarmTarget
    {
        public Guid UserOrGroupUid { get; }
        public IUser User { get; }
        public IUsersGroup Group { get; }
        public string SessionName { get; }
        public string SessionDescription { get; }
        public string SessionUserName { get; }
        public string HostName { get; }
        public string HostAddress { get; }

        public AlarmTarget(IClientSdk clientSdk, string alarmTargetXML)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(alarmTargetXML);
            XmlElement root = xmlDoc.DocumentElement;

            // With no root element, every property keeps its default and no lookup is made.
            if (root == null) return;

            Guid.TryParse(root.Attributes["uid"]?.Value, out Guid userOrGroupGuidUid);

            UserOrGroupUid = userOrGroupGuidUid;

            // Guid.Empty, which is also the result of a failed parse, skips both lookups, so User
            // and Group stay null.
            if (UserOrGroupUid != Guid.Empty)
            {
                User = clientSdk.GetResource<IUser>(UserOrGroupUid);
                if (User == null)
                    Group = clientSdk.GetResource<IUsersGroup>(UserOrGroupUid);
            }

            // Missing attributes give null strings rather than errors.
            SessionName = root.Attributes["session_name"]?.Value;
            SessionDescription = root.Attributes["session_description"]?.Value;
            SessionUserName = root.Attributes["session_username"]?.Value;
            HostName = root.Attributes["host_name"]?.Value;
            HostAddress = root.Attributes["host_address"]?.Value;
        }
    }

}
