namespace Velneto.RISr2.Lib
{
    /// <summary>
    /// Represents an IHE transaction object. Defines a standardized interface for the RIS to retrieve various types of IHE Transactions
    /// </summary>
    public interface IIHETransaction
    {
        /// <summary>
        /// The specific web endpoint composed for a transaction.
        /// </summary>
        /// <returns>A composed URL pointing to a standardized data source/endpoint of a constructed query.</returns>
        string getUrl();
    }
}
