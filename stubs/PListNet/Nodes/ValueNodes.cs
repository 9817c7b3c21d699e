// Stand-in for the value nodes (StringNode, IntegerNode, RealNode, BooleanNode, DateNode, DataNode) of the PListNet library (not served by any package registry here).
using System;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace PListNet.Nodes
{
    /// <summary>
    /// &lt;string&gt;
    /// </summary>
    public class StringNode : PNode<string>
    {
        public StringNode()
        {
        }

        public StringNode(string value) : base(value)
        {
        }

        public override string XmlTag => "string";

        internal override string ToXmlText() => Value ?? string.Empty;

        internal override void ParseXmlText(string text) => Value = text;
    }

    /// <summary>
    /// &lt;integer&gt;
    /// </summary>
    public class IntegerNode : PNode<long>
    {
        public IntegerNode()
        {
        }

        public IntegerNode(long value) : base(value)
        {
        }

        public override string XmlTag => "integer";

        internal override string ToXmlText() => Value.ToString(CultureInfo.InvariantCulture);

        internal override void ParseXmlText(string text) => Value = long.Parse(text.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// &lt;real&gt;
    /// </summary>
    public class RealNode : PNode<double>
    {
        public RealNode()
        {
        }

        public RealNode(double value) : base(value)
        {
        }

        public override string XmlTag => "real";

        internal override string ToXmlText() => Value.ToString("R", CultureInfo.InvariantCulture);

        internal override void ParseXmlText(string text) => Value = double.Parse(text.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// &lt;true/&gt; or &lt;false/&gt;
    /// </summary>
    public class BooleanNode : PNode<bool>
    {
        public BooleanNode()
        {
        }

        public BooleanNode(bool value) : base(value)
        {
        }

        public override string XmlTag => Value ? "true" : "false";

        internal override string ToXmlText() => Value ? "true" : "false";

        internal override void ParseXmlText(string text) => Value = text == "true";

        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(XmlTag);
            writer.WriteEndElement();
        }

        internal override void ReadXml(XElement element)
        {
            ParseXmlText(element.Name.LocalName);
        }
    }

    /// <summary>
    /// &lt;date&gt;, an ISO 8601 time in UTC.
    /// </summary>
    public class DateNode : PNode<DateTime>
    {
        public DateNode()
        {
        }

        public DateNode(DateTime value) : base(value)
        {
        }

        public override string XmlTag => "date";

        internal override string ToXmlText() => Value.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

        internal override void ParseXmlText(string text) => Value = DateTime.Parse(text.Trim(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);
    }

    /// <summary>
    /// &lt;data&gt;, bytes in base64.
    /// </summary>
    public class DataNode : PNode<byte[]>
    {
        public DataNode()
        {
        }

        public DataNode(byte[] value) : base(value)
        {
        }

        public override string XmlTag => "data";

        internal override string ToXmlText() => Convert.ToBase64String(Value ?? new byte[0]);

        internal override void ParseXmlText(string text) => Value = Convert.FromBase64String(text.Trim());
    }
}
