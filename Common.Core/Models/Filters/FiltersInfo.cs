/*
 * Reads a property list, named EffectsInfo.plist in its error messages, into filter categories and
 * a flat list of adjustment layer descriptions. Load first parses every entry of the root
 * "AdjustmentLayers" dictionary, recursing into sublayers. It then walks the "Categories" array
 * and links each category to the already parsed layers by Identifier. Each layer's expanded effect
 * data is registered in FilterExpandedCollection as a side effect of parsing. Parse errors are
 * shown in a message box and swallowed, so Load can leave partial results instead of throwing.
 */
using PListNet;
using PListNet.Nodes;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Imaging;
using Common.Core.Containers;
using Common.Core.DataModels;
using Common.Core.Storages;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;

namespace Common.Core.Models.Filters
{
	public class FiltersInfo
	{
		/// <summary>
		/// This field is static, so each Load call resets it for every instance; GetCategoriesInfo
		/// reads it to decide how AllLayerInfos is filled.
		/// </summary>
		private static bool _isAddAllFilters;

		private List<CategoryInfo> _categoryInfo;

		public List<CategoryInfo> CategoryInfo
		{
			get
			{
				return this._categoryInfo;
			}
		}

		public void Load(Stream stream, string pathToImageDirectory = null, bool isAddAllFilters = true)
		{
			// The flag must be set before GetCategoriesInfo runs. AllLayerInfos is not cleared
			// here, so a second Load on the same instance adds to it.
			FiltersInfo._isAddAllFilters = isAddAllFilters;
			DictionaryNode rootNode = PList.Load(stream) as DictionaryNode;
			this._categoryInfo = this.GetCategoriesInfo(rootNode, pathToImageDirectory);
		}

		public AdjustmentLayerInfo GetAdjustmentLayerInfoByFilterName(string filterName)
		{
			// Searches only the top-level entries of AllLayerInfos and returns the first match or
			// null.
			return (from y in this.AllLayerInfos
			where y.Identifier == filterName
			select y).FirstOrDefault<AdjustmentLayerInfo>();
		}

		public AdjustmentLayerInfo GetAdjustmentLayerInfo(string filterIdentifier)
		{
			// Checks each top-level layer and then its direct children before moving on. A child
			// of an earlier layer therefore wins over a later top-level layer with the same
			// identifier, and deeper descendants are never searched.
			foreach (AdjustmentLayerInfo layerInfo in this.AllLayerInfos)
			{
				if (layerInfo.Identifier == filterIdentifier)
				{
					return layerInfo;
				}
				if (layerInfo.Child != null)
				{
					AdjustmentLayerInfo childLayerInfo = (from x in layerInfo.Child
					where x.Identifier == filterIdentifier
					select x).FirstOrDefault<AdjustmentLayerInfo>();
					if (childLayerInfo != null)
					{
						return childLayerInfo;
					}
				}
			}
			return null;
		}

		public List<AdjustmentLayerInfo> AllLayerInfos { get; private set; } = new List<AdjustmentLayerInfo>();

