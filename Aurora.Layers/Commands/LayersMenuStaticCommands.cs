/*
 * Exposes static Prism commands for the layers menu that rename, remove, enable or disable a
 * layer, or restore its blend mode after a preview. Each command resolves the layer from its
 * argument with a shared LayersMenuCommandUtilites and, except renaming, passes the layer's Id to
 * a shared LayerMenuCommandsModel. Both are set by the static constructor, which runs before any
 * static member is used, so they are ready by the time a command executes.
 */
using Aurora.Layers.Helpers;
using Aurora.Layers.Models;
using Prism.Commands;

namespace Aurora.Layers.Commands
{
    public class LayersMenuStaticCommands
    {
        private static LayerMenuCommandsModel _model;
        private static LayersMenuCommandUtilites _commandUtilites;

        static LayersMenuStaticCommands()
        {
            Init(LayersMenuHelper.LayerMenuCommandsModel);
        }
        
        /// <summary>
        /// Each property's backing field is the one named in its own expression, not the field
        /// declared just above it; a command is created on first read and that instance is returned
        /// afterwards.
        /// </summary>
        private static DelegateCommand<object> _returnToSelectedBlendModeCommand;
        public static DelegateCommand<object> RenameLayerCommand => _renameLayerCommand ?? (_renameLayerCommand = new DelegateCommand<object>(RenameLayerCommandExecute));

        private static DelegateCommand<object> _renameLayerCommand;
        public static DelegateCommand<object> ReturnToSelectedBlendModeCommand => _returnToSelectedBlendModeCommand ?? (_returnToSelectedBlendModeCommand = new DelegateCommand<object>(ReturnToSelectedBlendModeCommandExecute));

        private static DelegateCommand<object> _removeLayerCommand;
        public static DelegateCommand<object> DeleteLayerCommand => _removeLayerCommand ?? (_removeLayerCommand = new DelegateCommand<object>(RemoveLayerCommandExecute));

        private static DelegateCommand<object> _changeCurrentLayerEnabledCommand;
        public static DelegateCommand<object> ChangeLayerEnabledCommand => _changeCurrentLayerEnabledCommand ?? (_changeCurrentLayerEnabledCommand = new DelegateCommand<object>(ChangeCurrentLayerEnabledCommandExecute));

        private static void Init(LayerMenuCommandsModel model)
        {
            _model = model;
            _commandUtilites = new LayersMenuCommandUtilites();
        }

        /// <summary>
        /// Renaming only switches the view model into editing mode; the model is not called, and a
        /// locked layer or an unresolved argument changes nothing.
        /// </summary>
        private static void RenameLayerCommandExecute(object arg)
        {
            var viewModelFromArg = _commandUtilites.GetViewModelFromArg(arg);

            if(viewModelFromArg == null)
                return;

            if (viewModelFromArg.IsLocked)
                return;

            viewModelFromArg.IsEditing = true;
        }
        /// <summary>
        /// Uses GetLayerViewModel, so a bare command parameter object resolves to null and does
        /// nothing; there is no lock check, and the model receives the layer's current BlendMode.
        /// </summary>
        private static void ReturnToSelectedBlendModeCommandExecute(object arg)
        {
            var viewModel = _commandUtilites.GetLayerViewModel(arg);

            if (viewModel == null)
                return;

            _model.ReturnBlendModeAfterPreview(viewModel.Id, viewModel.BlendMode);
        }
        
        private static void RemoveLayerCommandExecute(object arg)
        {
            var viewModel = _commandUtilites.GetViewModelFromArg(arg);

            if(viewModel == null)
                return;

            // Locked layers are skipped before the model is reached, so the model only ever sees
            // Ids of unlocked layers.
            if (viewModel.IsLocked)
                return;

            _model.RemoveLayer(viewModel.Id);
        }

        private static void ChangeCurrentLayerEnabledCommandExecute(object arg)
        {
            var viewModel = _commandUtilites.GetViewModelFromArg(arg);

            if (viewModel == null)
                return;

            if (viewModel.IsLocked)
                return;

            _model.ChangeLayerEnabled(viewModel.Id);
        }
    }
}
