/*
 * Exposes the layer menu's actions as lazily created Prism commands for a view to bind. The blend
 * and mapping commands take one argument, and the utilities object reads both a mode and a
 * LayerViewModel from it. An undefined mode or a missing view model ends the command silently;
 * otherwise the change goes to the shared model. The mask commands forward to the mask commands
 * held by the mediator container, which the constructor resolves once. Adding an image layer runs
 * a file dialog before the model is called.
 */
using Aurora.Layers.Models;
using Aurora.Layers.ViewModels;
using Aurora.UpgradeDialog;
using Common.Infrastructure.Common;
using Common.Infrastructure.Mediators;
using CyraTo;
using Prism.Commands;
using System;

namespace Aurora.Layers.Commands
{
    public class LayersMenuCommands
    {
        /// <summary>
        /// Static, so each construction replaces the model that the commands of every existing
        /// instance call into.
        /// </summary>
        private static LayerMenuCommandsModel _model;
        private LayersMenuCommandUtilites _commandUtilites;
        /// <summary>
        /// Set only in Init; the mask command getters read it, so they rely on the constructor
        /// having run.
        /// </summary>
        private ICommonCommandMediatorContainer _mediatorContainer;

        private DelegateCommand<object> _duplicateLayerCommand;

        public DelegateCommand<object> DuplicateLayerCommand
        {
            get
            {
                // The command is created on the first get and then reused, so every binding shares
                // one instance.
                return _duplicateLayerCommand ??
                    (_duplicateLayerCommand = new DelegateCommand<object>(DuplicateLayerExecuted));
            }
        }

        private DelegateCommand<object> _blendModeChangedCommand;

        public DelegateCommand<object> BlendModeChangedCommand
        {
            get
            {
                return _blendModeChangedCommand ??
                    (_blendModeChangedCommand = new DelegateCommand<object>(BlendModeChangedCommandExecute));
            }
        }

        private DelegateCommand<object> _previewBlendCommandExecute;

        public DelegateCommand<object> PreviewBlendCommand
        {
            get
            {
                return _previewBlendCommandExecute ??
                    (_previewBlendCommandExecute = new DelegateCommand<object>(PreviewBlendCommandExecute));
            }
        }

        private DelegateCommand<object> _setImageMappingCommand;

        public DelegateCommand<object> SetImageMappingCommand
        {
            get
            {
                return _setImageMappingCommand ??
                    (_setImageMappingCommand = new DelegateCommand<object>(SetImageMappingCommandExecute));
            }
        }

        private DelegateCommand _fillMaskCommand;
        private DelegateCommand _invertMaskCommand;
        private DelegateCommand _clearMaskCommand;
        private DelegateCommand _copyMaskCommand;
        private DelegateCommand _pasteMaskCommand;

        /// <summary>
        /// The mask entries of the layer menus; each runs the shared mask command of the same name
        /// and asks it whether it can run.
        /// </summary>
        public DelegateCommand FillMaskCommand
        {
            get
            {
                return _fillMaskCommand ??
                    (_fillMaskCommand = new DelegateCommand(() => _mediatorContainer.MaskCommands.FillMask.Execute(),
                        _mediatorContainer.MaskCommands.FillMask.CanExecute));
            }
        }

        public DelegateCommand InvertMaskCommand
        {
            get
            {
                return _invertMaskCommand ??
                    (_invertMaskCommand = new DelegateCommand(() => _mediatorContainer.MaskCommands.InvertMask.Execute(),
                        _mediatorContainer.MaskCommands.InvertMask.CanExecute));
            }
        }

        public DelegateCommand ClearMaskCommand
        {
            get
            {
                return _clearMaskCommand ??
                    (_clearMaskCommand = new DelegateCommand(() => _mediatorContainer.MaskCommands.ClearMask.Execute(),
                        _mediatorContainer.MaskCommands.ClearMask.CanExecute));
            }
        }

        public DelegateCommand CopyMaskCommand
        {
            get
            {
                return _copyMaskCommand ??
                    (_copyMaskCommand = new DelegateCommand(() => _mediatorContainer.MaskCommands.CopyMask.Execute(),
                        _mediatorContainer.MaskCommands.CopyMask.CanExecute));
            }
        }

        public DelegateCommand PasteMaskCommand
        {
            get
            {
                return _pasteMaskCommand ??
                    (_pasteMaskCommand = new DelegateCommand(() => _mediatorContainer.MaskCommands.PasteMask.Execute(),
                        _mediatorContainer.MaskCommands.PasteMask.CanExecute));
            }
        }