		private List<CategoryInfo> GetCategoriesInfo(DictionaryNode rootNode, string pathToImageDirectory)
		{
			List<CategoryInfo> registeredLayersInfo = new List<CategoryInfo>();
			List<AdjustmentLayerInfo> adjustmentLayersInfo = this.GetAdjustmentLayers(rootNode, pathToImageDirectory);
			try
			{
				foreach (DictionaryNode categoryNode in PListParseHelper.GetArrayNode(rootNode, "Categories"))
				{
					string categoryName = PListParseHelper.GetValueStringNode(categoryNode, "Name");
					// Names are compared before translation, so these two categories are excluded
					// by their raw plist value.
					if (!(categoryName == "Develop") && !(categoryName == "Luminar 2019"))
					{
						categoryName = categoryName.Translate();
						bool categoryHidden = PListParseHelper.GetValueBooleanNode(categoryNode, "HiddenForAddFiltersPanel");
						List<AdjustmentLayerInfo> layersByCategory = new List<AdjustmentLayerInfo>();
						CategoryInfo categoryInfo = new CategoryInfo(categoryName, categoryHidden, layersByCategory);
						// Each listed name is matched by Identifier and the first match is taken.
						// A name with no parsed layer, such as one rejected in GetAdjustmentLayer,
						// is skipped silently.
						foreach (StringNode layerNameNode in PListParseHelper.GetArrayNode(categoryNode, "AdjustmentLayers"))
						{
							using (List<AdjustmentLayerInfo>.Enumerator layerEnumerator = adjustmentLayersInfo.GetEnumerator())
							{
								while (layerEnumerator.MoveNext())
								{
									AdjustmentLayerInfo info = layerEnumerator.Current;
									if (info.Identifier == layerNameNode.Value)
									{
										categoryInfo.AdjustmentLayersInfo.Add(info);
										// In selective mode, AllLayerInfos gets only layers of
										// visible categories, each once, in category order.
										if (!FiltersInfo._isAddAllFilters && !categoryHidden && !this.AllLayerInfos.Contains(info))
										{
											this.AllLayerInfos.Add(info);
										}
										break;
									}
								}
							}
						}
						registeredLayersInfo.Add(categoryInfo);
					}
				}
				// In add-all mode, every parsed layer is appended in plist order whether or not a
				// category lists it. A throw earlier in the try skips this step.
				if (FiltersInfo._isAddAllFilters)
				{
					foreach (AdjustmentLayerInfo adjustmentLayerInfo in adjustmentLayersInfo)
					{
						this.AllLayerInfos.Add(adjustmentLayerInfo);
					}
				}
			}
			catch (Exception exc)
			{
				// The categories gathered before the failure are still returned.
				MessageBox.Show("Error parsing EffectsInfo.plist. Error: " + exc.Message);
			}
			return registeredLayersInfo;
		}

		private List<AdjustmentLayerInfo> GetAdjustmentLayers(DictionaryNode rootNode, string pathToImageDirectory)
		{
			List<AdjustmentLayerInfo> adjustmentLayers = new List<AdjustmentLayerInfo>();
			try
			{
				// A throw anywhere in this loop ends it, so layers after the failing node are
				// dropped while earlier ones are kept.
				foreach (KeyValuePair<string, PNode> node in PListParseHelper.GetDictionaryNode(rootNode, "AdjustmentLayers"))
				{
					DictionaryNode adjustmentLayerNode = node.Value as DictionaryNode;
					AdjustmentLayerInfo layerInfo = this.GetAdjustmentLayer(adjustmentLayerNode, pathToImageDirectory);
					if (layerInfo != null)
					{
						adjustmentLayers.Add(layerInfo);
					}
				}
			}
			catch (Exception exc)
			{
				MessageBox.Show("Error parsing EffectsInfo.plist. Error: " + exc.Message);
			}
			return adjustmentLayers;
		}

		private AdjustmentLayerInfo GetAdjustmentLayer(DictionaryNode layerNode, string pathToImageDirectory)
		{
			// These reads and translations sit outside the try below, so a throw from them reaches
			// GetAdjustmentLayers instead of being reported for this layer alone.
			string infoImageName = PListParseHelper.GetValueStringNode(layerNode, "InfoImageName");
			string infoDescription = PListParseHelper.GetValueStringNode(layerNode, "InfoDescription");
			infoDescription = infoDescription.Translate();
			string identifier = PListParseHelper.GetValueStringNode(layerNode, "Identifier");
			string name = PListParseHelper.GetValueStringNode(layerNode, "Name");
			name = name.Translate();
			string nameRaw = PListParseHelper.GetValueStringNode(layerNode, "NameRAW");
			nameRaw = nameRaw.Translate();
			string imageAfterProcessing = PListParseHelper.GetValueStringNode(layerNode, "InfoImageName");
			Common.Infrastructure.Enums.Filters enumType = FilterNamesCollection.ToFilterNamesEnum(identifier);
			// Identifiers that map to the default Filters value yield null and are left out by
			// callers.
			if (enumType == default(Common.Infrastructure.Enums.Filters))
			{
				return null;
			}
			AdjustmentLayerInfo result;
			try
			{
				// Expanded data is registered before images and sublayers load. A later throw
				// therefore leaves that registration in place while the layer itself becomes null.
				FilterParserModel filterParserModel = this.ParseEffectsParameters(layerNode, enumType);
				BitmapSource imageBeforeProcessing = null;
				BitmapSource imageAfterProcessingSource = null;
				List<AdjustmentLayerInfo> subLayers = this.GetSubLayers(layerNode, pathToImageDirectory, enumType);
				if (!string.IsNullOrEmpty(pathToImageDirectory))
				{
					// Both preview results go into the image slots. Both calls
					// also pass imageAfterProcessing as the image name, which is the same
					// InfoImageName value.
					imageBeforeProcessing = this.GetResourceImage(imageAfterProcessing, pathToImageDirectory, false);
					imageAfterProcessingSource = this.GetResourceImage(imageAfterProcessing, pathToImageDirectory, true);
				}
				result = new AdjustmentLayerInfo(infoImageName, infoDescription, identifier, name, nameRaw, enumType, imageBeforeProcessing, imageAfterProcessingSource, filterParserModel.EffectDTOList, filterParserModel.EffectImgDTOList, filterParserModel.EffectRawDTOList, subLayers);
			}
			catch (Exception exc)
			{
				MessageBox.Show("Error parsing " + identifier + ". Error: " + exc.Message);
				result = null;
			}
			return result;
		}

