/*
 * Extension methods: ToColored wraps text in a rich-text colour tag for the console, and
 * ToSimpleTimeString turns a count of seconds into a clock string for countdowns.
 */
using System;

namespace DDExtensionMethods
{
	public static class DDExtensions
	{
		/// <summary>
		/// "goal".ToColored("green") gives "&lt;color=green&gt;goal&lt;/color&gt;".
		/// </summary>
		public static string ToColored(this string text, string color)
		{
			return "<color=" + color + ">" + text + "</color>";
		}

		/// <summary>
		/// Minutes and seconds, with hours in front once there is at least one: 75 gives "1:15",
		/// 3725 gives "1:02:05". Negative counts show as "0:00".
		/// </summary>
		public static string ToSimpleTimeString(this int seconds)
		{
			if (seconds < 0)
			{
				seconds = 0;
			}
			int hours = seconds / 3600;
			int minutes = (seconds % 3600) / 60;
			int secs = seconds % 60;
			if (hours > 0)
			{
				return hours + ":" + minutes.ToString("00") + ":" + secs.ToString("00");
			}
			return minutes + ":" + secs.ToString("00");
		}
	}
}