        private DelegateCommand _addLayerCommand;

        public DelegateCommand AddAdjustmentLayerCommand
        {
            get
            {
                return _addLayerCommand ?? 
                    (_addLayerCommand = new DelegateCommand(AddAdjustmentLayerCommandExecute));
            }
        }

        private DelegateCommand _addImageLayerCommand;

        public DelegateCommand AddImageLayerCommand
        {
            get
            {
                return _addImageLayerCommand ??
                    (_addImageLayerCommand = new DelegateCommand(AddImageLayerCommandExecute));
            }
        }

        public LayersMenuCommands(LayerMenuCommandsModel model)
        {
            Init(model);
        }

        private void Init(LayerMenuCommandsModel model)
        {
            _model = model;
            _commandUtilites = new LayersMenuCommandUtilites();
            // Taken from the container's singleton instance, so all menus see the same mask
            // commands.
            _mediatorContainer = CommandMediatorContainer.
            Instance.GetMediator<ICommonCommandMediatorContainer>();
        }

        private void AddAdjustmentLayerCommandExecute()
        {
            _model.AddAdjustmentLayer();
        }

        private void AddImageLayerCommandExecute()
        {
            var dialog = OpenFileDialogHelper.CreateOpenFileDialog();
            // A cancelled or closed dialog adds nothing.
            if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }
            // When this call returns true the layer is not added, and the raw handling is left to
            // the dialog.
            if (Dialog.ShowRawIfNecessary(dialog.FileName))
            {
                return;
            }

            _model.AddImageLayer(dialog.FileName);
        }

        private void DuplicateLayerExecuted(object arg)
        {
        }

        private void PreviewBlendCommandExecute(object arg)
        {
            // Both values come from the same argument, so one bound parameter must carry the mode
            // and the layer.
            var blendMode = _commandUtilites.GetBlendModeFromArg(arg);
            var viewModel = _commandUtilites.GetViewModelFromArg(arg);
            if (viewModel == null)
            {
                return;
            }
            // Rejects values outside BlendModeEnum, such as an integer cast to the enum with no
            // matching member.
            if (!Enum.IsDefined(typeof(BlendModeEnum), blendMode))
            {
                return;
            }
            // Only the model is told; the view model's BlendMode is left unchanged, so the preview
            // does not alter the layer's stored mode.
            _model.PreviewBlendMode(viewModel.Id, blendMode);
        }

        private void BlendModeChangedCommandExecute(object arg)
        {
            var blendMode = _commandUtilites.GetBlendModeFromArg(arg);
            var viewModel = _commandUtilites.GetViewModelFromArg(arg);
            if (viewModel == null)
            {
                return;
            }
            if (!Enum.IsDefined(typeof(BlendModeEnum), blendMode))
            {
                return;
            }
            // Choosing the mode the layer already has makes no model call, which avoids a
            // redundant update.
            if (viewModel.BlendMode == blendMode)
            {
                return;
            }
            // The view model is assigned first, and its value is then passed to the model, so both
            // hold the same mode.
            viewModel.BlendMode = blendMode;
            _model.SetBlendMode(viewModel.Id, viewModel.BlendMode);
        }

        private void SetImageMappingCommandExecute(object arg)
        {
            // A mapping read from the argument is used only if ImageMappingModes defines it; an
            // undefined value returns before any change.
            ImageMappingModes mapping = _commandUtilites.GetImageMappingModeFromArg(arg);
            LayerViewModel viewModel = _commandUtilites.GetViewModelFromArg(arg);
            if (viewModel == null)
            {
                return;
            }
            if (!Enum.IsDefined(typeof(ImageMappingModes), mapping))
            {
                return;
            }
            SetImageMapping(mapping, viewModel);
        }

        /// <summary>
        /// Unlike the blend mode path, this method does not assign the view model's ImageMapping.
        /// </summary>
        private void SetImageMapping(ImageMappingModes mode, LayerViewModel viewModel)
        {
            // If the layer already uses the requested mode, the method returns with no model call
            // and no refresh.
            if (viewModel.ImageMapping == mode)
            {
                return;
            }
            _model.SetImageMappingMode(viewModel.Id, mode);
            // Runs after the model has changed, so the view model refreshes against the new
            // mapping.
            viewModel.UpdateSelectionImageMapping();
        }
    }
}
