/*
 * Tests the NTP client against a loopback UDP responder. A background task answers the 48-byte
 * request with a reply whose transmit timestamp the test writes itself, and the second test
 * expects DateTime.MinValue when no answer comes.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Networking;
using Xunit;

namespace Game.Tests
{
	public class NetworkTimeTests
	{
		[Fact]
		public void ReadsTheTransmitTimeFromTheResponder()
		{
			var sent = new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc);
			using (var responder = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
			{
				Task answer = Task.Run(() =>
				{
					IPEndPoint client = null;
					byte[] request = responder.Receive(ref client);
					Assert.Equal(48, request.Length);
					Assert.Equal(0x1B, request[0]);
					var reply = new byte[48];
					uint seconds = (uint)(sent - new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
					// Big-endian seconds since 1900 go into bytes 40 to 43: for i = 0 the shift is
					// 24, so the top byte lands in byte 40.
					for (int i = 0; i < 4; i++) reply[40 + i] = (byte)(seconds >> (24 - 8 * i));
					reply[44] = 0x80; // half a second
					responder.Send(reply, reply.Length, client);
				});

				DateTime time = NtpClient.GetNetworkTime((IPEndPoint)responder.Client.LocalEndPoint);

				answer.Wait();
				DateTime expected = new DateTime(2026, 1, 2, 3, 4, 5, 500);
				// The client returns local time, so the local offset is added to the UTC instant.
				expected += TimeZone.CurrentTimeZone.GetUtcOffset(expected);
				Assert.Equal(expected, time);
			}
		}

		[Fact]
		public void ReportsMinValueWhenNoServerAnswers()
		{
			string server = NtpClient.TimeServer;
			NtpClient.TimeServer = "127.0.0.1";
			try
			{
				Assert.Equal(DateTime.MinValue, NtpClient.GetNetworkTime());
			}
			finally
			{
				// TimeServer is static, and restoring it keeps later tests on their original
				// server.
				NtpClient.TimeServer = server;
			}
		}
	}
}
