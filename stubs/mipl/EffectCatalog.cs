// Stand-in for the native image engine 'mipl': the catalog of its effects and their parameters.
// The native engine held each effect's parameter names with min, max and default; the stand-in
// reads them from the EffectsInfo.plist data file that Common.Core ships (an embedded resource of
// this assembly), so that the data is written once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace mipl.Engine
{
	/// <summary>
	/// Every dictionary of EffectsInfo.plist that has an "Identifier" string and a "Parameters"
	/// dictionary describes an effect. Each parameter entry gives its range and default by the keys
	/// "Min", "Max" and "Default"; where these are absent, by "VisibleMin", "VisibleMax" and
	/// "Value" (the keys the filter panels read). "Hidden" marks a parameter the panels do not show,
	/// "OptionalData" gives its default optional data.
	/// </summary>
	internal static class EffectCatalog
	{
		public const string ResourceName = "EffectsInfo.plist";

		private static readonly object Sync = new object();

		private static Dictionary<string, List<ParameterData>> _effects;

		/// <summary>
		/// A new effect of that name with every parameter at its default, or null when the catalog
		/// does not know the name.
		/// </summary>
		public static EffectData Create(string name)
		{
			List<ParameterData> parameters;
			if (name == null || !Effects.TryGetValue(name, out parameters))
			{
				return null;
			}
			EffectData effect = new EffectData();
			effect.Name = name;
			foreach (ParameterData parameter in parameters)
			{
				effect.Parameters.Add(parameter.Clone());
			}
			return effect;
		}

		private static Dictionary<string, List<ParameterData>> Effects
		{
			get
			{
				lock (Sync)
				{
					if (_effects == null)
					{
						_effects = new Dictionary<string, List<ParameterData>>();
						using (Stream stream = OpenResource())
						{
							if (stream != null)
							{
								XmlDocument document = new XmlDocument();
								document.XmlResolver = null;
								XmlReaderSettings settings = new XmlReaderSettings();
								settings.DtdProcessing = DtdProcessing.Ignore;
								settings.XmlResolver = null;
								using (XmlReader reader = XmlReader.Create(stream, settings))
								{
									document.Load(reader);
								}
								XmlElement root = FirstElement(document.DocumentElement);
								if (root != null)
								{
									Collect(ReadValue(root));
								}
							}
						}
					}
					return _effects;
				}
			}
		}

		private static Stream OpenResource()
		{
			Assembly assembly = typeof(EffectCatalog).Assembly;
			foreach (string name in assembly.GetManifestResourceNames())
			{
				if (name.EndsWith(ResourceName, StringComparison.OrdinalIgnoreCase))
				{
					return assembly.GetManifestResourceStream(name);
				}
			}
			return null;
		}

		private static void Collect(object node)
		{
			Dictionary<string, object> dictionary = node as Dictionary<string, object>;
			if (dictionary != null)
			{
				object identifier;
				object parameters;
				if (dictionary.TryGetValue("Identifier", out identifier) && identifier is string && dictionary.TryGetValue("Parameters", out parameters) && parameters is Dictionary<string, object>)
				{
					AddEffect((string)identifier, (Dictionary<string, object>)parameters);
				}
				foreach (object child in dictionary.Values)
				{
					Collect(child);
				}
				return;
			}
			List<object> array = node as List<object>;
			if (array != null)
			{
				foreach (object child in array)
				{
					Collect(child);
				}
			}
		}

		/// <summary>
		/// An effect listed more than once (for image and RAW layers) gets the union of its
		/// parameters; the first entry of a name wins.
		/// </summary>
		private static void AddEffect(string identifier, Dictionary<string, object> parameters)
		{
			List<ParameterData> list;
			if (!_effects.TryGetValue(identifier, out list))
			{
				list = new List<ParameterData>();
				_effects.Add(identifier, list);
			}
			foreach (KeyValuePair<string, object> entry in parameters)
			{
				if (list.Exists(p => p.Name == entry.Key))
				{
					continue;
				}
				Dictionary<string, object> values = entry.Value as Dictionary<string, object> ?? new Dictionary<string, object>();
				ParameterData parameter = new ParameterData();
				parameter.Name = entry.Key;
				parameter.Min = Number(values, "Min", "VisibleMin", 0f);
				parameter.Max = Number(values, "Max", "VisibleMax", Math.Max(parameter.Min, 1f));
				parameter.Default = Number(values, "Default", "Value", parameter.Min);
				parameter.Value = parameter.Default;
				object hidden;
				parameter.Hidden = values.TryGetValue("Hidden", out hidden) && hidden is bool && (bool)hidden;
				parameter.OptionalData = OptionalData(values);
				list.Add(parameter);
			}
		}

		/// <summary>
		/// "OptionalData" of a parameter: an array of numbers becomes a List of float, a string
		/// stays a string.
		/// </summary>
		private static object OptionalData(Dictionary<string, object> values)
		{
			object value;
			if (!values.TryGetValue("OptionalData", out value))
			{
				return null;
			}
			List<object> array = value as List<object>;
			if (array != null)
			{
				return array.ConvertAll(item => item is double ? (float)(double)item : 0f);
			}
			return value as string;
		}

		/// <summary>
		/// The default of the named parameter of the named effect; 0 when either is unknown.
		/// </summary>
		public static float GetDefault(string effectName, string parameterName)
		{
			List<ParameterData> parameters;
			if (effectName == null || !Effects.TryGetValue(effectName, out parameters))
			{
				return 0f;
			}
			ParameterData parameter = parameters.Find(p => p.Name == parameterName);
			return parameter == null ? 0f : parameter.Default;
		}

		private static float Number(Dictionary<string, object> values, string key, string fallbackKey, float fallback)
		{
			object value;
			if (values.TryGetValue(key, out value) || values.TryGetValue(fallbackKey, out value))
			{
				if (value is double)
				{
					return (float)(double)value;
				}
				if (value is bool)
				{
					return (bool)value ? 1f : 0f;
				}
			}
			return fallback;
		}

		private static XmlElement FirstElement(XmlNode node)
		{
			if (node == null)
			{
				return null;
			}
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child is XmlElement)
				{
					return (XmlElement)child;
				}
			}
			return null;
		}

		/// <summary>
		/// dict becomes a Dictionary, array a List, real and integer a double, true/false a bool,
		/// everything else its text.
		/// </summary>
		private static object ReadValue(XmlElement element)
		{
			switch (element.Name)
			{
			case "dict":
			{
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				string key = null;
				foreach (XmlNode child in element.ChildNodes)
				{
					XmlElement item = child as XmlElement;
					if (item == null)
					{
						continue;
					}
					if (item.Name == "key")
					{
						key = item.InnerText;
					}
					else if (key != null)
					{
						dictionary[key] = ReadValue(item);
						key = null;
					}
				}
				return dictionary;
			}
			case "array":
			{
				List<object> array = new List<object>();
				foreach (XmlNode child in element.ChildNodes)
				{
					if (child is XmlElement)
					{
						array.Add(ReadValue((XmlElement)child));
					}
				}
				return array;
			}
			case "real":
			case "integer":
			{
				double number;
				return double.TryParse(element.InnerText, NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? (object)number : element.InnerText;
			}
			case "true":
				return true;
			case "false":
				return false;
			default:
				return element.InnerText;
			}
		}
	}
}
