using System;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Packet.Ipc;

namespace Spark.Client.Sdk.Protocol
{
    internal static class PacketsManager
    {
        /// <summary>
        /// Sends a packet to protocol and waits for answer within an
        /// asynchronous task.
        /// </summary>
        /// <returns>True is the packet has reach the protocol. Otherwise false.</returns>
        public static Task<TSdkPacketAnswer> SendPacket<TSdkPacketAnswer, TProtocolPacketAnswer>(
                SparkProtocolClientSdk client,
                Func<Spark.Protocol.Interop.Packet.Ipc.Packet> packetToSendCreatFunc,
                Func<SendPacketResult<TProtocolPacketAnswer>, TSdkPacketAnswer> responseFunc
            )
            where TSdkPacketAnswer : Result
            where TProtocolPacketAnswer : Spark.Protocol.Interop.Packet.Ipc.Packet
        {
            // Ensure any not null parameter
            EnsureNotNull(packetToSendCreatFunc, () => packetToSendCreatFunc);
            EnsureNotNull(responseFunc, () => responseFunc);

            return Task.Factory.StartNew(() =>
            {
                // If there is no client instance return right now.
                if (client == null)
                {
                    return responseFunc(new SendPacketResult<TProtocolPacketAnswer>(false, null));
                }

                // Creates the packet to send
                var packetToSentCreated = packetToSendCreatFunc();
                if (packetToSentCreated == null)
                {
                    return responseFunc(new SendPacketResult<TProtocolPacketAnswer>(false, null));
                }

                // Sends the packet
                var result = client.SendPacketAndWaitForAnswer<TProtocolPacketAnswer>(packetToSentCreated);
                return responseFunc(result);
            });
        }

        /// <summary>
        /// The same, for a request whose answer is read through the request's own type (the answer
        /// packet derives from it).
        /// </summary>
        public static Task<TSdkPacketAnswer> SendPacket<TSdkPacketAnswer, TProtocolPacket>(
                SparkProtocolClientSdk client,
                Func<TProtocolPacket> packetToSendCreatFunc,
                Func<SendPacketResult<TProtocolPacket>, TSdkPacketAnswer> responseFunc
            )
            where TSdkPacketAnswer : Result
            where TProtocolPacket : Spark.Protocol.Interop.Packet.Ipc.Packet
        {
            EnsureNotNull(packetToSendCreatFunc, () => packetToSendCreatFunc);
            return SendPacket<TSdkPacketAnswer, TProtocolPacket>(client, () => (Spark.Protocol.Interop.Packet.Ipc.Packet)packetToSendCreatFunc(), responseFunc);
        }

        public static void EnsureNotNull<T>(object obj, Expression<Func<T>> source)
        {
            if (obj == null)
            {
                throw new ArgumentNullException(ExpressionExtensions.GetMemberName(source));
            }
        }
    }

    internal class SendPacketResult<TProtocolPacketAnswer>
    where TProtocolPacketAnswer : Spark.Protocol.Interop.Packet.Ipc.Packet
    {
        public SendPacketResult(bool commandSent, TProtocolPacketAnswer packetAnswer)
        {
            CommandSent = commandSent;
            PacketAnswer = packetAnswer;
        }

        public bool CommandSent { get; private set; }

        public TProtocolPacketAnswer PacketAnswer { get; private set; }
    }
}
