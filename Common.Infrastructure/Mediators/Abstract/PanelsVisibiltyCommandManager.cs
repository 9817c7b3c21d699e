/*
 * Abstract set of commands that toggle the visibility of panels and overlays, including the three
 * HSL channel views, plus a background change that carries a SolidColorBrush. The setters are
 * protected, so only derived classes assign the mediators.
 */
using Common.Infrastructure.Mediators.Base;
using System.Windows.Media;

namespace Common.Infrastructure.Mediators.Abstract
{
    public abstract class PanelsVisibiltyCommandManager
    {
        public abstract CommandMediator PanelsVisibilityChange { get; protected set; }
        public abstract CommandMediator PresetsPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator RightPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator LeftPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator LayersPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator HistoharmPanelVisibilityChange { get; protected set; }
        public abstract CommandMediator ImageInfoVisibilityChange { get; protected set; }
        public abstract CommandMediator HSLSetHueVisible { get; protected set; }
        public abstract CommandMediator HSLSetSaturationVisible { get; protected set; }
        public abstract CommandMediator HSLSetLuminanceVisible { get; protected set; }
        /// <summary>
        /// The brush parameter passes through the mediator's Execute to whatever action the
        /// implementation assigns.
        /// </summary>
        public abstract ParametricCommandMediator<SolidColorBrush> ChangeBackground { get; protected set; }
    }
}
