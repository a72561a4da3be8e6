// Stands in for a public NTP server: answers client requests on 127.0.0.1 with this machine's clock.
using System;
using System.Buffers.Binary;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace Stubs.Services
{
	public sealed class NtpServer : IDisposable
	{
		readonly Socket socket = new Socket (AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

		public int Port => ((IPEndPoint)socket.LocalEndPoint).Port;
		// The time it answers with; tests may set another (a local or UTC time).
		public Func<DateTime> Clock { get; set; } = () => DateTime.UtcNow;

		public NtpServer (int port)
		{
			socket.Bind (new IPEndPoint (IPAddress.Loopback, port));
			new Thread (Loop) { IsBackground = true }.Start ();
		}

		void Loop ()
		{
			var req = new byte[512];
			EndPoint from = new IPEndPoint (IPAddress.Any, 0);
			try {
				while (true) {
					if (socket.ReceiveFrom (req, ref from) < 48)
						continue;
					var reply = new byte[48];
					reply[0] = (byte)(req[0] & 0x38 | 4);	// leap 0, client's version, mode 4 (server)
					reply[1] = 1;	// stratum 1
					"LOCL"u8.CopyTo (reply.AsSpan (12));
					Array.Copy (req, 40, reply, 24, 8);	// originate = client's transmit timestamp
					// Reference, receive and transmit timestamps: seconds since 1900 and 2^-32 fraction, big-endian.
					long t = (Clock ().ToUniversalTime () - new DateTime (1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).Ticks;
					ulong now = (ulong)(t / TimeSpan.TicksPerSecond) << 32 | (ulong)((t % TimeSpan.TicksPerSecond << 32) / TimeSpan.TicksPerSecond);
					foreach (int i in new[] { 16, 32, 40 })
						BinaryPrimitives.WriteUInt64BigEndian (reply.AsSpan (i), now);
					socket.SendTo (reply, from);
				}
			} catch {
			}
		}

		public void Dispose ()
		{
			socket.Close ();
		}
	}
}
