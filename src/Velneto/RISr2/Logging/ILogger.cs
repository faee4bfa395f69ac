/*
 * Declares a logger keyed by decimal event codes, with lookups for each code's message, category
 * and level, plus numbered log levels.
 */
namespace Velneto.RISr2.Logging
{
    public interface ILogger
    {
        void Log(decimal aErrorCode, object aDetails);
        string getEventMessage(decimal aEventCode);
        string getEventCategory(decimal aEventCode);
        decimal getEventLevel(decimal aEventCode);
    }

    public enum LogLevel
    {
        NORMAL = 1,
        WEBSERVICE = 2,
        HANDLED = 3,
        ERROR = 4,
        DEBUG = 5,
        TRACE = 6
    }
}
