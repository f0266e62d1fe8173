using System;

public static class TimerUtils
{
	/// <summary>
	/// The local time of day, for log lines.
	/// </summary>
	public static string GetNowTimer()
	{
		return DateTime.Now.ToString("HH:mm:ss.fff");
	}
}