		/// <summary>
		/// Returns null, not an empty list, when there is no "Sublayers" array. Sublayers that fail
		/// to parse are left out.
		/// </summary>
		private List<AdjustmentLayerInfo> GetSubLayers(DictionaryNode layerNode, string pathToImageDirectory, Common.Infrastructure.Enums.Filters filterType)
		{
			ArrayNode subLayerNodes = PListParseHelper.GetArrayNode(layerNode, "Sublayers");
			List<AdjustmentLayerInfo> subLayers = null;
			if (subLayerNodes != null)
			{
				subLayers = new List<AdjustmentLayerInfo>();
				foreach (PNode subNode in subLayerNodes)
				{
					// Each sublayer goes through GetAdjustmentLayer again, so nesting can reach
					// any depth and every sublayer registers its own expanded data.
					AdjustmentLayerInfo subLayer = this.GetAdjustmentLayer(subNode as DictionaryNode, pathToImageDirectory);
					if (subLayer != null)
					{
						subLayers.Add(subLayer);
					}
				}
			}
			return subLayers;
		}

		private BitmapSource GetResourceImage(string infoImageName, string pathToImageDirectory, bool isAfterProcessing)
		{
			BitmapImage image = null;
			string afterProcessingPostfix = isAfterProcessing ? "_after" : "_before";
			// For example, "Grain" with isAfterProcessing true gives "Grain_after.jpg", which is
			// looked up as the assembly name, then pathToImageDirectory, then that file name.
			string imageName = infoImageName + afterProcessingPostfix + ".jpg";
			using (Stream streamReader = this.GetStreamReader(imageName, pathToImageDirectory))
			{
				// A missing resource yields a null stream and so a null image.
				if (streamReader != null)
				{
					image = new BitmapImage();
					image.BeginInit();
					image.CreateOptions = BitmapCreateOptions.IgnoreColorProfile;
					image.StreamSource = streamReader;
					// OnLoad decodes the whole stream during EndInit, which lets the using block
					// dispose it afterwards. Freeze then makes the image read-only and usable from
					// other threads.
					image.CacheOption = BitmapCacheOption.OnLoad;
					image.EndInit();
					image.Freeze();
				}
			}
			return image;
		}

		private Stream GetStreamReader(string fileName, string folder = ".Consts.Resources.")
		{
			Assembly assm = Assembly.GetExecutingAssembly();
			// Parts are joined by plain concatenation, so the folder must carry its own dots, as
			// the default ".Consts.Resources." does.
			string resourceName = assm.GetName().Name + folder + fileName;
			Stream streamReader = assm.GetManifestResourceStream(resourceName);
			return streamReader;
		}

		private FilterParserModel ParseEffectsParameters(DictionaryNode filterNode, Common.Infrastructure.Enums.Filters filterType)
		{
			FilterParserModel filterModel = new FilterParserModel(filterNode, filterType);
			// Each of the three variants is registered only when the parser produced data for it,
			// under its own EffectInfoTypeEnum value.
			if (filterModel.ExpandedFilterData != null)
			{
				FilterExpandedCollection.AddFilterExpandedData(filterType, filterModel.ExpandedFilterData, EffectInfoTypeEnum.Normal);
			}
			if (filterModel.ExpandedFilterDataRaw != null)
			{
				FilterExpandedCollection.AddFilterExpandedData(filterType, filterModel.ExpandedFilterDataRaw, EffectInfoTypeEnum.Raw);
			}
			if (filterModel.ExpandedFilterDataImg != null)
			{
				FilterExpandedCollection.AddFilterExpandedData(filterType, filterModel.ExpandedFilterDataImg, EffectInfoTypeEnum.Img);
			}
			return filterModel;
		}
	}
}
