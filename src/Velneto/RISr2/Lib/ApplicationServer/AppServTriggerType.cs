namespace Velneto.RISr2.Lib.ApplicationServer
{
    /// <summary>
    /// Each value names how often a trigger repeats.
    /// </summary>
    public enum AppServTriggerType
    {
        Once,
        Hourly,
        Daily,
        Weekly,
        Monthly,
        Yearly
    }
}
