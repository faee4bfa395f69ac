namespace Velneto.RISr2.Lib.Scanning
{
    /// <summary>
    /// A scanner listed by IAtalasoftContract.GetDeviceNames.
    /// </summary>
    public class ScanDevice
    {
    }
}
