/*
 * Values start at 1, so the default value 0 names no member.
 */
namespace Velneto.RISr2.Lib.Reporting
{
    public enum PopulateSubscriptionType
    {
        DWChange = 1,
        ReportTabFocus = 2
    }
}
