/*
 * Finalization stages of a report; None, being value 0, is the default.
 */
namespace Velneto.RISr2.Lib.Reporting
{
    public enum ReportFinalizationState
    {
        None,
        RemoveSMFormating,
        DocumentText
    }
}
