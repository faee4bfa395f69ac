namespace Velneto.RISr2.Lib.LogWriter
{
    /// <summary>
    /// Levels that an ILogger gives for an event code. Values start at 1, so 0 is not a level.
    /// </summary>
    public enum eLogEventLevel
    {
        ERROR = 1,
        WARNING = 2,
        INFO = 3,
        DETAIL = 4,
        SYSTEM = 5,
        VERBOSE = 6
    }
}
