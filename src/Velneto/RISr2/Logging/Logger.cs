/*
 * Static entry point for logging by event code. The ILogger set through Instance turns a code into
 * a message, a category and a level, and the text is written through a log4net logger named after
 * the category. Until Instance is set, Log does nothing.
 */
using System;
using Velneto.RISr2.Lib.LogWriter;

namespace Velneto.RISr2.Logging
{
	///<summary>
	///What follows is a generic logger intended to be used by all applications.  It
	///uses an external logging mechanism to log error codes
	///</summary>
	public class Logger
	{
		public static ILogger Instance
		{
			set
			{
				mLogger = value;
			}
			get
			{
				return mLogger;
			}
		}

		public static void Log(decimal aEventCode)
		{
			Log(aEventCode, "");
		}

		public static void Log(decimal aEventCode, object aDetails)
		{

			if (mLogger != null)
			{
				string eventMessage = mLogger.getEventMessage(aEventCode);
				string category = mLogger.getEventCategory(aEventCode);
				decimal level = mLogger.getEventLevel(aEventCode);

				log4net.ILog newLogger;
                // An empty category uses the logger "OldLogger"; otherwise the name is the
                // category plus ".OldLogger", so "DB" gives "DB.OldLogger".
                if (string.IsNullOrEmpty(category))
                {
                    newLogger = Velneto.RISr2.Lib.LogWriter.LogManager.GetCachedLogger("OldLogger");
                }
                else
                {
                    newLogger = Velneto.RISr2.Lib.LogWriter.LogManager.GetCachedLogger(category + ".OldLogger");
                }
                if (aDetails == null)
				{
					aDetails = "";
				}

				// The " : " separator is added only when details are present, so a null or empty
				// detail logs just the event message.
				if (!aDetails.Equals(""))
					eventMessage += " : ";

				// ERROR goes to Error; DETAIL, INFO, WARNING and SYSTEM go to Info; VERBOSE goes
				// to Debug. Any other level, or a level disabled in log4net, writes nothing.
				if (newLogger.IsErrorEnabled && level == (decimal)eLogEventLevel.ERROR)
					newLogger.Error(eventMessage + aDetails.ToString());
				else if (newLogger.IsInfoEnabled && (level == (decimal)eLogEventLevel.DETAIL || level == (decimal)eLogEventLevel.INFO || level == (decimal)eLogEventLevel.WARNING || level == (decimal)eLogEventLevel.SYSTEM))
					newLogger.Info(eventMessage + aDetails.ToString());
				else if (newLogger.IsDebugEnabled && level == (decimal)eLogEventLevel.VERBOSE)
					newLogger.Debug(eventMessage + aDetails.ToString());
			}
		}

        private static ILogger mLogger = null;
    }
}
