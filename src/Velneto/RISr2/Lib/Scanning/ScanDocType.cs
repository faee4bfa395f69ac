namespace Velneto.RISr2.Lib.Scanning
{
    /// <summary>
    /// Kind of document that IAtalasoftContract.AcquireImage scans.
    /// </summary>
    public class ScanDocType
    {
    }
}
