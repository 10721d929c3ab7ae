/*
 * Four managed wrappers for native TCP network packets; each adds no members and only passes its
 * typed native pointer, cast to the generic native packet pointer, to the Packet base.
 */
using System.Runtime.CompilerServices;
namespace Spark.Protocol.Interop.Packet.Tcp
{
    public class NetAdd : Packet
    {
        /// <summary>
        /// The constructor is internal, so only this assembly can wrap a native pointer.
        /// </summary>
        internal unsafe NetAdd(cppWrapper.Packet.Tcp.NetAdd* packet) :
            base((cppWrapper.Packet.Tcp.Packet*)packet)
        {
        }
    }

    public class NetDelete : Packet
    {
        internal unsafe NetDelete(cppWrapper.Packet.Tcp.NetDelete* packet) :
            base((cppWrapper.Packet.Tcp.Packet*)packet)
        {
        }
    }

    public class NetBlack : Packet
    {
        internal unsafe NetBlack(cppWrapper.Packet.Tcp.NetBlack* packet) :
            base((cppWrapper.Packet.Tcp.Packet*)packet)
        {
        }
    }

    public class NetUnblack : Packet
    {
        internal unsafe NetUnblack(cppWrapper.Packet.Tcp.NetUnblack* packet) :
            base((cppWrapper.Packet.Tcp.Packet*)packet)
        {
        }
    }
}
