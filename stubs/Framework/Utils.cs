// Stand-in for the racing framework: small helpers (StringUtils, VehicleUtils) and the global Tuple.
using System;

namespace DALTETEC.Core
{
	public static class StringUtils
	{
		// Seconds as "mm:ss:hh" (62.4 gives "01:02:40"), or "mm:ss" without hundredths.
		public static string MillisecondsToTime(float time, bool showHundredths)
		{
			int hundredths = (int)System.Math.Floor(System.Math.Max(0f, time) * 100f + 0.001f);
			string text = (hundredths / 6000).ToString("00") + ":" + (hundredths / 100 % 60).ToString("00");
			return showHundredths ? text + ":" + (hundredths % 100).ToString("00") : text;
		}
	}
}

public static class VehicleUtils
{
	// Metres per second to km/h.
	public const float ToKmh = 3.6f;
}

public class Tuple<T1, T2>
{
	public T1 First;
	public T2 Second;

	public Tuple(T1 first, T2 second)
	{
		First = first;
		Second = second;
	}
}
