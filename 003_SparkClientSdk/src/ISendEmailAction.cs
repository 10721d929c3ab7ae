/*
 * Describes an email-sending action through six settable string fields that make up the message
 * and its recipient.
 */
namespace Spark.Client.Sdk
{
    // Email sending action.
    public interface ISendEmailAction : IAction, IResource
    {
        string Address { get; set; }

        string Body { get; set; }

        string Footer { get; set; }

        string Header { get; set; }

        string Receiver { get; set; }

        string Subject { get; set; }
    }
}
