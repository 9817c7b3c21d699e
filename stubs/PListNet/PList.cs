// Stand-in for PListNet.PList of the PListNet library (not served by any package registry here).
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using PListNet.Nodes;

namespace PListNet
{
    /// <summary>
    /// Reads and writes Apple XML property lists.
    /// </summary>
    public static class PList
    {
        /// <summary>
        /// Reads the property list in stream and returns its root node.
        /// </summary>
        public static PNode Load(Stream stream)
        {
            // This stub reads XML property lists only, while PListNet's Load also detects and
            // reads the binary format.
            var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Ignore, XmlResolver = null, CloseInput = false };
            XDocument document;
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                document = XDocument.Load(reader, LoadOptions.PreserveWhitespace);
            }
            XElement root = document.Root;
            if (root == null || root.Name.LocalName != "plist")
            {
                throw new InvalidDataException("The stream holds no plist element.");
            }
            XElement first = root.Elements().FirstOrDefault();
            if (first == null)
            {
                throw new InvalidDataException("The plist element holds no value.");
            }
            return ReadNode(first);
        }

        /// <summary>
        /// Writes rootNode to stream as a property list; the stream stays open.
        /// </summary>
        public static void Save(PNode rootNode, Stream stream, PListFormat format)
        {
            // The format argument is ignored here, so output is always XML, while PListNet writes
            // the binary format when given PListFormat.Binary.
            var settings = new XmlWriterSettings
            {
                Encoding = new UTF8Encoding(false),
                Indent = true,
                IndentChars = "\t",
                NewLineChars = "\n",
                CloseOutput = false
            };
            using (XmlWriter writer = XmlWriter.Create(stream, settings))
            {
                writer.WriteStartDocument();
                writer.WriteDocType("plist", "-//Apple//DTD PLIST 1.0//EN", "http://www.apple.com/DTDs/PropertyList-1.0.dtd", null);
                writer.WriteStartElement("plist");
                writer.WriteAttributeString("version", "1.0");
                rootNode.WriteXml(writer);
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
        }

        /// <summary>
        /// Builds the node for one value element.
        /// </summary>
        internal static PNode ReadNode(XElement element)
        {
            PNode node;
            switch (element.Name.LocalName)
            {
                case "dict": node = new DictionaryNode(); break;
                case "array": node = new ArrayNode(); break;
                case "string": node = new StringNode(); break;
                case "integer": node = new IntegerNode(); break;
                case "real": node = new RealNode(); break;
                case "true":
                case "false": node = new BooleanNode(); break;
                case "date": node = new DateNode(); break;
                case "data": node = new DataNode(); break;
                default: throw new InvalidDataException("Unknown plist element <" + element.Name.LocalName + ">.");
            }
            node.ReadXml(element);
            return node;
        }
    }
}
