/*
 * Possible results of a license acquisition check, including failure to check.
 */
namespace Velneto.RISr2.Lib.Reporting
{
    public enum VRLicenseAcquireStatus
    {
        HasAvailableLicenses,
        TooManyLicenses,
        CouldNotCheck
    }
}
