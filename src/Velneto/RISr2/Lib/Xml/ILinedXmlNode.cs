namespace Velneto.RISr2.Lib.Xml
{
    /// <summary>
    /// Defines common line and file properties for XML node classes,
    /// so that a read of bad data can point at the exact node
    /// </summary>
    public interface ILinedXmlNode
    {
        /// <summary>
        /// Set while reading, so an error message can name the node's line and file.
        /// </summary>
        int LineNumber { get; set; }
        string FileName { get; set; }
    }
}
