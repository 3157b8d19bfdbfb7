using System;
using System.Globalization;

namespace Six
{
	/// <summary>
	/// Keeps the offset between the server clock (res_time of every reply) and the device clock, so the
	/// game reads the time from the server's clock rather than a device clock the player can change.
	/// </summary>
	public class csTimeChecker
	{
		public const string FORMAT = "yyyy-MM-dd HH:mm:ss";

		static csTimeChecker instance;
		public static csTimeChecker getInstance
		{
			get { return instance ?? (instance = new csTimeChecker()); }
		}

		TimeSpan offset = TimeSpan.Zero;

		public void setServerTime(string resTime)
		{
			DateTime server;
			if (DateTime.TryParse(resTime, CultureInfo.InvariantCulture, DateTimeStyles.None, out server))
				offset = server - DateTime.Now;
		}

		/// <summary>The device time corrected to the server clock.</summary>
		public DateTime getDeviceDate()
		{
			return DateTime.Now + offset;
		}

		public static string ConvertDateTimeToStr(DateTime dt)
		{
			return dt.ToString(FORMAT, CultureInfo.InvariantCulture);
		}
	}

	/// <summary>Startup log of the push service (which push opened the app); nothing to send on a device without push.</summary>
	public static class csPushStartupLogSender
	{
		public static void send()
		{
			UnityEngine.Debug.Log("csPushStartupLogSender.send");
		}
	}
}
