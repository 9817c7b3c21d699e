/*
 * Converts a preset's filter tree into a property-list dictionary. Serialize walks the top-level
 * filters, skipping hidden and mask filters, and writes each as an AdjustmentLayers entry with
 * blend mode, identifier, effects grouped by name and nested Sublayers; only changed parameters
 * are written. While parameters are serialized, texture files named by string parameters are
 * copied into a resources folder under the user directory and recorded in ListResources, which is
 * then written as CachedResources. That works because the filter list is fully built before the
 * result dictionary calls SerializeCachedResources.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.Containers;
using Common.Core.Containers.Models;
using Common.Core.DataModels;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Core.Storages;
using Common.Infrastructure.Enums;
using PListNet;
using PListNet.Nodes;
using CyraTo;
using Common.Core.Interfaces;

namespace Common.Core.Models.Presets
{
	using Filters = Common.Infrastructure.Enums.Filters;
	public class SerializePreset
	{
		private string _pathToUserDirectory;

		private IFiltersGroupDTO _preset;

		private int _priority;

		/// <summary>
		/// Pairs of a file path and a resource path relative to the user directory with forward
		/// slashes, filled by SaveTexture; created only in the constructor, so repeated Serialize
		/// calls add to the same list.
		/// </summary>
		public List<Tuple<string, string>> ListResources
		{
			get;
			private set;
		}

		public SerializePreset(IFiltersGroupDTO preset, int priority, string pathToUserDirectory)
		{
			_preset = preset;
			_priority = priority;
			_pathToUserDirectory = pathToUserDirectory;
			Init();
		}

		public DictionaryNode Serialize()
		{
			ArrayNode filterList = new ArrayNode();
			_preset.Filters.ToList().ForEach(delegate(IFilterDTO filter)
			{
				DictionaryNode filterNode = SerializeFilterByType(filter);
				if (filterNode != null)
				{
					filterList.Add(filterNode);
				}
			});
			return new DictionaryNode()
			{
				{ "AdjustmentLayers", filterList },
				{ "Name", new StringNode(_preset.Name) },
				{ "CachedResources", SerializeCachedResources() },
				{ "group_identifier", new StringNode(((IFiltersGroupMIPL)_preset).GroupIdentifier) },
				{ "priority", new IntegerNode((long)_priority) },
				{ "uuid", new StringNode(((IFiltersGroupMIPL)_preset).Uuid) }
			};
		}

		private void Init()
		{
			ListResources = new List<Tuple<string, string>>();
		}

		private DictionaryNode SerializeCachedResources()
		{
			DictionaryNode dictionary = new DictionaryNode();
			// Only the first pair for a given path is written, so a file copied twice keeps its
			// first resource path.
			ListResources.ForEach(delegate(Tuple<string, string> x)
			{
				if (!dictionary.ContainsKey(x.Item1))
				{
					dictionary.Add(x.Item1, new StringNode(x.Item2));
				}
			});
			return dictionary;
		}

		/// <summary>
		/// Hidden and mask filters give null, which Serialize leaves out of the list.
		/// </summary>
		private DictionaryNode SerializeFilterByType(IFilterDTO filter)
		{
			if (filter.IsHidden)
			{
				return null;
			}
			if (filter.FilterType == Filters.Mask)
			{
				return null;
			}
			return SerializeFilterDefault(filter);
		}

		/// <summary>
		/// Returns null when there are no sub-filters, so no Sublayers key is written; sub-filters
		/// are serialized without the hidden or mask checks applied to top-level filters.
		/// </summary>
		public DictionaryNode SerializeSubFilters(IFilterDTO filter)
		{
			if (filter.SubFilters == null)
			{
				return null;
			}
			ArrayNode subfilters = new ArrayNode();
			foreach (IFilterDTO subfilter in filter.SubFilters)
			{
				subfilters.Add(SerializeFilterDefault(subfilter));
			}
			return new DictionaryNode
			{
				{ "AdjustmentLayers", subfilters }
			};
		}

		private DictionaryNode SerializeFilterDefault(IFilterDTO filter)
		{
			// One dictionary per distinct effect name, each holding that group's changed
			// parameters.
			ArrayNode effects = new ArrayNode();
			(from x in filter.Effects
				group x by ((IEffectMIPL)x).EffectName into o
				select SerializeEffects(o, filter.ID)).ToList().ForEach(delegate(DictionaryNode item)
			{
				effects.Add(item);
			});
			DictionaryNode subfilters = SerializeSubFilters(filter);
			// Raw filters are written under the color-settings identifier.
			string id = ((filter.FilterType == Filters.Raw) ? FilterNamesCollection.ToString(Filters.ColorSettings) : FilterNamesCollection.ToString(filter.FilterType));
			DictionaryNode filterDictionary = new DictionaryNode
			{
				{ "BlendModeIdentifier", new StringNode(filter.BlendMode.ToString()) },
				{ "Effects", effects },
				{ "Identifier", new StringNode(id) }
			};
			if (subfilters != null)
			{
				filterDictionary.Add(new KeyValuePair<string, PNode>("Sublayers", subfilters));
			}
			return filterDictionary;
		}

		private DictionaryNode SerializeEffects(IGrouping<string, IEffectDTO> effects, uint filterID)
		{
			string key = effects.Key;
			// Raw-specific effect names are written as their non-raw counterparts.
			if (key == "MIPLRawDevelopCommonEffectID")
			{
				key = "MIPLDevelopCommonEffectID";
			}
			if (key == "MIPLRawWhiteBalanceEffect")
			{
				key = "MIPLWhiteBalanceEffect";
			}
			return new DictionaryNode
			{
				{ "Identifier", new StringNode(key) },
				{ "Parameters", SerializeParameter(effects, filterID) }
			};
		}

		private DictionaryNode SerializeParameter(IEnumerable<IEffectDTO> parameters, uint filterID)
		{
			DictionaryNode node = new DictionaryNode();
			foreach (IEffectDTO parameter in parameters)
			{
				if (!IsEffectChanged(parameter))
				{
					continue;
				}
				IEffectMIPL param = (IEffectMIPL)parameter;
				double value = 0.0;
				// Parameters flagged non-linear for raw store their raw Value; all others store
				// the result of GetValue.
				if (parameter.IsNonLinearForRaw)
				{
					value = parameter.Value;
				}
				else
				{
					value = param.GetValue();
				}
				node.Add(parameter.ParamName, SerializeParamValue(value, parameter.OptionalDataType, param.OptionalData, parameter.OptionalDataInfo, filterID));
			}
			return node;
		}

		private bool IsEffectChanged(IEffectDTO param)
		{
			return ((EffectDTO)param).IsEffectChanged();
		}

		/// <summary>
		/// Every entry carries OptionalDataType and Value; OriginalString adds a dictionary with
		/// the original file name and path, NamedString adds the path string, and ArrayReal adds an
		/// array of reals.
		/// </summary>
		private DictionaryNode SerializeParamValue(double value, OptionalDataTypes optionalDataType, object optionalData, object optionalDataInfo, uint filterID)
		{
			switch (optionalDataType)
			{
			case OptionalDataTypes.OriginalString:
				return new DictionaryNode
				{
					{ "OptionalData", SerializeNamedStringParameter(optionalData, optionalDataInfo, filterID) },
					{
						"OptionalDataType",
						new IntegerNode((int)optionalDataType)
					},
					{ "Value", new RealNode(value) }
				};
			case OptionalDataTypes.NamedString:
				return new DictionaryNode
				{
					{
						"OptionalData",
						new StringNode(SaveTexture(optionalData, filterID, isSaveTumb: true))
					},
					{
						"OptionalDataType",
						new IntegerNode((int)optionalDataType)
					},
					{ "Value", new RealNode(value) }
				};
			case OptionalDataTypes.ArrayReal:
				return new DictionaryNode
				{
					{ "OptionalData", GetArrayNodeFromArrayReal(optionalData) },
					{
						"OptionalDataType",
						new IntegerNode((int)optionalDataType)
					},
					{ "Value", new RealNode(value) }
				};
			default:
				return new DictionaryNode
				{
					{
						"OptionalDataType",
						new IntegerNode((int)optionalDataType)
					},
					{ "Value", new RealNode(value) }
				};
			}
		}

		private DictionaryNode SerializeNamedStringParameter(object optionalData, object optionalDataInfo, uint filterID)
		{
			return new DictionaryNode
			{
				{
					"MPParameterOptionalDataOrigFileNameKey",
					new StringNode(optionalDataInfo as string)
				},
				{
					"MPParameterOptionalDataPathKey",
					new StringNode(SaveTexture(optionalData, filterID))
				}
			};
		}

		/// <summary>
		/// Copies the file named by optionalData into the resources folder under a new GUID name
		/// that keeps its extension and, with isSaveTumb, copies the filter's preview file under
		/// the same GUID with the preview extension; that entry is keyed by its destination path.
		/// Returns the source path, or empty when optionalData isn't a non-empty string or any step
		/// throws. Example: textures/grain.png is recorded as "/resources/&lt;guid&gt;.png".
		/// </summary>
		private string SaveTexture(object optionalData, uint filterID, bool isSaveTumb = false)
		{
			if (!(optionalData is string))
			{
				return string.Empty;
			}
			string path = (string)optionalData;
			if (string.IsNullOrEmpty(path))
			{
				return string.Empty;
			}
			string directory = "resources";
			string fullDirectory = Path.Combine(_pathToUserDirectory, directory);
			try
			{
				Guid guid = Guid.NewGuid();
				string filename = directory + "\\" + guid + Path.GetExtension(path);
				string pathToSaveTumb = directory + "\\" + guid + FiltersPreviewCollection.FileExtension;
				Directory.CreateDirectory(fullDirectory);
				string fullPathGuidFile = Path.Combine(fullDirectory, guid + Path.GetExtension(path));
				string fullPathGuidFileTumb = Path.Combine(fullDirectory, guid + FiltersPreviewCollection.FileExtension);
				File.Copy(path, fullPathGuidFile);
				ListResources.Add(new Tuple<string, string>(path, "/" + filename.Replace("\\", "/")));
				if (isSaveTumb)
				{
					File.Copy(AppStorages.FiltersPreviewCollection.GetFileNameExpanded(filterID, path), fullPathGuidFileTumb);
					ListResources.Add(new Tuple<string, string>(fullPathGuidFileTumb, "/" + pathToSaveTumb.Replace("\\", "/")));
				}
				return path;
			}
			catch
			{
				return string.Empty;
			}
		}

		private ArrayNode GetArrayNodeFromArrayReal(object arrayReal)
		{
			ArrayNode node = new ArrayNode();
			// Anything other than a List<float>, including null, yields an empty array.
			List<float> listCurvePoints = arrayReal as List<float>;
			if (listCurvePoints == null)
			{
				return node;
			}
			listCurvePoints.ForEach(delegate(float p)
			{
				node.Add(new RealNode(p));
			});
			return node;
		}
	}
}
