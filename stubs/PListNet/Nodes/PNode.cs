// Stand-in for PListNet.PNode and PNode<T> of the PListNet library (not served by any package registry here).
using System.Xml;
using System.Xml.Linq;

namespace PListNet.Nodes
{
    /// <summary>
    /// One value of a property list.
    /// </summary>
    public abstract class PNode
    {
        /// <summary>
        /// The XML element name of this kind of node (dict, array, string, ...).
        /// </summary>
        public abstract string XmlTag { get; }

        /// <summary>
        /// Writes this node as one XML element.
        /// </summary>
        internal abstract void WriteXml(XmlWriter writer);

        /// <summary>
        /// Fills this node from its XML element.
        /// </summary>
        internal abstract void ReadXml(XElement element);
    }

    /// <summary>
    /// A node holding one plain value.
    /// </summary>
    public abstract class PNode<T> : PNode
    {
        protected PNode()
        {
        }

        protected PNode(T value)
        {
            Value = value;
        }

        public T Value { get; set; }

        /// <summary>
        /// The text of the XML element for Value.
        /// </summary>
        internal abstract string ToXmlText();

        /// <summary>
        /// Sets Value from the text of the XML element.
        /// </summary>
        internal abstract void ParseXmlText(string text);

        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteElementString(XmlTag, ToXmlText());
        }

        internal override void ReadXml(XElement element)
        {
            ParseXmlText(element.Value);
        }

        public override string ToString()
        {
            return ToXmlText();
        }
    }
}
