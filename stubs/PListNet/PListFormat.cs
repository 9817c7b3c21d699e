// Stand-in for PListNet.PListFormat of the PListNet library (not served by any package registry here).
namespace PListNet
{
    /// <summary>
    /// The file format PList.Save writes.
    /// </summary>
    public enum PListFormat
    {
        /// <summary>Apple's XML property list.</summary>
        Xml
    }
}
