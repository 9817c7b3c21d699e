/*
 * Supplies the command mediators that toggle the program's panels, the HSL hue, saturation and
 * luminance views, and the background brush, by overriding members of
 * PanelsVisibiltyCommandManager. Each getter creates its mediator on first read and caches it in a
 * private field, so later reads on the same instance share one object. Protected setters allow a
 * derived class to replace a mediator, and after a null assignment the next read makes a new one.
 * Unlike the modes manager this class has a public default constructor.
 */
using Common.Infrastructure.Mediators.Abstract;
using Common.Infrastructure.Mediators.Base;

namespace Aurora.Core.Logics.Modes
{
    public class AuroraPanelsVisibilityCommandManager : PanelsVisibiltyCommandManager
    {
        private CommandMediator _panelsVisibility;
        /// <summary>
        /// The field is null until first read, then holds the shared mediator for overall panel
        /// visibility.
        /// </summary>
        public override CommandMediator PanelsVisibilityChange
        {
            get { return _panelsVisibility ?? (_panelsVisibility = new CommandMediator()); }
            protected set { _panelsVisibility = value; }
        }

        private CommandMediator _presetsVisibility;
        public override CommandMediator PresetsPanelVisibilityChange
        {
            get { return _presetsVisibility ?? (_presetsVisibility = new CommandMediator()); }
            protected set { _presetsVisibility = value; }
        }

        private CommandMediator _leftPanelVisibility;
        public override CommandMediator LeftPanelVisibilityChange
        {
            get { return _leftPanelVisibility ?? (_leftPanelVisibility = new CommandMediator()); }
            protected set { _leftPanelVisibility = value; }
        }

        private CommandMediator _rightPanelVisibility;
        public override CommandMediator RightPanelVisibilityChange
        {
            get { return _rightPanelVisibility ?? (_rightPanelVisibility = new CommandMediator()); }
            protected set { _rightPanelVisibility = value; }
        }

        private CommandMediator _layersPanelVisibility;
        public override CommandMediator LayersPanelVisibilityChange
        {
            get { return _layersPanelVisibility ?? (_layersPanelVisibility = new CommandMediator()); }
            protected set { _layersPanelVisibility = value; }
        }

        private CommandMediator _histogramPanelVisibility;
        /// <summary>
        /// Backed by _histogramPanelVisibility, and lazily created like the other panel toggles.
        /// </summary>
        public override CommandMediator HistoharmPanelVisibilityChange
        {
            get { return _histogramPanelVisibility ?? (_histogramPanelVisibility = new CommandMediator()); }
            protected set { _histogramPanelVisibility = value; }
        }
        private CommandMediator _imageinfoVisibility;

        public override CommandMediator ImageInfoVisibilityChange
        {
            get { return _imageinfoVisibility ?? (_imageinfoVisibility = new CommandMediator()); }
            protected set { _imageinfoVisibility = value; }
        }

        private CommandMediator _hslSetHueVisible;

        /// <summary>
        /// Hue, saturation and luminance each have their own mediator, so a handler listening to
        /// one does not receive the other two.
        /// </summary>
        public override CommandMediator HSLSetHueVisible
        {
            get { return _hslSetHueVisible ?? (_hslSetHueVisible = new CommandMediator()); }
            protected set { _hslSetHueVisible = value; }
        }

        private CommandMediator _hslSetSaturationVisible;

        public override CommandMediator HSLSetSaturationVisible
        {
            get { return _hslSetSaturationVisible ?? (_hslSetSaturationVisible = new CommandMediator()); }
            protected set { _hslSetSaturationVisible = value; }
        }

        private CommandMediator _hslSetLuminanceVisible;

        public override CommandMediator HSLSetLuminanceVisible
        {
            get { return _hslSetLuminanceVisible ?? (_hslSetLuminanceVisible = new CommandMediator()); }
            protected set { _hslSetLuminanceVisible = value; }
        }
        /// <summary>
        /// The parametric mediator carries a WPF SolidColorBrush as its argument, so the chosen
        /// background colour travels with the command.
        /// </summary>
        private ParametricCommandMediator<System.Windows.Media.SolidColorBrush> _changeBackground;

        public override ParametricCommandMediator<System.Windows.Media.SolidColorBrush> ChangeBackground
        {
            // Created on first read; later reads return the same instance until a setter replaces
            // it.
            get { return _changeBackground ?? (_changeBackground = new ParametricCommandMediator<System.Windows.Media.SolidColorBrush>()); }
            protected set { _changeBackground = value; }
        }
    }
}
