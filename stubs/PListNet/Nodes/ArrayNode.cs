// Stand-in for PListNet.Nodes.ArrayNode of the PListNet library (not served by any package registry here).
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace PListNet.Nodes
{
    /// <summary>
    /// &lt;array&gt;: an ordered list of nodes.
    /// </summary>
    public class ArrayNode : PNode, IList<PNode>
    {
        private readonly List<PNode> _list = new List<PNode>();

        public override string XmlTag => "array";

        public PNode this[int index]
        {
            get => _list[index];
            set => _list[index] = value;
        }

        public int Count => _list.Count;

        public bool IsReadOnly => false;

        public void Add(PNode item) => _list.Add(item);

        public void Clear() => _list.Clear();

        public bool Contains(PNode item) => _list.Contains(item);

        public void CopyTo(PNode[] array, int arrayIndex) => _list.CopyTo(array, arrayIndex);

        public IEnumerator<PNode> GetEnumerator() => _list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();

        public int IndexOf(PNode item) => _list.IndexOf(item);

        public void Insert(int index, PNode item) => _list.Insert(index, item);

        public bool Remove(PNode item) => _list.Remove(item);

        public void RemoveAt(int index) => _list.RemoveAt(index);

        /// <summary>
        /// These nodes only read and write XML property lists, while PListNet's nodes also read and
        /// write the binary format.
        /// </summary>
        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(XmlTag);
            foreach (PNode node in _list)
            {
                node.WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        internal override void ReadXml(XElement element)
        {
            foreach (XElement child in element.Elements())
            {
                _list.Add(PList.ReadNode(child));
            }
        }
    }
}
