/*
 * Converts a value of any XmlSerializer-compatible type to an XML string in memory and back,
 * creating a new serializer for the type on each call.
 */
using System.IO;
using System.Xml.Serialization;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Writes the batch settings to XML and reads them back
    /// </summary>
    public static class EncodingHelper
    {
        public static string ToXmlString<T>(T value)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The value passed by ref is thrown away and replaced with the newly deserialized
        /// instance.
        /// </summary>
        public static void FromXmlString<T>(ref T value, string xml)
        {
            var serializer = new XmlSerializer(typeof(T));
            using (var reader = new StringReader(xml))
            {
                value = (T)serializer.Deserialize(reader);
            }
        }
    }
}
