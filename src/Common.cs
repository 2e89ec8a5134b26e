using UnityEngine;
using System;
using System.Globalization;

public static class Common
{
	/// <summary>
	/// 3725 gives "01:02:05".
	/// </summary>
	public static string FormatSecToTime(int secs)
	{
		if (secs < 0) secs = 0;
		return string.Format("{0:00}:{1:00}:{2:00}", secs / 3600, secs / 60 % 60, secs % 60);
	}

	/// <summary>
	/// Unix time in seconds.
	/// </summary>
	public static long GetCurrentTime()
	{
		return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	}

	/// <summary>
	/// The version after "iPhone OS" or "iOS" in the operating system name ("iPhone OS 8.1.2" gives
	/// 8.1), or 0 on other systems.
	/// </summary>
	public static float getIOSVersion()
	{
		string os = SystemInfo.operatingSystem ?? string.Empty;
		int i = os.IndexOf("iPhone OS");
		int skip = 9;
		if (i < 0) {
			i = os.IndexOf("iOS");
			skip = 3;
		}
		if (i < 0) return 0;

		string rest = os.Substring(i + skip).Trim();
		int end = 0, dots = 0;
		while (end < rest.Length && (char.IsDigit(rest[end]) || rest[end] == '.')) {
			if (rest[end] == '.' && ++dots > 1) break;
			end++;
		}
		float version;
		if (float.TryParse(rest.Substring(0, end).TrimEnd('.'), NumberStyles.Float, CultureInfo.InvariantCulture, out version)) {
			return version;
		}
		return 0;
	}
}
