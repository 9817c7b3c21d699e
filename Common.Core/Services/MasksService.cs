/*
 * Applies mask operations to a layout through MaskManager. Clear, invert, fill and paste each add
 * a history step. Copy and show only forward, so they leave history untouched.
 */
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Infrastructure.Common.Converter;
using Common.Localizer.Helpers;
using CyraTo;

namespace Common.Core.Services
{
    public class MasksService : IMasksService
    {
        private readonly History _history;
        private readonly MaskManager _maskManager;
        private readonly ILayersManager _layersManager;

        public MasksService(History history, MaskManager maskManager, ILayersManager layersManager)
        {
            _history = history;
            _maskManager = maskManager;
            _layersManager = layersManager;
        }

        public void ClearMask(uint idLayout)
        {
            _maskManager.ClearMask(idLayout);

            // The label uses the current layout's name rather than idLayout. With no current
            // layout the null-conditional yields null, and string.Format leaves that placeholder
            // empty.
            var stepName = string.Format(TranslatorExtension.Translate("{0}: Mask Cleared"), _layersManager.CurrentLayout?.Name); 
            
            _history.AddStep(stepName);
        }

        public void InvertMask(uint  idLayout)
        {
            _maskManager.InvertMask(idLayout);

            var stepName = string.Format(TranslatorExtension.Translate("{0}: Mask Inverted"), _layersManager.CurrentLayout?.Name);

            _history.AddStep(stepName);
        }

        public void FillMask(uint idLayout)
        {
            _maskManager.FillMask(idLayout);

            var stepName = string.Format(TranslatorExtension.Translate("{0}: Mask Filled"), _layersManager.CurrentLayout?.Name);

            _history.AddStep(stepName);
        }

        public void CopyMask(uint idLayout)
        {
            // Copying changes no mask content, so no step is added; PasteMask records the change
            // when the copy is applied.
            _maskManager.CopyMask(idLayout);        
        }

        public void PasteMask(uint idLayout)
        {
            _maskManager.PasteMask(idLayout);

            var stepName = string.Format(TranslatorExtension.Translate("{0}: Mask Pasted"), _layersManager.CurrentLayout?.Name);
            _history.AddStep(stepName);

        }

        public void ShowMask(bool isShow)
        {
            // Display toggle only, so no step is recorded.
            _maskManager.ShowMask(isShow);
        }
        
    }
}
