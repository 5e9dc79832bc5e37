/*
 * Queries a Network Time Protocol server over UDP for the current time. The parameterless overload
 * uses the public NTP pool and turns any failure into DateTime.MinValue. The string overload
 * resolves a host name to its first address on the standard port 123. The endpoint overload sends
 * the 48-byte request and decodes the server's transmit timestamp.
 */
using System;
using System.Net;
using System.Net.Sockets;


namespace Networking
{
    //https://stackoverflow.com/questions/1193955/how-to-query-an-ntp-server-using-c

    public class NtpClient
    {
        // The time server the parameterless overload asks; a setting, so that a run can point it elsewhere.
        public static string TimeServer = "pool.ntp.org";

        public static DateTime GetNetworkTime()
        {
            try
            {
                return GetNetworkTime(TimeServer);
            }
            catch (Exception)
            {
                // DateTime.MinValue is the failure value callers must test for; it covers DNS
                // errors, timeouts and socket errors alike.
                return DateTime.MinValue;
            }
            

        }
        /// <summary>
        /// get the network time from the given NTP server
        /// </summary>
        /// <returns></returns>
        public static DateTime GetNetworkTime(string ntpServer)
        {
            var addresses = Dns.GetHostEntry(ntpServer).AddressList;
            if (addresses == null || addresses.Length == 0)
            {
              
                    throw new ArgumentException("Could not resolve ip address from '" + ntpServer + "'.", "ntpServer");
                
            }

            var ep = new IPEndPoint(addresses[0], 123);
            return GetNetworkTime(ep);
        }
        public static DateTime GetNetworkTime(IPEndPoint ep)
        {
            var ntpData = new byte[48]; //RFC 2030 
            ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode) 
            
            var socket = new Socket(ep.AddressFamily, SocketType.Dgram, ProtocolType.Udp);
            try
            {
                //将超时设置为1秒，解决无NTP服务的处理效率
                socket.ReceiveTimeout = 1000;
                socket.SendTimeout = 1000;

                socket.Connect(ep);
                for (var i = 1; i < 48; i++)
                {
                    ntpData[i] = 0;
                }
                socket.Send(ntpData);
                socket.Receive(ntpData); //获取时间
            }
            finally
            {
                socket.Close();
            }

            byte offerIndex = 40;
            ulong intPart = 0;
            ulong fractPart = 0;
            for (var i = 0; i <= 3; i++)
            {
                // Bytes 40 to 43 hold big-endian whole seconds since 1900, and bytes 44 to 47 hold
                // the fraction in units of 1/2^32 second. For example, a fraction of 0x80000000
                // adds 500 ms.
                intPart = 256*intPart + ntpData[offerIndex + i];
            }
            for (var i = 4; i <= 7; i++)
            {
                fractPart = 256*fractPart + ntpData[offerIndex + i];
            }
            var milliseconds = intPart*1000 + (fractPart*1000)/0x100000000L; //TransmitTimestamp



            // One tick is 100 ns, so multiplying milliseconds by 10000 gives ticks.
            var timeSpan = TimeSpan.FromTicks((long) milliseconds*10000);
            var dateTime = new DateTime(1900, 1, 1);
            dateTime += timeSpan;

            // The result is shifted by the device's current UTC offset, so it is returned as local
            // time.
            var offSet = TimeZone.CurrentTimeZone.GetUtcOffset(dateTime);
            DateTime networkTime = dateTime + offSet;
            return networkTime;
        }
    }
}
