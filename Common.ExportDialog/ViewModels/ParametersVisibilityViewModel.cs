/*
 * Tells the view which export option groups to show. SetFormat shows the quality setting for Jpeg
 * and Jpeg2000, the TIFF-specific properties for Tiff, and neither for Png or any other format.
 * The color space, resize and sharpen flags are evaluated from permission checks on every read and
 * raise no change notifications.
 */
using Common.Infrastructure.DataModels.Export.Enums;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;

namespace Common.ExportDialog.ViewModels
{
    public class ParametersVisibilityViewModel : ObservableItem
    {
        bool _isQualityVisible;
        bool _isPropertiesForTiffFormatVisible;

        public bool IsQualityVisible
        {
            get => _isQualityVisible;
            set
            {
                // Both setters raise PropertyChanged only when the value actually changes, so
                // repeating SetFormat with the same format stays silent.
                if (_isQualityVisible != value)
                {
                    _isQualityVisible = value;
                    RaisePropertyChanged(() => IsQualityVisible);
                }
            }
        }

        public bool IsPropertiesForTiffFormatVisible
        {
            get => _isPropertiesForTiffFormatVisible;
            set
            {
                if (_isPropertiesForTiffFormatVisible != value)
                {
                    _isPropertiesForTiffFormatVisible = value;
                    RaisePropertyChanged(() => IsPropertiesForTiffFormatVisible);
                }
            }
        }

        public bool IsColorSpaceVisible => ApplicationHelper.Instance.IsEnabled(PermissionEnum.ColorSpaceForExport);
        public bool IsResizeVisible => ApplicationHelper.Instance.IsEnabled(PermissionEnum.ResizeForExport);
        public bool IsSharpenVisible => ApplicationHelper.Instance.IsEnabled(PermissionEnum.SharpenForExport);

        public void SetFormat(FileFormats fileFormat)
        {
            switch (fileFormat)
            {
                case FileFormats.Jpeg:
                case FileFormats.Jpeg2000:
                    SetValues(true, false);
                    break;
                case FileFormats.Png:
                    SetValues(false, false);
                    break;
                case FileFormats.Tiff:
                    SetValues(false, true);
                    break;
                // Any FileFormats value not listed above hides both groups, the same as Png.
                default:
                    SetValues(false, false);
                    break;
            }
        }

        /// <summary>
        /// The quality flag is applied before the TIFF flag, so listeners see two separate
        /// notifications when both change.
        /// </summary>
        public void SetValues(bool isQualityVisible, bool isPropertiesForTiffFormatVisible)
        {
            IsQualityVisible = isQualityVisible;
            IsPropertiesForTiffFormatVisible = isPropertiesForTiffFormatVisible;
        }
    }
}
