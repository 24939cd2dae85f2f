// Stand-in for the Yort.Ntp package (not served here): a small working SNTP client (RFC 4330)
// that asks the server it is constructed with.
using System;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace Yort.Ntp
{
    public struct RequestTimeResult
    {
        public RequestTimeResult(DateTime ntpTime, DateTime receivedAt)
        {
            NtpTime = ntpTime;
            ReceivedAt = receivedAt;
        }

        /// <summary>The server's UTC time, corrected for the round trip.</summary>
        public DateTime NtpTime { get; }
        /// <summary>Local UTC time at which the reply arrived.</summary>
        public DateTime ReceivedAt { get; }
    }

    public class NtpClient
    {
        private static readonly DateTime NtpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly string _serverAddress;
        private const int NtpPort = 123;

        public NtpClient(string serverAddress)
        {
            if (string.IsNullOrWhiteSpace(serverAddress)) throw new ArgumentNullException(nameof(serverAddress));
            _serverAddress = serverAddress;
        }

        /// <summary>
        /// Sends one client request and returns the server time from its reply: transmit time plus
        /// half the round trip less the server's own processing time.
        /// </summary>
        public async Task<RequestTimeResult?> RequestTimeAsync()
        {
            var request = new byte[48];
            request[0] = 0x1B; // leap 0, version 3, mode 3 (client)
            using (var udp = new UdpClient())
            {
                var sentAt = DateTime.UtcNow;
                WriteTimestamp(request, 40, sentAt);
                await udp.SendAsync(request, request.Length, _serverAddress, NtpPort).ConfigureAwait(false);
                var reply = await udp.ReceiveAsync().ConfigureAwait(false);
                var receivedAt = DateTime.UtcNow;
                var data = reply.Buffer;
                if (data.Length < 48 || (data[0] & 0x07) != 4) return null; // mode 4 = server

                var serverReceived = ReadTimestamp(data, 32);
                var serverSent = ReadTimestamp(data, 40);
                var roundTrip = (receivedAt - sentAt) - (serverSent - serverReceived);
                return new RequestTimeResult(serverSent + TimeSpan.FromTicks(roundTrip.Ticks / 2), receivedAt);
            }
        }

        private static DateTime ReadTimestamp(byte[] data, int offset)
        {
            ulong seconds = (ulong)data[offset] << 24 | (ulong)data[offset + 1] << 16 | (ulong)data[offset + 2] << 8 | data[offset + 3];
            ulong fraction = (ulong)data[offset + 4] << 24 | (ulong)data[offset + 5] << 16 | (ulong)data[offset + 6] << 8 | data[offset + 7];
            return NtpEpoch.AddTicks((long)(seconds * TimeSpan.TicksPerSecond + (fraction * TimeSpan.TicksPerSecond >> 32)));
        }

        private static void WriteTimestamp(byte[] data, int offset, DateTime utc)
        {
            var ticks = (ulong)(utc - NtpEpoch).Ticks;
            ulong seconds = ticks / TimeSpan.TicksPerSecond;
            ulong fraction = ((ticks % TimeSpan.TicksPerSecond) << 32) / TimeSpan.TicksPerSecond;
            for (int i = 0; i < 4; i++)
            {
                data[offset + i] = (byte)(seconds >> (24 - 8 * i));
                data[offset + 4 + i] = (byte)(fraction >> (24 - 8 * i));
            }
        }
    }
}
