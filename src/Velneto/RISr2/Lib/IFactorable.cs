namespace Velneto.RISr2.Lib
{
    /// <summary>
    /// Represents a framework factoring enabled entity, used to allow new entities to come up from existing items and vice versa.
    /// </summary>
    public interface IFactorable
    {
        /// <summary>
        /// Identifier used to instantiate the factoring of this entity from an existing item.
        /// </summary>
        /// <returns>Identifier string for IHETransaction indicating entity name.</returns>
        string getFactoryIdentifier();
    }
}
