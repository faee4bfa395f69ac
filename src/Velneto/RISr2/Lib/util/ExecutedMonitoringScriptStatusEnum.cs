/*
 * Result states of an executed monitoring script, from OK through Unknown.
 */
namespace Velneto.RISr2.Lib.util
{
    public enum ExecutedMonitoringScriptStatusEnum
    {
        OK,
        Warning, 
        Critical,
        Unknown
    }
}
