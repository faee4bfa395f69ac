/*
 * Reads and writes the machine's time zone through the Win32 GetTimeZoneInformation and
 * SetTimeZoneInformation calls, passing the two structs below, whose sequential field order and
 * field sizes must match the native layouts.
 */
using System.Runtime.InteropServices;



namespace TimeZoneLibrary
{
	/// <summary>
	/// Summary description for TimeZoneConfig.
	/// </summary>
	public class TimeZoneConfig
	{
		[StructLayout(LayoutKind.Sequential)]
		public struct SystemTime
		{
			public short year;
			public short month;
			public short dayOfWeek;
			public short day; 
			public short hour;
			public short minute;
			public short second;
			public short milliseconds;
		}

		[StructLayout(LayoutKind.Sequential, CharSet=CharSet.Unicode)]
		public struct TimeZoneInformation
		{
			/// <summary>
			/// Bias is in minutes, and UTC equals local time plus bias.
			/// </summary>
			public int bias;
			/// <summary>
			/// ByValTStr with SizeConst 32 embeds a fixed 32-character buffer inline, which keeps
			/// the struct the size the native call expects.
			/// </summary>
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
			public string standardName;
			public SystemTime standardDate;
			public int standardBias;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst=32)]
			public string daylightName;
			public SystemTime daylightDate;
			public int daylightBias;
		}


		[DllImport("kernel32.dll",
			 CharSet=CharSet.Auto)]
		private static extern
		int GetTimeZoneInformation(out TimeZoneConfig.TimeZoneInformation
			lpTimeZoneInformation);


		[DllImport("kernel32.dll",
			 CharSet=CharSet.Auto)]
		private static extern
		bool SetTimeZoneInformation
		([In] ref TimeZoneConfig.TimeZoneInformation lpTimeZoneInformation);

		public static void SetTimeZone(TimeZoneInformation tzi)
		{
			SetTimeZoneInformation(ref tzi);
		}

		public static TimeZoneInformation GetTimeZone()
		{
			TimeZoneInformation tzi;
			// doesnt return 0 on success it seems
			int ret = GetTimeZoneInformation(out tzi);
			return tzi;
		}
	}
}
