using System.Windows;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Mediators.Abstract;
using CyraTo;

namespace Common.Brush.Models
{
    /// <summary>
    /// The brush module: paints the mask of the current layout through the document's brush
    /// service, as DodgeBurnModel does for its filter. The brush is usable between NavigateTo with
    /// a document and NavigateFrom.
    /// </summary>
    public class BrushMaskModel
    {
        protected IImageDocument _imageDocument;
        private RadialGradientSettingWrapper _radialSetting;

        /// <summary>
        /// Enter in Brush and Radial (BrushDone, RadialDone) goes back to the editing module;
        /// leaving this module keeps the strokes.
        /// </summary>
        public BrushMaskModel()
        {
            ModesCommandManager modesCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;
            modesCommands.BrushDone.ActionExecute = modesCommands.RadialDone.ActionExecute = () => NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.Workspace);
        }

        public virtual void NavigateTo(IImageDocument document)
        {
            _imageDocument = document;

            if (_imageDocument == null)
                return;

            _imageDocument.BrushService.CreateMiplBrushController(_imageDocument.LayersManager.CurrentLayout);
        }

        /// <summary>
        /// Frees the brush and saves its strokes as one history step.
        /// </summary>
        public virtual void NavigateFrom()
        {
            if (_imageDocument == null)
                return;

            _imageDocument.BrushService.FreeResources();
            _imageDocument.BrushService.SaveBrush();
            _imageDocument = null;
        }

        public void SetBrushSettings(BrushSettingWrapper brushSetting)
        {
            _imageDocument.BrushService.SetBrushSetting(brushSetting);
        }

        public void StartStroke()
        {
            _imageDocument.BrushService.StartBrush();
        }

        public void Stroke(Point point)
        {
            _imageDocument.BrushService.Stroke(point);
        }

        /// <summary>
        /// The layer mask is refreshed once the stroke ends, so the finished stroke shows.
        /// </summary>
        public void StopStroke()
        {
            _imageDocument.BrushService.FinishBrush();
            _imageDocument.LayersManager.LayerMaskUpdate(_imageDocument.BrushService.IDLayer, false);
        }

        /// <summary>
        /// A drag in module Radial: the press gives the centre, the pointer's distance from it the
        /// outer radius. The gradient is previewed while dragging and applied on release.
        /// </summary>
        public void StartRadial(Point point)
        {
            _radialSetting = new RadialGradientSettingWrapper { CenterPoint = point, AxesAspectRatio = 1f };
            _imageDocument.BrushService.StartBrush();
        }

        public void DragRadial(Point point)
        {
            _radialSetting.OuterRadius = (float)(point - _radialSetting.CenterPoint).Length;
            _imageDocument.BrushService.ApplyRadialGradient(_radialSetting, true);
        }

        public void StopRadial()
        {
            _imageDocument.BrushService.ApplyRadialGradient(_radialSetting, false);
            _imageDocument.BrushService.FinishBrush();
            _imageDocument.BrushService.SaveRadialGradient();
            _imageDocument.LayersManager.LayerMaskUpdate(_imageDocument.BrushService.IDLayer, false);
        }
    }
}
