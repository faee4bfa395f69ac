using System.Collections.Concurrent;
using log4net;

namespace Velneto.RISr2.Lib.LogWriter
{
    /// <summary>
    /// Hands out log4net loggers by name. The library does not configure log4net: its callers do.
    /// </summary>
    public static class LogManager
    {
        private static readonly ConcurrentDictionary<string, ILog> mLoggers = new ConcurrentDictionary<string, ILog>();

        /// <summary>
        /// Each name is looked up in log4net once; later calls return the cached logger.
        /// </summary>
        public static ILog GetCachedLogger(string name)
        {
            return mLoggers.GetOrAdd(name, n => log4net.LogManager.GetLogger(n));
        }
    }
}
