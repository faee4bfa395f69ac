namespace Velneto.RISr2.Lib.ApplicationServer
{
    /// <summary>
    /// Tasks end in Success, Failed or Aborted; the other values are stages before that.
    /// </summary>
    public enum AppServTaskStatus
    {
        Pending,
        Initializing,
        Executing,
        Finalizing,
        Success,
        Failed,
        Aborted
    }
}
