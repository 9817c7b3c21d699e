using System.Collections.Generic;
using System.Linq;
using PListNet.Nodes;

namespace Common.Infrastructure.Common
{
    /// <summary>
    /// Reads typed values out of property-list nodes. A missing node, a missing key or a value of
    /// another kind gives the type's empty answer (null, string.Empty, false or 0) instead of
    /// throwing.
    /// </summary>
    public static class PListParseHelper
    {
        public static string GetValueStringNode(this DictionaryNode node, string key)
        {
            StringNode value = GetNode(node, key) as StringNode;
            return value?.Value ?? string.Empty;
        }

        public static bool GetValueBooleanNode(this DictionaryNode node, string key)
        {
            BooleanNode value = GetNode(node, key) as BooleanNode;
            return value != null && value.Value;
        }

        public static long GetValueLongNode(this DictionaryNode node, string key)
        {
            PNode value = GetNode(node, key);
            if (value is IntegerNode)
                return ((IntegerNode)value).Value;
            if (value is RealNode)
                return (long)((RealNode)value).Value;
            return 0;
        }

        public static double GetValueRealNode(this DictionaryNode node, string key)
        {
            return GetValue(node, key) ?? 0d;
        }

        /// <summary>
        /// A number stored as real or integer; null when the key is absent or holds no number.
        /// </summary>
        public static double? GetValue(this DictionaryNode node, string key)
        {
            return ToDouble(GetNode(node, key));
        }

        public static ArrayNode GetArrayNode(this DictionaryNode node, string key)
        {
            return GetNode(node, key) as ArrayNode;
        }

        public static DictionaryNode GetDictionaryNode(this DictionaryNode node, string key)
        {
            return GetNode(node, key) as DictionaryNode;
        }

        /// <summary>
        /// The strings of the array in order; entries of another kind are left out. Null for a
        /// null array.
        /// </summary>
        public static List<string> GetListStringNode(this ArrayNode node)
        {
            return node?.OfType<StringNode>().Select(x => x.Value).ToList();
        }

        /// <summary>
        /// The numbers of the array (named name in its parent) in order, as engine floats; entries
        /// of another kind are left out. Null for a null array.
        /// </summary>
        public static List<float> GetListRealNode(this ArrayNode node, string name)
        {
            return node?.Select(ToDouble).Where(x => x.HasValue).Select(x => (float)x.Value).ToList();
        }

        /// <summary>
        /// The first dictionary of the array whose string under key equals value, or null.
        /// </summary>
        public static DictionaryNode SelectNodeFromArray(this ArrayNode node, string key, string value)
        {
            if (node == null)
                return null;
            return node.OfType<DictionaryNode>().FirstOrDefault(x => (GetNode(x, key) as StringNode)?.Value == value);
        }

        private static PNode GetNode(DictionaryNode node, string key)
        {
            PNode value = null;
            if (node != null && key != null)
                node.TryGetValue(key, out value);
            return value;
        }

        private static double? ToDouble(PNode value)
        {
            if (value is RealNode)
                return ((RealNode)value).Value;
            if (value is IntegerNode)
                return ((IntegerNode)value).Value;
            return null;
        }
    }
}
