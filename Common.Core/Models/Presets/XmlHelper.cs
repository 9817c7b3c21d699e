using System.Xml;

namespace Common.Core.Models.Presets
{
    /// <summary>
    /// Builds one XML document node by node. AppendDocument replaces the document's root, so each
    /// Save writes only the last appended tree.
    /// </summary>
    public class XmlHelper
    {
        private readonly XmlDocument _document;

        public XmlHelper()
        {
            _document = new XmlDocument();
        }

        public XmlAttribute CreateXmlAttribute(string name, string value)
        {
            XmlAttribute attribute = _document.CreateAttribute(name);
            attribute.Value = value;
            return attribute;
        }

        /// <summary>
        /// A null text leaves the element empty; a null attribute adds none.
        /// </summary>
        public XmlNode CreateXmlNode(string name, string text, XmlAttribute attribute)
        {
            XmlElement node = _document.CreateElement(name);
            if (text != null)
            {
                node.InnerText = text;
            }
            if (attribute != null)
            {
                node.Attributes.Append(attribute);
            }
            return node;
        }

        public void AppendDocument(XmlNode rootNode)
        {
            _document.RemoveAll();
            _document.AppendChild(_document.CreateXmlDeclaration("1.0", "UTF-8", null));
            _document.AppendChild(rootNode);
        }

        public void Save(string filePath)
        {
            _document.Save(filePath);
        }
    }
}
