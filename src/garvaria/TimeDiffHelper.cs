/*
 * Logs the elapsed milliseconds between successive Mark calls within one method, keyed by the
 * caller's file name plus method name. Each call rereads config.txt from the folder set by init:
 * its first line is a regex that the log line must match, and its optional second line is a
 * minimum millisecond threshold (default 10). An interval is appended to perf<threadId>.txt only
 * when the mark sits on a later line than that method's first recorded mark, matches the pattern
 * and meets the threshold.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Security;
using System.Reflection;
using System.Collections;
using System.Text;
using System.Web;

using System.Threading;
using System.Text.RegularExpressions;

namespace garvaria
{
	/// <summary>
	/// Logs the time between marks in the same method.
	/// </summary>
	public class TimeDiffHelper
	{
		[DllImport("kernel32.dll")]
		[SuppressUnmanagedCodeSecurity]
		private static extern bool QueryPerformanceCounter(
			out long count );
		[DllImport("kernel32.dll")]
       	[SuppressUnmanagedCodeSecurity]
		private static extern short QueryPerformanceFrequency(
			out long frequency );

		private static Hashtable mPrevMarks = new Hashtable();
      
		private static object MyLock = new object();
		private static long mFreq = 1;
		private static long lastMS = 0;

		private static int mHitCounter = 0;
		private static string mServer = "";
		private static string mPath = "";

		public static void Mark()
		{
			// Frame 1 is the caller of Mark, read with file and line info, so the key and line
			// number name the code that placed the mark.
			Mark("", new StackFrame(1, true));
		}

		public static void Mark(string desc)
		{
			Mark(desc, new StackFrame(1, true));
		}

		public static long Ticks()
		{
			long count = 0;
			QueryPerformanceCounter(out count );
			if (mFreq == 1)
				QueryPerformanceFrequency(out mFreq);

			// Dividing by ticks per millisecond gives milliseconds; for example, a 10,000,000 Hz
			// counter gives 10,000 ticks per ms, so a count of 50,000,000 becomes 5,000.
			count /= mFreq / 1000; // to millisecond

			return count;
		}

       public static void Mark(string desc, StackFrame sf)
       {
		   init();
		   string[] configLines = File.ReadAllLines(mPath + "config.txt");
		   string includePatt = configLines[0].Trim();
		   int excludeSize = 10;
		   if ((configLines.Length > 1) && (configLines[1].Trim().Length > 0))
		   {
			   excludeSize = int.Parse(configLines[1]);
		   }
  
		   long nowMS = Ticks();
		   string key = sf.GetFileName() + sf.GetMethod().Name;
		   if (!mPrevMarks.Contains(key))
		   {
			   lock (MyLock)
				   mPrevMarks[key] = new object[] { sf.GetFileLineNumber(), nowMS };
		   }
		   else
		   {
			   // Only the time slot is updated later, so this line number stays the one from the
			   // method's first mark.
			   int lastLineNo = (int)(((object[])mPrevMarks[key])[0]);
			   // Every mark starts the next interval, whether it is logged or not.
			   long prevMS = (long)(((object[])mPrevMarks[key])[1]);
			   ((object[])mPrevMarks[key])[1] = nowMS;
			   // mark from a different line!
			   if(lastLineNo < sf.GetFileLineNumber()) 
			   {
				   Regex hasPatt = new Regex(includePatt);
					string str = (DateTime.Now.ToString(System.Globalization.DateTimeFormatInfo.CurrentInfo.SortableDateTimePattern) + " " + mHitCounter + " " + sf.GetFileLineNumber() + " - " + sf.GetMethod().DeclaringType.Name+"."+ sf.GetMethod().Name + " " + desc + ": ");
				   Interlocked.Add(ref mHitCounter, 1);

	
				   if (!hasPatt.IsMatch(str))
				   {
					   return; // skip
				   }


				int ms = (int)(nowMS - prevMS);

				if (ms < excludeSize)
						return;


					StringBuilder buf = new StringBuilder();
					// When more than a second has passed since the last written entry from any
					// method, a blank line separates the bursts.
					if (nowMS - lastMS > 1000)
						buf.Append("\r\n");
					lastMS = nowMS;


					buf.Append(str + ms.ToString());
                    buf.Append("\r\n");
					try
					{
						File.AppendAllText(mPath + "perf" + Thread.CurrentThread.ManagedThreadId.ToString() + ".txt", buf.ToString());
					}
					catch(IOException)
					{
						// the log file could not be written
						// no big deal
					}
				}
			}
		}

		private static void init()
		{
			if (mPath.Length == 0)
			{
				if (System.Web.HttpContext.Current != null)
				{
					// The application path without its leading slash gives each web application
					// its own subfolder, and outside a request the folder is the base directory
					// itself.
					mServer = HttpContext.Current.Request.ApplicationPath.Substring(1);
				}
				mPath = (@"C:\perf\" + mServer + @"\");
			}
		}
	}
}
