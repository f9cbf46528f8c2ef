using System;
using System.Net;
using System.Runtime.InteropServices;

namespace IxteLix.Net
{
    /// <summary>
    ///     Used to communicate the information received from the Ping invocation if
    ///     it succeeds, whether with the timeout of fails.  Like all good OO code, it
    ///     is immutable.
    /// </summary>
    public class PingReply
    {
        private IPAddress address;
        private byte[] buffer;
        private IPStatus ipStatus;
        private long rtt;
        private PingOptions options;

        public PingOptions Options => options;

        public IPAddress Address => address;

        public byte[] Buffer => buffer;

        public long RoundTripTime => rtt;

        public IPStatus Status => ipStatus;

        /// <summary>
        /// Built from a native echo reply. Round-trip time and data are copied only on Success.
        /// Otherwise RoundTripTime stays 0 and Buffer is an empty array, never null.
        /// </summary>
        internal PingReply(IcmpEchoReply reply)
        {
            address = new IPAddress(reply.address);
            ipStatus = (IPStatus)reply.status;
            options = new PingOptions(reply);
            if (ipStatus == IPStatus.Success)
            {
                rtt = reply.roundTripTime;
                buffer = new byte[reply.dataSize];
                // This copies dataSize bytes from unmanaged memory at reply.data, so that memory
                // must still be valid while this constructor runs.
                Marshal.Copy(reply.data, buffer, 0, reply.dataSize);
            }
            else
            {
                buffer = new byte[0];
            }
        }
    }

    /// <summary>
    /// Status of a ping reply, as the native echo reply reports it (IP_STATUS codes).
    /// </summary>
    public enum IPStatus
    {
        Success = 0,
        DestinationNetworkUnreachable = 11002,
        DestinationHostUnreachable = 11003,
        DestinationProtocolUnreachable = 11004,
        DestinationPortUnreachable = 11005,
        NoResources = 11006,
        BadOption = 11007,
        HardwareError = 11008,
        PacketTooBig = 11009,
        TimedOut = 11010,
        BadRoute = 11012,
        TtlExpired = 11013,
        TtlReassemblyTimeExceeded = 11014,
        ParameterProblem = 11015,
        SourceQuench = 11016,
        BadDestination = 11018,
        Unknown = -1
    }

    /// <summary>
    /// The IP options a reply came back with (time to live and the don't-fragment flag).
    /// </summary>
    public class PingOptions
    {
        private int ttl;
        private bool dontFragment;

        public int Ttl => ttl;

        public bool DontFragment => dontFragment;

        internal PingOptions(IcmpEchoReply reply)
        {
            ttl = reply.ttl;
            dontFragment = (reply.flags & 2) != 0;
        }
    }
}
