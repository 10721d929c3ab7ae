/*
 * Declares the TCP AnswerHandler, which passes the sender and a Packet result.
 */
namespace Spark.Protocol.Interop.Packet.Tcp
{
    public delegate void AnswerHandler(object sender, Packet result);
}
