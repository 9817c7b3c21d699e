/*
 * Applies a crop through CropManager and records it as a single history step. It also fetches the
 * image without its crop for fit-to-screen display.
 */
using System.Threading.Tasks;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Managers;
using Common.Core.Models.History;
using Common.Localizer.Helpers;

namespace Common.Core.Services
{
    public class CropService
    {
        private History      _history;
        private CropManager  _cropManager;
        
        public CropService(History history, CropManager cropManager)
        {
            _history = history;
            _cropManager = cropManager;
        }
        
        public void CropImage(ICropAdjustment cropAdjustment)
        {
            _cropManager.CropImage(cropAdjustment);
            // The step is added only after CropImage returns, so an exception there leaves history
            // unchanged.
            _history.AddStep(TranslatorExtension.Translate("Crop: Apply"));
        }

        public async Task<ImageVary> GetFitToScreenWithoutCropAsync()
        {
            return await _cropManager.GetImageWithoutCropAsync();
        }
    }
}
