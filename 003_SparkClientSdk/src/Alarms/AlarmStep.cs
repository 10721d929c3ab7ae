/*
 * Holds one step of an alarm procedure, read from an XML element or given directly. Index and
 * reject_failure go through TryParse, so missing or bad text becomes 0 or false. IsExecuted is the
 * only settable property and stays null when unknown.
 */
using System.Xml;

namespace Spark.Client.Sdk.Alarms
{
    internal class AlarmStep : IAlarmStep
    {
        public ushort Index { get; }

        public string Description { get; }

        public bool? IsExecuted { get; set; }

        public bool RejectFailure { get; }

        public AlarmStep(string alarmStepXML, bool? isExecuted)
        {
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(alarmStepXML);
            XmlElement root = xmlDoc.DocumentElement;

            if (root == null) return;

            ushort.TryParse(root.Attributes["index"]?.Value, out ushort index);

            Index = index;
            Description = root.Attributes["description"]?.Value;
            IsExecuted = isExecuted;

            // bool.TryParse accepts "true" or "false" in any letter case; anything else, or a
            // missing attribute, leaves RejectFailure false.
            bool.TryParse(root.Attributes["reject_failure"]?.Value, out bool rejectFailure);

            RejectFailure = rejectFailure;
        }

        public AlarmStep(ushort index, string description, bool? isExecuted, bool rejectFailure)
        {
            Index = index;
            Description = description;
            IsExecuted = isExecuted;
            RejectFailure = rejectFailure;
        }
    }

}
