namespace Velneto.RISr2.Lib.Dashboard
{
    /// <summary>
    /// Different types of widget filter that can be used to create filter expression.
    /// </summary>
    public enum WidgetFilterType
    {
        /// <summary>
        /// Each value names the kind of value a filter compares.
        /// </summary>
        Date,
        Decimal,
        String
    }
}
