namespace Velneto.RISr2.Lib
{
    /// <summary>
    /// Message passed by ref through IRisExternalCommunication and its callback.
    /// </summary>
    public class RisExternalMessage
    {
    }
}
