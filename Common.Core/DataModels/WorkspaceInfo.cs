/*
 * Describes a workspace and converts it to and from a property-list dictionary node. It is built
 * either from such a node, read by SetDictionaryNode, or from a name and a layer identifier list,
 * which gets a new random identifier, order 0 and both flags set to true. GetDictionaryNode writes
 * the same six keys that SetDictionaryNode reads: Editable, Expanded, Identifier,
 * IdentifierLayers, Name and Order. IsStandard is never written to the node; it comes only from
 * the constructor argument, and the name-based constructor sets it false.
 */
using Common.Infrastructure.Common;
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;



namespace Common.Core.DataModels
{
    public class WorkspaceInfo
    {
        public string Name { get; private set; }
        public string Identifier { get; private set; }
        public int Order { get; private set; }
        public bool Editable { get; private set; }
        public bool Expanded { get; private set; }
        public List<string> IdentifierLayers { get; private set; }
        public bool IsStandard { get; private set; }

        public WorkspaceInfo(DictionaryNode node, bool isStandard)
        {
            IsStandard = isStandard;
            SetDictionaryNode(node);
        }

        public WorkspaceInfo(string name, List<string> identifierLayers)
        {
            Name = name;
            Identifier = Guid.NewGuid().ToString();
            Order = 0;
            Editable = true;
            Expanded = true;
            // The list is stored by reference, so later changes the caller makes to it show up
            // here and in the next GetDictionaryNode.
            IdentifierLayers = identifierLayers;
            IsStandard = false;
        }

        public DictionaryNode GetDictionaryNode()
        {
            var node = new DictionaryNode();

            node.Add(new KeyValuePair<string, PNode>("Editable", new BooleanNode(this.Editable)));
            node.Add(new KeyValuePair<string, PNode>("Expanded", new BooleanNode(this.Expanded)));
            node.Add(new KeyValuePair<string, PNode>("Identifier", new StringNode(this.Identifier)));

            var arrayNode = new ArrayNode();
            // IdentifierLayers must not be null here; each entry becomes one string node, in list
            // order.
            foreach (var identifierLayer in this.IdentifierLayers)
            {
                arrayNode.Add(new StringNode(identifierLayer));
            }
            node.Add(new KeyValuePair<string, PNode>("IdentifierLayers", arrayNode));

            node.Add(new KeyValuePair<string, PNode>("Name", new StringNode(this.Name)));
            node.Add(new KeyValuePair<string, PNode>("Order", new IntegerNode(this.Order)));

            return node;
        }

        private void SetDictionaryNode(DictionaryNode node)
        {
            try
            {
                Identifier = PListParseHelper.GetValueStringNode(node, "Identifier");
                Name = PListParseHelper.GetValueStringNode(node, "Name");
                // The node holds Order as a long, and the cast narrows it to int to match the
                // IntegerNode that GetDictionaryNode writes.
                Order = (int)PListParseHelper.GetValueLongNode(node, "Order");
                Editable = PListParseHelper.GetValueBooleanNode(node, "Editable");
                Expanded = PListParseHelper.GetValueBooleanNode(node, "Expanded");
                ArrayNode arrayNode = PListParseHelper.GetArrayNode(node, "IdentifierLayers");
                IdentifierLayers = PListParseHelper.GetListStringNode(arrayNode);
            }
            catch
            {
                // Rethrows with the original stack trace, so any exception from the parse helpers
                // reaches the constructor's caller and no instance is returned.
                throw;
            }
        }
    }
}
