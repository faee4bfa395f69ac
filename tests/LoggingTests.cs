/*
 * Checks the logging helpers against a log4net MemoryAppender set up once for the class.
 * LogMethodCall writes the calling method and its arguments at debug level. Logger.Log hands event
 * codes to the static Logger.Instance, here OrdersLogger, which gives each code its message,
 * category and level. GetCachedLogger and DisplayName are checked on their own. Each test starts
 * with an empty appender, and Events keeps only the events of the loggers these tests use.
 */
using System;
using System.Linq;
using log4net.Appender;
using log4net.Core;
using Velneto.RISr2.Lib.LogHelper;
using Velneto.RISr2.Lib.LogWriter;
using Velneto.RISr2.Lib.util;
using Velneto.RISr2.Logging;
using Xunit;

namespace Velneto.RISr2.Lib.Tests
{
    /// <summary>
    /// A caller's logger: code 1 is an error in category Orders, 2 a warning, 3 verbose, any other
    /// code has level 0.
    /// </summary>
    public class OrdersLogger : BaseLogger
    {
        public override string getEventMessage(decimal aEventCode)
        {
            return "Event " + aEventCode;
        }

        public override string getEventCategory(decimal aEventCode)
        {
            return aEventCode == 1 ? "Orders" : "";
        }

        public override decimal getEventLevel(decimal aEventCode)
        {
            switch ((int)aEventCode)
            {
                case 1: return (decimal)eLogEventLevel.ERROR;
                case 2: return (decimal)eLogEventLevel.WARNING;
                case 3: return (decimal)eLogEventLevel.VERBOSE;
                // Level 0 is no eLogEventLevel value, and the test shows that code 4 is then not
                // written.
                default: return 0;
            }
        }
    }

    public class LoggingTests
    {
        private static readonly MemoryAppender Appender = new MemoryAppender();

        static LoggingTests()
        {
            // BasicConfigurator attaches the appender to the root logger, so every logger's events
            // reach it. The static constructor does this once.
            log4net.Config.BasicConfigurator.Configure(Appender);
        }

        public LoggingTests()
        {
            // xUnit creates a new instance for each test, so the appender is cleared before every
            // test.
            Appender.Clear();
        }

        private static LoggingEvent[] Events()
        {
            // Loggers named with OldLogger come from Logger.Log, with any category in front. Calls
            // is the name the first test uses.
            return Appender.GetEvents().Where(e => e.LoggerName.Contains("OldLogger") || e.LoggerName == "Calls").ToArray();
        }

        [Fact]
        public void LogMethodCall_WritesTheMethodAndItsArguments()
        {
            log4net.ILog log = LogManager.GetCachedLogger("Calls");
            log.LogMethodCall(new Arguments { { "a", "1" }, { "b", "x" } });
            log.LogMethodCall();

            LoggingEvent[] events = Events();
            Assert.Equal(2, events.Length);
            Assert.Equal(Level.Debug, events[0].Level);
            // The message begins with the calling method's name, then name = 'value' pairs joined
            // by commas without spaces.
            Assert.Equal("LogMethodCall_WritesTheMethodAndItsArguments method called with parameters: a = '1',b = 'x'", events[0].RenderedMessage);
            Assert.Equal("LogMethodCall_WritesTheMethodAndItsArguments method called", events[1].RenderedMessage);
        }

        [Fact]
        public void Logger_WritesThroughTheCallersLoggerByLevelAndCategory()
        {
            Logger.Instance = new OrdersLogger();
            try
            {
                Logger.Log(1, "bad order");
                Logger.Log(2);
                Logger.Log(3, null);
                Logger.Log(4, "not written");
            }
            finally
            {
                // Instance is static, so it is reset in finally; an exception from Log then cannot
                // leave OrdersLogger in place for later tests.
                Logger.Instance = null;
            }

            LoggingEvent[] events = Events();
            Assert.Equal(3, events.Length);
            // Code 1 has category Orders, which becomes a prefix of the logger name. An empty
            // category leaves OldLogger alone.
            Assert.Equal(new[] { "Orders.OldLogger", "OldLogger", "OldLogger" }, events.Select(e => e.LoggerName));
            // ERROR maps to Error, WARNING to Info and VERBOSE to Debug. Code 4 has level 0 and is
            // dropped.
            Assert.Equal(new[] { Level.Error, Level.Info, Level.Debug }, events.Select(e => e.Level));
            // The text is the event message, then " : " and the text passed in. Null or no text
            // adds nothing.
            Assert.Equal(new[] { "Event 1 : bad order", "Event 2", "Event 3" }, events.Select(e => e.RenderedMessage));
        }

        [Fact]
        public void Logger_WritesNothingWithoutAnInstance()
        {
            Logger.Instance = null;
            Logger.Log(1, "lost");
            // With no Instance, Log writes nothing and does not throw.
            Assert.Empty(Events());
        }

        [Fact]
        public void GetCachedLogger_GivesTheSameLoggerForTheSameName()
        {
            Assert.Same(LogManager.GetCachedLogger("Parallel"), LogManager.GetCachedLogger("Parallel"));
            Assert.Equal("Parallel", LogManager.GetCachedLogger("Parallel").Logger.Name);
        }

        [Fact]
        public void DisplayName_GivesTheDottedCategory()
        {
            Assert.Equal("DynamicSearch.Editor", LogCategoriesEnum.DynamicSearch_Editor.DisplayName());
            // DisplayName need not follow the member name: CrysatlReports shows as CrystalReports.
            Assert.Equal("CrystalReports", LogCategoriesEnum.CrysatlReports.DisplayName());
            Assert.Equal("RisServices.LookupUpdate", RisServicesLogCategoriesEnum.RisServices_LookupUpdate.DisplayName());
            // A value outside the enum raises ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => ((LogCategoriesEnum)99).DisplayName());
        }
    }
}
