// Stand-in for PListNet.Nodes.DictionaryNode of the PListNet library (not served by any package registry here).
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace PListNet.Nodes
{
    /// <summary>
    /// &lt;dict&gt;: nodes by key, kept in the order they were added.
    /// </summary>
    public class DictionaryNode : PNode, IDictionary<string, PNode>
    {
        private readonly Dictionary<string, PNode> _dictionary = new Dictionary<string, PNode>();
        private readonly List<string> _keys = new List<string>();

        public override string XmlTag => "dict";

        public PNode this[string key]
        {
            get => _dictionary[key];
            set
            {
                if (!_dictionary.ContainsKey(key))
                {
                    _keys.Add(key);
                }
                _dictionary[key] = value;
            }
        }

        public ICollection<string> Keys => _keys.ToList();

        public ICollection<PNode> Values => _keys.Select(k => _dictionary[k]).ToList();

        public int Count => _keys.Count;

        public bool IsReadOnly => false;

        public void Add(string key, PNode value)
        {
            _dictionary.Add(key, value);
            _keys.Add(key);
        }

        public void Add(KeyValuePair<string, PNode> item) => Add(item.Key, item.Value);

        public void Clear()
        {
            _dictionary.Clear();
            _keys.Clear();
        }

        public bool Contains(KeyValuePair<string, PNode> item) => ((ICollection<KeyValuePair<string, PNode>>)_dictionary).Contains(item);

        public bool ContainsKey(string key) => _dictionary.ContainsKey(key);

        public void CopyTo(KeyValuePair<string, PNode>[] array, int arrayIndex) => this.ToList().CopyTo(array, arrayIndex);

        public IEnumerator<KeyValuePair<string, PNode>> GetEnumerator()
        {
            return _keys.Select(k => new KeyValuePair<string, PNode>(k, _dictionary[k])).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public bool Remove(string key)
        {
            _keys.Remove(key);
            return _dictionary.Remove(key);
        }

        public bool Remove(KeyValuePair<string, PNode> item) => Contains(item) && Remove(item.Key);

        public bool TryGetValue(string key, out PNode value) => _dictionary.TryGetValue(key, out value);

        /// <summary>
        /// As in ArrayNode, only the XML form is written here, while PListNet also writes
        /// dictionaries in the binary property list format.
        /// </summary>
        internal override void WriteXml(XmlWriter writer)
        {
            writer.WriteStartElement(XmlTag);
            foreach (string key in _keys)
            {
                writer.WriteElementString("key", key);
                _dictionary[key].WriteXml(writer);
            }
            writer.WriteEndElement();
        }

        internal override void ReadXml(XElement element)
        {
            string key = null;
            foreach (XElement child in element.Elements())
            {
                if (child.Name.LocalName == "key")
                {
                    key = child.Value;
                    continue;
                }
                if (key == null)
                {
                    throw new InvalidDataException("A dict value has no key.");
                }
                this[key] = PList.ReadNode(child);
                key = null;
            }
        }
    }
}
