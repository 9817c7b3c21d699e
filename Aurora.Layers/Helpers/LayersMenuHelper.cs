using System;
using System.Linq;
using System.Windows.Input;
using Aurora.Layers.Commands;
using Aurora.Layers.Models;
using Common.Localizer.Helpers;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using CyraTo;

namespace Aurora.Layers.Helpers
{
    /// <summary>
    /// Builds the entries of the layer context menus. An entry's ItemData holds what its command
    /// needs: the layer (or layer list) view model, or the blend or mapping parameters that carry
    /// it. The menu commands all run on one shared model.
    /// </summary>
    public static class LayersMenuHelper
    {
        private static LayersMenuCommands _layerMenuCommands;

        public static LayerMenuCommandsModel LayerMenuCommandsModel { get; } = new LayerMenuCommandsModel();

        /// <summary>
        /// Built on first use, so the command mediators exist by then.
        /// </summary>
        public static LayersMenuCommands LayerMenuCommands
        {
            get { return _layerMenuCommands ?? (_layerMenuCommands = new LayersMenuCommands(LayerMenuCommandsModel)); }
        }

        public static CommonMenuItem CreateSeparator()
        {
            return new CommonMenuItem(null, MenuItemTypeEnum.Separator);
        }

        public static CommonMenuItem CreateSimpleMenuItem(string name, ICommand command, MenuItemTypeEnum menuItemType, object itemData)
        {
            return new CommonMenuItem(name, command, menuItemType) { ItemData = itemData };
        }

        public static CommonMenuItem CreateBlendModeMenuItem(object viewModel)
        {
            return CreateBlendModeMenuItem(MenuItemTypeEnum.Normal, viewModel);
        }

        /// <summary>
        /// One checkable entry per blend mode; BlendModeNone means no mode and gets none.
        /// </summary>
        public static CommonMenuItem CreateBlendModeMenuItem(MenuItemTypeEnum menuItemType, object viewModel)
        {
            CommonMenuItem menuItem = CreateSimpleMenuItem(TranslatorExtension.Translate("Blend Mode"), null, menuItemType, viewModel);
            menuItem.Children = Enum.GetValues(typeof(BlendModeEnum)).Cast<BlendModeEnum>()
                .Where(mode => mode != BlendModeEnum.BlendModeNone)
                .Select(mode => CreateSimpleMenuItem(TranslatorExtension.Translate(mode.ToString()),
                    LayerMenuCommands.BlendModeChangedCommand, MenuItemTypeEnum.CheckBox,
                    new MenuItemBlendModeCommandParameters(viewModel, mode)))
                .ToArray();
            return menuItem;
        }

        public static CommonMenuItem CreateImageMappingMenuItem(object viewModel)
        {
            return CreateImageMappingMenuItem(MenuItemTypeEnum.Normal, viewModel);
        }

        /// <summary>
        /// One checkable entry per image mapping mode.
        /// </summary>
        public static CommonMenuItem CreateImageMappingMenuItem(MenuItemTypeEnum menuItemType, object viewModel)
        {
            CommonMenuItem menuItem = CreateSimpleMenuItem(TranslatorExtension.Translate("Image Mapping"), null, menuItemType, viewModel);
            menuItem.Children = Enum.GetValues(typeof(ImageMappingModes)).Cast<ImageMappingModes>()
                .Select(mode => CreateSimpleMenuItem(TranslatorExtension.Translate(mode.ToString()),
                    LayerMenuCommands.SetImageMappingCommand, MenuItemTypeEnum.CheckBox,
                    new MenuItemImageMappingCommandParameter(viewModel, mode)))
                .ToArray();
            return menuItem;
        }

        /// <summary>
        /// The given entries (the show/hide mask entry) come first, then the mask commands.
        /// </summary>
        public static CommonMenuItem CreateMaskMenuItem(object viewModel, params CommonMenuItem[] menuItems)
        {
            CommonMenuItem menuItem = CreateSimpleMenuItem(TranslatorExtension.Translate("Mask"), null, MenuItemTypeEnum.Normal, viewModel);
            menuItem.Children = menuItems.Concat(new[]
            {
                CreateSeparator(),
                CreateSimpleMenuItem(TranslatorExtension.Translate("Fill"), LayerMenuCommands.FillMaskCommand, MenuItemTypeEnum.Normal, viewModel),
                CreateSimpleMenuItem(TranslatorExtension.Translate("Invert"), LayerMenuCommands.InvertMaskCommand, MenuItemTypeEnum.Normal, viewModel),
                CreateSimpleMenuItem(TranslatorExtension.Translate("Clear"), LayerMenuCommands.ClearMaskCommand, MenuItemTypeEnum.Normal, viewModel),
                CreateSeparator(),
                CreateSimpleMenuItem(TranslatorExtension.Translate("Copy"), LayerMenuCommands.CopyMaskCommand, MenuItemTypeEnum.Normal, viewModel),
                CreateSimpleMenuItem(TranslatorExtension.Translate("Paste"), LayerMenuCommands.PasteMaskCommand, MenuItemTypeEnum.Normal, viewModel),
            }).ToArray();
            return menuItem;
        }
    }
}
