/*
 * Writes the names of the given presets to presets.xml in a folder named after the application's
 * resource assembly, under the user's roaming application-data folder. The layout is plist-like:
 * the root carries version 1.0 and holds one array. That array holds, for each group, the group
 * name looked up in the group collection, followed by an array with one dict per preset holding
 * its Uuid and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Xml;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;

namespace Common.Core.Models.Presets
{
    public class SerializePresetForPlugin
    {
        private const String _fileName = "presets.xml";

        readonly XmlHelper _xmlHelper;
        readonly string _filePath;

        public SerializePresetForPlugin()
        {
            _xmlHelper = new XmlHelper();

            string appData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string productName = Application.ResourceAssembly.GetName().Name;
            _filePath = global::System.IO.Path.Combine(appData, productName, _fileName);
        }

        public void Serialize(IEnumerable<IFiltersGroupDTO> presets, IGroupPresetNamesCollection storageGroupPreset)
        {
            XmlAttribute xmlAttribute = _xmlHelper.CreateXmlAttribute("version", "1.0");

            XmlNode rootNode = _xmlHelper.CreateXmlNode("plist", null, xmlAttribute);
            
            XmlNode arrayNode = _xmlHelper.CreateXmlNode("array", null, null);
            
            // GroupBy keeps groups in order of first occurrence, and keeps presets within a group
            // in input order.
            var groupedPresets = presets.GroupBy(x => x.IdGroup);

            foreach (var group in groupedPresets)
            {
                int idGroup = group.Key;

                string groupName = storageGroupPreset.GetGroupPreset(idGroup).Name;
                XmlNode presetGroupName = _xmlHelper.CreateXmlNode("string", groupName, null);
                
                XmlNode groupNameArrayNode = _xmlHelper.CreateXmlNode("array", null, null);
                
                // The group name and its preset array are siblings, not parent and child, so the
                // array reads name, presets, name, presets.
                arrayNode.AppendChild(presetGroupName);

                foreach (IFiltersGroupDTO preset in group)
                {
                    XmlNode dict1 = _xmlHelper.CreateXmlNode("dict", null, null);

                    // Each dict alternates key and string elements: the key "id" then the Uuid,
                    // and the key "name" then the preset name.
                    XmlNode id = _xmlHelper.CreateXmlNode("key", "id", null);
                    dict1.AppendChild(id);
                    XmlNode idValue = _xmlHelper.CreateXmlNode("string", preset.Uuid, null);
                    dict1.AppendChild(idValue);

                    XmlNode name = _xmlHelper.CreateXmlNode("key", "name", null);
                    dict1.AppendChild(name);
                    XmlNode nameValue = _xmlHelper.CreateXmlNode("string", preset.Name, null);
                    dict1.AppendChild(nameValue);

                    groupNameArrayNode.AppendChild(dict1);
                }

                arrayNode.AppendChild(groupNameArrayNode);
            }

            rootNode.AppendChild(arrayNode);

            _xmlHelper.AppendDocument(rootNode);

            // Saves to the path fixed in the constructor.
            _xmlHelper.Save(_filePath);
        }
    }
}
