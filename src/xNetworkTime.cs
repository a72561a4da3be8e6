/*
 * Supplies the current date and time from an NTP server rather than the device clock, together
 * with small accessors over a DateTime. GetNetworkTime sends one UDP request, first over an IPv6
 * socket and after any failure again over IPv4, and returns a fixed fallback date if both attempts
 * fail. isDateUpdated uses that result and a PlayerPrefs entry to tell whether the calendar day
 * has moved on from the stored one.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

#pragma warning disable 219
#pragma warning disable 168

public class xNetworkTime : MonoBehaviour
{
	public	static	string	ntpServer = "pool.ntp.org";
	public	static	int	ntpPort = 123;

	public	static	int	getYear (DateTime baseTime)
	{
		return baseTime.Year;
	}

	public	static	int	getMonth (DateTime baseTime)
	{
		return baseTime.Month;
	}	

	public	static	int	getDay (DateTime baseTime)
	{
		return baseTime.Day;
	}	

	public	static	string	getDayWeek (DateTime baseTime)
	{
		return baseTime.DayOfWeek.ToString ();
	}	

	public	static	int	getH (DateTime baseTime)
	{
		return baseTime.Hour;
	}

	public	static	int	getM (DateTime baseTime)
	{
		return baseTime.Minute;
	}

	public	static	int	getS (DateTime baseTime)
	{
		return baseTime.Second;
	}

	public	static	int	getMM (DateTime baseTime)
	{
		return baseTime.Millisecond;
	}

	/// <summary>
	/// Returns true on the first valid call and whenever the network date is at least one calendar
	/// day after the stored one, saving the new time in both cases. A year before 2000 is treated
	/// as a failed lookup. Time of day is dropped, so a stored 23:50 and a current 00:10 on the
	/// next day count as one day.
	/// </summary>
	public	static	bool isDateUpdated ()
	{
		DateTime dt = GetNetworkTime ();
		if (dt.Year < 2000)
		{
			return false;
		}
		string savedTime = PlayerPrefs.GetString ("sysString", string.Empty);
		if (savedTime.Length == 0)
		{
			PlayerPrefs.SetString ("sysString", dt.ToBinary ().ToString ());
			return true;
		}
		else
		{
			long lTime = System.Convert.ToInt64 (savedTime);
			DateTime oldTime = System.DateTime.FromBinary (lTime);

			DateTime today = new DateTime(dt.Year, dt.Month, dt.Day);
			DateTime savedDay = new DateTime(oldTime.Year, oldTime.Month, oldTime.Day);

			int days = (today - savedDay).Days;

			if (days >= 1)
			{
				PlayerPrefs.SetString ("sysString", dt.ToBinary ().ToString ());
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Both attempts resolve the host and use its first address. The transmit timestamp in bytes
	/// 40-47 is big-endian: seconds since 1900, then a 32-bit fraction that becomes milliseconds by
	/// ×1000 / 2^32, so 0x80000000 adds 500 ms. The result is converted from UTC to local time.
	/// </summary>
	public	static	DateTime GetNetworkTime ()
	{
		try {
			byte[] ntpData = new byte[48];
			// 0x1B is the first header byte of an NTP client request, and the other 47 bytes stay
			// zero.
			ntpData[0] = 0x1B;

			var addresses = Dns.GetHostEntry (ntpServer).AddressList;
			var ipEndPoint = new IPEndPoint (addresses [0], ntpPort);

			using var socket = new Socket (AddressFamily.InterNetworkV6, SocketType.Dgram, ProtocolType.Udp);

			// The 4 s receive timeout bounds each attempt, and Receive blocks until a reply
			// arrives or the timeout expires.
			socket.ReceiveTimeout = 4000;
			socket.Connect (ipEndPoint);
			socket.Send (ntpData);
			socket.Receive (ntpData);
			socket.Close ();

			ulong intpart = (((ulong)ntpData [40] << 24) | ((ulong)ntpData [41] << 16) | ((ulong)ntpData [42] << 8) | ntpData [43]);
			ulong fractpart = (((ulong)ntpData [44] << 24) | ((ulong)ntpData [45] << 16) | ((ulong)ntpData [46] << 8) | ntpData [47]);

			ulong milliseconds = (intpart * 1000 + ((fractpart * 1000) / 0x100000000L));

			var networkDateTime = (new DateTime (1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds ((long)milliseconds);
			return networkDateTime.ToLocalTime ();

		} catch {
			try {
				byte[] ntpData = new byte[48];
				ntpData[0] = 0x1B;

				var addresses = Dns.GetHostEntry (ntpServer).AddressList;
				var ipEndPoint = new IPEndPoint (addresses [0], ntpPort);

				using var socket = new Socket (AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);

				socket.ReceiveTimeout = 4000;
				socket.Connect (ipEndPoint);
				socket.Send (ntpData);
				socket.Receive (ntpData);
				socket.Close ();

				ulong intpart = (((ulong)ntpData [40] << 24) | ((ulong)ntpData [41] << 16) | ((ulong)ntpData [42] << 8) | ntpData [43]);
				ulong fractpart = (((ulong)ntpData [44] << 24) | ((ulong)ntpData [45] << 16) | ((ulong)ntpData [46] << 8) | ntpData [47]);

				ulong milliseconds = (intpart * 1000 + ((fractpart * 1000) / 0x100000000L));

				var networkDateTime = (new DateTime (1900, 1, 1, 0, 0, 0, DateTimeKind.Utc)).AddMilliseconds ((long)milliseconds);
				return networkDateTime.ToLocalTime ();

			} catch {
				// Both attempts failed; isDateUpdated recognizes this result because its year is
				// below 2000.
				return new DateTime (1900, 1, 1);
			}
		}
	}
}
