/*
 * Keeps the on/off state of the three right-side windows (layers, histogram, image info) for
 * binding, and passes each real change to RightPanelModel, which publishes it as an event.
 * Construction creates the model, turns all three windows on, then hands three toggle methods to
 * shared panel-visibility commands, so outside commands flip the same properties the view binds
 * to. Every change goes through the property setters, which store the field, publish through the
 * model and raise a change notification, in that order. A separate read-only flag reports whether
 * the layers window is permitted at all.
 */
using System.Linq.Expressions;
using Aurora.RightPanel.Models;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Enums;
using Common.MVVM;

namespace Aurora.RightPanel.ViewModels
{
    /// <summary>
    /// ViewModel правой половины
    /// </summary>
    public class RightPanelViewModel : ObservableItem
    {
        private RightPanelModel _rightPanelModel;

        //видимость окна слоев
        private bool _layersIsVisible;
        /// <summary>
        /// видимость окна Гистрограммы
        /// </summary>
        private bool _histogramIsVisible;
        /// <summary>
        /// видимость окна Инфо об изображении
        /// </summary>
        private bool _imageInfoIsVisible;

        public RightPanelViewModel()
        {
            Init();
        }

        /// <summary>
        /// Показано ли окно со слоями
        /// </summary>
        public bool IsLayersVisible
        {
            // Computed from the permission check on each read, not from _layersIsVisible; bindings
            // see a new value only when a change notification is raised for it.
            get { return ApplicationHelper.Instance.IsEnabled(PermissionEnum.LayersPanelAvailable); }
        }

        #region Видимость панелей

        /// <summary>
        /// Окно со слоями видимо?
        /// </summary>
        public bool LayersIsVisible
        {
            get { return _layersIsVisible; }
            set
            {
                // Equal values return early, so assigning the current value neither publishes an
                // event nor notifies bindings; setting true twice publishes once.
                if (_layersIsVisible != value)
                {
                    _layersIsVisible = value;
                    _rightPanelModel.LayersVisibilityChanged(value);
                    RaisePropertyChanged(() => LayersIsVisible);
                }
            }
        }

        /// <summary>
        /// Окно Гистограммы видимо?
        /// </summary>
        public bool HistogramIsVisible
        {
            get { return _histogramIsVisible; }
            set
            {
                if (_histogramIsVisible != value)
                {
                    _histogramIsVisible = value;
                    _rightPanelModel.HistogramVisibilityChanged(value);
                    RaisePropertyChanged(() => HistogramIsVisible);
                }
            }
        }

        /// <summary>
        /// Окно Инфо об изображении видимо?
        /// </summary>
        public bool ImageInfoIsVisible
        {
            get { return _imageInfoIsVisible; }
            set
            {
                if (_imageInfoIsVisible != value)
                {
                    _imageInfoIsVisible = value;
                    _rightPanelModel.ImageInfoVisibilityChanged(value);
                    RaisePropertyChanged(() => ImageInfoIsVisible);
                }
            }
        }

        #endregion

        /// <summary>
        /// Инициализация
        /// </summary>
        private void Init()
        {
            // Must come before SetDefaultPanelVisible, whose setters call into the model without a
            // null check.
            _rightPanelModel = new RightPanelModel();

            SetDefaultPanelVisible();

            // The permission flag has no setter, so this one notification lets bindings read it
            // after construction.
            RaisePropertyChanged(() => IsLayersVisible);

            InitCommandMediators();
        }

        private void InitCommandMediators()
        {
            ICommonCommandMediatorContainer mediator = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>();

            // Each command's action is this view model's toggle method, so running the command
            // from elsewhere flips the matching property.
            mediator.PanelsVisibilityCommands.LayersPanelVisibilityChange.ActionExecute=ChangeLayersPanelVisibility;
            mediator.PanelsVisibilityCommands.HistoharmPanelVisibilityChange.ActionExecute=ChangeHistogramVisibility;
            mediator.PanelsVisibilityCommands.ImageInfoVisibilityChange.ActionExecute = ChangeImageInfoVisibility;
        }

        /// <summary>
        /// Показать все правые панели
        /// </summary>
        public void SetDefaultPanelVisible()
        {
            // The fields start false, so on the first call each setter passes its guard, publishes
            // true and notifies bindings.
            HistogramIsVisible = true;
            ImageInfoIsVisible = true;
            LayersIsVisible = true;

            // These publish true directly, so subscribers receive it even when a flag was already
            // true and its setter sent nothing.
            _rightPanelModel.ImageInfoVisibilityChanged(true);
            _rightPanelModel.HistogramVisibilityChanged(true);
            _rightPanelModel.LayersVisibilityChanged(true);
        }

        #region Обработчики событий модели

        /// <summary>
        /// Изменилась видимость инфо об изображении
        /// </summary>
        private void OnRightPanelModelImageInfoVisibilityChanged(bool isVisible)
        {
            ImageInfoIsVisible = isVisible;
        }

        /// <summary>
        /// Изменилась видимость панели со слоями
        /// </summary>
        private void OnRightPanelModelLayersVisibilityChanged(bool isVisible)
        {
            LayersIsVisible = isVisible;
        }

        /// <summary>
        /// Изменилась видимость гистограммы
        /// </summary>
        private void OnRightPanelModelHistogramVisibilityChanged(bool isVisible)
        {
            HistogramIsVisible = isVisible;
        }

        /// <summary>
        /// смена видимости панели слоев
        /// </summary>
        private void ChangeLayersPanelVisibility()
        {
            // Goes through the setter, so a toggle from true to false publishes false and updates
            // bindings like any other change.
            LayersIsVisible = !LayersIsVisible;
        }

        /// <summary>
        /// смена видимости панели гистограммы
        /// </summary>
        private void ChangeHistogramVisibility()
        {
            HistogramIsVisible = !HistogramIsVisible;
        }

        /// <summary>
        /// смена видимости панели инфо об изображении
        /// </summary>
        private void ChangeImageInfoVisibility()
        {
            ImageInfoIsVisible = !ImageInfoIsVisible;
        }

        #endregion
    }
}
