/*
 * Holds the fields of an ICMP echo reply in order: replying address, status, round-trip time,
 * payload size and pointer, then the TTL, TOS, flags and option-data fields, with both pointers
 * starting at IntPtr.Zero.
 */
using System;

namespace IxteLix.Net
{
    class IcmpEchoReply
    {
        internal uint address;
        internal uint status;
        internal uint roundTripTime;
        internal ushort dataSize;
        internal ushort reserved;
        internal IntPtr data = IntPtr.Zero;
        internal byte ttl;
        internal byte tos;
        internal byte flags;
        internal byte optionsSize;
        internal IntPtr optionsData = IntPtr.Zero;

        public IcmpEchoReply()
        {
        }

    
    }
}
