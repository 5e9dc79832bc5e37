/*
 * Rates the device by the year in which its hardware would have been a typical high-end phone,
 * from its processor count and memory; GameManager turns features off on devices rated before
 * 2013. The lower of the two ratings is returned, so a weak part is not hidden by a strong one.
 */
using System;

public static class AndroidYearClass
{
	public static int GetAndroidYearClass()
	{
		return Math.Min(YearFromCores(Environment.ProcessorCount), YearFromMemory(TotalMemoryMegabytes()));
	}

	private static int YearFromCores(int cores)
	{
		if (cores <= 1) return 2008;
		if (cores <= 3) return 2011;
		return 2012 + (cores >= 8 ? 1 : 0);
	}

	private static int YearFromMemory(long megabytes)
	{
		if (megabytes <= 0) return 2013;
		if (megabytes <= 768) return 2010;
		if (megabytes <= 1024) return 2011;
		if (megabytes <= 1536) return 2012;
		if (megabytes <= 2048) return 2013;
		if (megabytes <= 3072) return 2014;
		return 2015;
	}

	private static long TotalMemoryMegabytes()
	{
		return GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024);
	}
}
