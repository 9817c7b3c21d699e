/*
 * Wraps a ResizeParametersViewModel built from the original image size and turns its current width
 * and height into default export parameters.
 */
using Common.ExportDialog.ViewModels;
using System.Drawing;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.DataModels.Export.Models;

namespace Common.ExportDialog.Models
{
    public class ParametersModel
    {
        #region Fields

        private ResizeParametersViewModel _resizeParameters;

        #endregion

        #region Constructors

        /// <summary>
        /// Both constructors go through Init, so a width and height pair and a Size give the same
        /// result.
        /// </summary>
        public ParametersModel(int originalWidth, int originalHeight)
        {
            Init(originalWidth, originalHeight);
        }

        public ParametersModel(Size originalSize)
        {
            Init(originalSize.Width, originalSize.Height);
        }

        #endregion

        #region Methods

        public ExportParameters GetDefaultParameters()
        {
            return ExportParameters.GetDefaultParameters(new Size(_resizeParameters.Width, _resizeParameters.Height));
        }

        public FileFormats GetFileFormat(string path)
        {
            // The path is ignored and JPEG is always returned.
            return FileFormats.JPEG;
        }

        #endregion

        #region Private methods

        private void Init(int originalWidth, int originalHeight)
        {
            _resizeParameters = new ResizeParametersViewModel(originalWidth, originalHeight);
        }

        #endregion
    }
}
