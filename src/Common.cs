using UnityEngine;
using System;
using System.Globalization;
using System.Text.RegularExpressions;

public static class Common
{
	/// <summary>
	/// 3725 gives "01:02:05".
	/// </summary>
	public static string FormatSecToTime(int secs)
	{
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
		Match m = Regex.Match(SystemInfo.operatingSystem ?? string.Empty, @"(?:iPhone OS|iOS)\s*(\d+(?:\.\d+)?)");
		return m.Success ? float.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : 0;
	}
}
