/*
 * Resolves the layer view model, blend mode or image mapping mode carried by a command argument.
 * The argument may be a view model, a menu item whose ItemData holds the value, or a command
 * parameter object wrapping a view model. GetViewModelFromArg, GetLayerViewModel and
 * GetViewModelFromItemData call one another, unwrapping one level per call until a LayerViewModel
 * or LayersViewModel is reached. The mode getters check the argument itself first and then a menu
 * item's ItemData.
 */
using Aurora.Layers.DataModels;
using Aurora.Layers.ViewModels;
using Common.MVVM.DataModels;
using CyraTo;

namespace Aurora.Layers.Commands
{
    public class LayersMenuCommandUtilites
    {
        /// <summary>
        /// Unlike GetLayerViewModel, this also accepts the two command parameter objects directly
        /// and unwraps their ViewModel; any other argument, including null, gives null.
        /// </summary>
        public LayerViewModel GetViewModelFromArg(object arg)
        {
            switch (arg)
            {
                case LayerViewModel layerViewModel:
                    return layerViewModel;

                case LayersViewModel layersViewModel:
                    // A LayersViewModel resolves to its CurrentLayer, so an argument for the whole
                    // list yields the current layer.
                    return layersViewModel.CurrentLayer;

                case MenuItemBlendModeCommandParameters menuItemBlendModeCommandParameters:
                    return GetLayerViewModel(menuItemBlendModeCommandParameters.ViewModel);

                case MenuItemImageMappingCommandParameter menuItemImageMappingCommandParameter:
                    return GetLayerViewModel(menuItemImageMappingCommandParameter.ViewModel);

                case CommonMenuItem commonMenuItem:
                    return GetLayerViewModel(commonMenuItem);

                default:
                    return null;
            }
        }

        /// <summary>
        /// Accepts view models and menu items but not command parameter objects directly. A menu
        /// item's ItemData goes to GetViewModelFromItemData, which may hand a parameter's ViewModel
        /// back here, so a menu item holding blend parameters whose ViewModel is a LayersViewModel
        /// resolves to that list's CurrentLayer.
        /// </summary>
        public LayerViewModel GetLayerViewModel(object itemData)
        {
            switch (itemData)
            {
                case LayerViewModel layerViewModel:
                    return layerViewModel;

                case LayersViewModel layersViewModel:
                    return layersViewModel.CurrentLayer;

                case CommonMenuItem commonMenuItem:
                    return GetViewModelFromItemData(commonMenuItem.ItemData);

                default:
                    return null;
            }
        }

        /// <summary>
        /// With no mode on the argument or on a menu item's ItemData, returns
        /// default(BlendModeEnum), the enum's zero value, which callers cannot tell apart from a
        /// real zero member.
        /// </summary>
        public BlendModeEnum GetBlendModeFromArg(object arg)
        {
            var blendModeEnum = GetBlendModeFromItemData(arg);

            if (blendModeEnum.HasValue)
                return blendModeEnum.Value;

            if (arg is CommonMenuItem commonMenuItem)
                blendModeEnum = GetBlendModeFromItemData(commonMenuItem.ItemData);

            if (blendModeEnum.HasValue)
                return blendModeEnum.Value;

            return default(BlendModeEnum);
        }

        /// <summary>
        /// Static, unlike its neighbours; only MenuItemBlendModeCommandParameters carry a blend
        /// mode, and any other value, including null, gives null.
        /// </summary>
        public static BlendModeEnum? GetBlendModeFromItemData(object itemData)
        {
            if (itemData is MenuItemBlendModeCommandParameters commandParameters)
                return commandParameters.BlendMode;

            return null;
        }

        /// <summary>
        /// Looks for a mapping mode on the argument itself first, then on a menu item's ItemData;
        /// when neither has one, the enum default is returned.
        /// </summary>
        public ImageMappingModes GetImageMappingModeFromArg(object arg)
        {
            var directMode = GetImageMappingFromItemData(arg);
            if (directMode.HasValue)
                return directMode.Value;

            if (arg is CommonMenuItem commonMenuItem)
            {
                var blendModeEnum = GetImageMappingFromItemData(commonMenuItem.ItemData);
                if (blendModeEnum.HasValue)
                    return blendModeEnum.Value;
            }

            return default(ImageMappingModes);
        }

        /// <summary>
        /// Null for anything that is not a MenuItemImageMappingCommandParameter, which tells
        /// GetImageMappingModeFromArg to try the next source.
        /// </summary>
        public ImageMappingModes? GetImageMappingFromItemData(object itemData)
        {
            if (itemData is MenuItemImageMappingCommandParameter commandParameters)
                return commandParameters.Mode;

            return null;
        }

        /// <summary>
        /// Parameter objects are matched before view models; their ViewModel goes back through
        /// GetLayerViewModel, so it may itself be a view model or a further menu item.
        /// </summary>
        public LayerViewModel GetViewModelFromItemData(object itemData)
        {
            switch (itemData)
            {
                case MenuItemBlendModeCommandParameters commandParameters:
                    return GetLayerViewModel(commandParameters.ViewModel);

                case MenuItemImageMappingCommandParameter imageMappingCommandParameter:
                    return GetLayerViewModel(imageMappingCommandParameter.ViewModel);

                case LayerViewModel layerViewModel:
                    return layerViewModel;

                case LayersViewModel layersViewModel:
                    return layersViewModel.CurrentLayer;

                default:
                    return null;
            }
        }
    }
}
