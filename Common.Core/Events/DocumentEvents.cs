/*
 * Declares the Prism event types for document, layer and filter changes. Each class is only a key
 * for IEventAggregator.GetEvent, and it fixes the payload type that publishers and subscribers
 * must share. Classes derived from the non-generic PubSubEvent carry no data, so subscribers must
 * read any state they need from elsewhere.
 */
using Common.Core.DataModels.Filters;
using Common.Core.DataModels.Parameters;
using Common.Core.Interfaces;
using Common.Core.Interfaces.Filters;
using Prism.Events;
using Common.Core.DataModels;

namespace Common.Core.Events
{
	namespace DocumentEvents
	{
		/// <summary>
		/// Published by UIController.RaiseCurrentDocumentChanged.
		/// </summary>
		public class NewDocumentCreated : PubSubEvent<IImageDocument>
		{
		}

		public class RenderStarted : PubSubEvent
		{
		}

		public class LoadNewGroup : PubSubEvent
		{
		}

		public class RenderFinished : PubSubEvent
		{
		}

		public class CurrentLayerChanged : PubSubEvent<ILayer>
		{
		}

		public class CurrentLayoutChanged : PubSubEvent<ILayout>
		{
		}

		public class CurrentFilterChanged : PubSubEvent<IFilterDTO>
		{
		}

		public class LayerAdded : PubSubEvent<LayerAddedParameters>
		{
		}

		public class FiltersInLayerChanged : PubSubEvent<ILayer>
		{
		}

		/// <summary>
		/// Carries only the removed layer's id; LayerPreviewImageChanged likewise carries only an
		/// id.
		/// </summary>
		public class LayerRemoved : PubSubEvent<uint>
		{
		}

		public class LayerMoved : PubSubEvent<LayerMovedParameters>
		{
		}

		public class LayerEnabledChanged : PubSubEvent<ILayer>
		{
		}

		public class FiltersAmountChanged : PubSubEvent<FiltersAmountChangedParameters>
		{
		}

		public class LayerOpacityChanged : PubSubEvent<LayerOpacityChangedParameters>
		{
		}

		public class LayerBlendModeChanged : PubSubEvent<LayerBlendModeChangedParameters>
		{
		}

		/// <summary>
		/// Shares MaskChangedParameters with FilterMaskChanged; the event type, not the payload,
		/// says whether the id is a layer id or a filter id.
		/// </summary>
		public class LayerMaskChanged : PubSubEvent<MaskChangedParameters>
		{
		}

		public class LayerPreviewImageChanged : PubSubEvent<uint>
		{
		}

		public class FilterAdded : PubSubEvent<FilterAddedParameters>
		{
		}

		public class FilterRemoved : PubSubEvent<FilterRemovedParameters>
		{
		}

		public class FilterUpdated : PubSubEvent<FilterUpdatedParameters>
		{
		}

		public class EffectUpdated : PubSubEvent<EffectUpdatedParameters>
		{
		}

		public class FilterChanged : PubSubEvent<FilterChangedParameters>
		{
		}

		public class FilterMoved : PubSubEvent<FilterMovedParameters>
		{
		}

		public class FilterMaskChanged : PubSubEvent<MaskChangedParameters>
		{
		}

		public class FiltersGroupChanged : PubSubEvent<FiltersGroupChangedParameters>
		{
		}

		public class PresetsPreviewUpdated : PubSubEvent
		{ }

		public class PresetAdded : PubSubEvent<PresetAddedParamters>
		{ }

		public class UpdatePresetPreview : PubSubEvent<PresetUpdatePreviewParameters>
		{ }

		/// <summary>
		/// UIController.RaiseDocumentContentChanged skips this event while a document is loading.
		/// </summary>
		public class DocumentContentChangedEvent : PubSubEvent
		{
		}

		/// <summary>
		/// The payload is the filter id passed to UIController.RaiseReinitBrush.
		/// </summary>
		public class ReinitBrush : PubSubEvent<uint>
		{
		}

		public class DodgeBurnLayerFilterChanged : PubSubEvent<DodgeBurnLayerFilterChangedParameters>
		{
		}

		public class SunLightRaysFilterChanged : PubSubEvent<SunLightRaysFilterChangedParameters>
		{
		}

		public class PickerFilterChanged : PubSubEvent<IFilterDTO>
		{ }
		public class ShowMask : PubSubEvent<bool>
		{
		}

		public class DevelopParametersChanged : PubSubEvent<DevelopParametersChangedParameters>
		{
		}

		public class ImageLoadStateChanged : PubSubEvent<ImageLoadState>
		{
		}
		public class LayerNameChanged : PubSubEvent<LayerNameChangedParameters>
		{ }
	}
}
