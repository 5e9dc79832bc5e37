/*
 * Supplies a clock taken from a network time server and kept running between polls with the device
 * uptime counter. Init starts a background thread that polls NTP once a minute, or every 3 seconds
 * after a failure, and stores the latest result under _lock. GetServerTime advances that result by
 * the uptime elapsed since the poll. It also saves the time and uptime pair to PlayerData, so a
 * later session can continue from it while no poll has yet succeeded.
 */
using System;
using System.Threading;
using System.Collections;

public class TimeManager : SingletonBase<TimeManager>
{
	private DateTime _lastServerTime;
	private bool _timeInitialized;
	private long _lastSuccessfulNetworkTimePoll;
	private Thread _ntpThread;
    private GameManager _gman;
	bool isOnline;

    /// <summary>
    /// Guards _lastServerTime, which the poll thread writes and GetServerTime reads.
    /// </summary>
    private Object _lock = new Object();

	/// <summary>
	/// Reflects the most recent GetServerTime call, not the poll thread's last result.
	/// </summary>
	public bool IsOnline {get { return isOnline; }}

	public IEnumerator Init()
	{
        _gman = GameManager.Instance;
		_ntpThread = new Thread(PollTimeServer);
		_ntpThread.Start();
        yield return null;
	}

	public void Destroy()
	{
		_ntpThread.Abort();
	}

	/// <summary>Returns current time in UTC or DateTime.MinValue if time is not available at the moment.</summary>
	public DateTime GetServerTime()
	{
		DateTime now = DateTime.MinValue;
		long nowInMillis = GetUptimeInMillis();

		if (!_lastServerTime.Equals(DateTime.MinValue))
		{
            lock(_lock)
            {
                // Example: if a poll returned 12:00:00 at uptime 5000 ms, then at uptime 65000 ms
                // this yields 12:01:00.
                now = _lastServerTime.AddMilliseconds( nowInMillis - _lastSuccessfulNetworkTimePoll );
            }
			_gman.PlayerData.networkDateTimeReference = now;
			_gman.PlayerData.processorTimeReference = nowInMillis;

			isOnline = true;
			return now;
		}

		// A stored uptime larger than the current one means the tick counter has restarted, so the
		// saved pair can no longer be advanced.
		if ( _gman.PlayerData.networkDateTimeReference == DateTime.MinValue || _gman.PlayerData.processorTimeReference > nowInMillis )
		{
            UnityEngine.Debug.Log("NTP manager: Device restarted, time reference lost");
			isOnline = false;
			return DateTime.MinValue;
		}

        now = _gman.PlayerData.networkDateTimeReference.AddMilliseconds( nowInMillis - _gman.PlayerData.processorTimeReference );
		_gman.PlayerData.networkDateTimeReference = now;
		_gman.PlayerData.processorTimeReference = nowInMillis;
		isOnline = true;

        return now;
	}

	/// <summary>Returns current time in UTC or local time if network time is not available.</summary>
	public DateTime GetServerOrDeviceTime()
	{
		DateTime now = GetServerTime();
		if (now.Equals(DateTime.MinValue))
			now = DateTime.Now;
		return now;
	}

	private void PollTimeServer()
	{
		// Let's do our first NTP poll as soon as possible.
		// NB! First poll is immediate and does NOT change playerData.networkDateTimeReference and playerData.processorTimeReference!
		//     This poll is required for initial clock set.
        while ( true )
        {
            DateTime networkTime = Networking.NtpClient.GetNetworkTime();

            if (!networkTime.Equals(DateTime.MinValue))
            {
                _lastSuccessfulNetworkTimePoll = GetUptimeInMillis();
                lock(_lock)
                {                    
                   _lastServerTime = networkTime;
                }

                Thread.Sleep(60000);
            }
            else
            {
                // If we don't have internet or cannot reach NTP server then let's try in 3 seconds.
                Thread.Sleep(3000);
            }
        }
	}

	/// <summary>Gets milliseconds since system start as a non-negative value by clearing the highest bit of Environment.TickCount.</summary>
	private long GetUptimeInMillis()
	{
		return Environment.TickCount & int.MaxValue;
	}
}
