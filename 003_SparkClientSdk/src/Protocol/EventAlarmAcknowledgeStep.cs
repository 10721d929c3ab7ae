/*
 * Wraps one step of an alarm acknowledgement: the content text shown to the operator and the
 * reject_failure flag. Both properties read and write through ComplexElement's element-value
 * accessors, and each one names itself with a lambda.
 */
using System.Linq.Expressions;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// Alarm acknowledge step settings.
    /// Includes localizable content that is given to the user when responding to the alarm.
    /// </summary>
    [Attributes.ElementName("step")]
    internal class EventAlarmAcknowledgeStep : ComplexElement, IEventAlarmAcknowledgeStep
    {
        public EventAlarmAcknowledgeStep()
        {
        }

        public EventAlarmAcknowledgeStep(Resource resource, Spark.Protocol.Interop.Common.Element protocolElement)
            : base(resource, protocolElement)
        {
        }

        #region Element properties
        /// <summary>
        /// Localizable message to display to the user when the alarm triggers and demands acknowledgment.
        /// </summary>
        /// <type class="X_Standard" name="MultiTranslatableString" />
        [Attributes.ElementName("content")]
        public string Content
        {
            // Content is read and stored as the raw string with no Sdk conversion, unlike
            // RejectFailure, which goes through ToSdkBool and ToSdkString.
            get { return GetElementValue<string>(() => Content, string.Empty); }
            set { SetElementValue<string>(() => Content, value); }
        }

        /// <summary>
        /// True if the server should reject the alarm when the user fails to respond.
        /// False if the server should suppress the alarm.
        /// </summary>
        /// <type class="X_Standard" name="Boolean" />
        [Attributes.ElementName("reject_failure")]
        public bool RejectFailure
        {
            // True asks for rejection when no response arrives and false asks for suppression; the
            // flag is stored in its Sdk string form and parsed back by ToSdkBool.
            get { return GetElementValue<bool>(() => RejectFailure, string.Empty).ToSdkBool(); }
            set { SetElementValue<bool>(() => RejectFailure, value.ToSdkString()); }
        }
        #endregion
    }
}
