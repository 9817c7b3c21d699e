/*
 * Wraps a BrushManager so that brush, mask and gradient operations on one layout can be driven
 * from the UI. It adds History steps for finished strokes and applied gradients. Most calls
 * forward straight to the manager. The service itself tracks only the layout name used in step
 * labels and whether any stroke happened since the controller was last created. A typical sequence
 * creates the controller, applies settings and mode, calls StartBrush, calls Stroke repeatedly,
 * then FinishBrush and finally SaveBrush.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Models.FlipRotate;
using Common.Localizer.Helpers;
using CyraTo;
using System.Windows;

namespace Common.Core.Services
{
    public class BrushService
    {
        /// <summary>
        /// Shared undo history; only the Save methods add steps to it, while the forwarding calls
        /// never do.
        /// </summary>
        private History _history;

        private BrushManager _brushManager;

        /// <summary>
        /// Layout name used in step labels; only the ILayout overload of CreateMiplBrushController
        /// sets it.
        /// </summary>
        private string _layoutName;

        /// <summary>
        /// Becomes true on the first Stroke after a controller is created, and gates SaveBrush so
        /// that a session without strokes adds no step.
        /// </summary>
        private bool _isStroke;

        public uint IDLayer { get => this._brushManager.IDLayer; }

        public BrushService(History history, BrushManager brushManager)
        {
            _history = history;
            _brushManager = brushManager;
        }

        public void BeginUpdate()
        {
            _brushManager.BeginUpdate();
        }

        public void EndUpdate()
        {
            _brushManager.EndUpdate();
        }

        public void CreateMiplBrushController(ILayout layout)
        {
            _isStroke = false;
            _layoutName = layout.Name;
            _brushManager.CreateMiplBrushController(layout.ID);
        }

        /// <summary>
        /// Resets the stroke flag but leaves _layoutName as it was, so later step labels use the
        /// name last stored by the ILayout overload; if that overload never ran the name is null,
        /// which string.Format renders as an empty slot.
        /// </summary>
        public void CreateMiplBrushController(uint layoutID)
        {
            _isStroke = false;
            _brushManager.CreateMiplBrushController(layoutID);
        }

        public void SetBrushSetting(BrushSettingWrapper brushSetting)
        {
            _brushManager.SetBrushSetting(brushSetting);
        }

        public void SetMaskSetting(MaskSettingWrapper maskSetting)
        {
            _brushManager.SetMaskSetting(maskSetting);
        }

        public void ForceDensityFeatherApplying()
        {
            _brushManager.ForceDensityFeatherApplying();
        }

        public void SetBrushMode(BrushModeEnum brushMode)
        {
            _brushManager.SetBrushMode(brushMode);
        }

        public void StartBrush()
        {
            _brushManager.StartBrush();
        }

        public void FinishBrush()
        {
            _brushManager.FinishBrush();
        }

        public void SaveLinearGradient()
        {
            // Records a step without checking _isStroke; SaveRadialGradient uses the same label
            // text.
            var stepName = string.Format(TranslatorExtension.Translate("{0}: Gradient Mask Applied"), this._layoutName);
            _history.AddStep(stepName);
        }

        public void SaveRadialGradient()
        {
            var stepName = string.Format(TranslatorExtension.Translate("{0}: Gradient Mask Applied"), this._layoutName);
            _history.AddStep(stepName);
        }

        public void SaveBrush()
        {          
            // No Stroke since the controller was created means nothing to record. The flag is not
            // cleared here, so a second SaveBrush without a new controller adds another step.
            if (!_isStroke) 
            { 
                return;
            }

            var stepName = string.Format(TranslatorExtension.Translate("{0}: Strokes Finished"), this._layoutName);
            _history.AddStep(stepName);
        }

        public void CancelBrush()
        {
            _brushManager.CancelBrush();
        }

        public void ApplyLinearGradient(LinearGradientSettingWrapper setting, bool isPreview)
        {
            _brushManager.ApplyLinearGradient(setting, isPreview);
        }

        public void ApplyRadialGradient(RadialGradientSettingWrapper setting, bool isPreview)
        {
            _brushManager.ApplyRadialGradient(setting, isPreview);
        }

        public void Stroke(Point point)
        {
            _brushManager.Stroke(point);

            // Set on the first point; later points leave it set until a controller is created
            // again.
            if (!_isStroke)
            {
                _isStroke = true;
            }
        }

        public void StartReceiveMask()
        {
            _brushManager.StartReceiveMask();
        }

        public void StopReceiveMask()
        {
            _brushManager.StopReceiveMask();
        }

        public void FreeResources()
        {
            _brushManager.FreeResources();
        }

        public void SetImageOrientation(FlipRotateInfo flipRotateInfo)
        {
            _brushManager.SetBrushImageOrientation(flipRotateInfo);
        }
    }
}
