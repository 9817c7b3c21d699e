/*
 * Drives a colour-picker popup over a GL image view. Mouse moves place the popup next to the
 * cursor and pass the cursor position, measured in the GL scene control's coordinates, to a
 * PickerModel. The model sends back a list of ColorData through the callback set in Init. That
 * list becomes the Pixels colour list, and its middle entry becomes the current pixel. Selecting
 * passes either the click position or, in the Aurora branch, the current pixel to the model, then
 * hides the popup and navigates to the filter preview.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.Core.Interfaces;
using Common.GLImageView.Models;
using Common.GLImageView.Views;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Common.MVVM.Helper;
using CyraTo;
using System.Windows.Media;

namespace Common.GLImageView.ViewModels
{
    public class PickerViewModel : ObservableItem
    {
        /// <summary>
        /// Created in Init. Its PreviewMatrixDataChaged callback is the only place where
        /// _pixelsData and Pixels change after construction.
        /// </summary>
        private PickerModel _pickerModel;

        /// <summary>Родительский контрол для контрола Splitters с зумом.</summary>
        private UserControl _glImageView;

        /// <summary>Контрол направляющих для контрола с зумом.</summary>
        private FrameworkElement _imageSplitter;

        /// <summary>Контрол сцены GL.</summary>
        private FrameworkElement _glImageControl;
        
        /// <summary>Сдвиг попапа по горизонтали относительно курсора.</summary>
        private double _popupHorizontalShift =>
            15;
            
        /// <summary>Сдвиг попапа по вертикали относительно курсора.</summary>
        private double _popupVerticalShift =>
            10;

        private bool _isPopupVisible;
        public bool IsPopupVisible
        {
            get => _isPopupVisible;
            set
            {
                if (_isPopupVisible != value)
                {
                    _isPopupVisible = value;
                    RaisePropertyChanged(() => IsPopupVisible);
                }
            }
        }
        
        private double _popupHorizontalOffset;
        public double PopupHorizontalOffset
        {
            get => _popupHorizontalOffset;
            set
            {
                if (_popupHorizontalOffset != value)
                {
                    _popupHorizontalOffset = value;
                    RaisePropertyChanged(() => PopupHorizontalOffset);
                }
            }
        }
        
        private double _popupVerticalOffset;
        public double PopupVerticalOffset
        {
            get => _popupVerticalOffset;
            set
            {
                if (_popupVerticalOffset != value)
                {
                    _popupVerticalOffset = value;
                    RaisePropertyChanged(() => PopupVerticalOffset);
                }
            }
        }

        /// <summary>
        /// Holds the latest matrix from the model. While the popup is visible, _currentPixel is
        /// taken from its middle entry.
        /// </summary>
        private List<ColorData> _pixelsData;
        private ColorData _currentPixel;

        private List<Color> _pixels;

        /// <summary>
        /// The setter compares references, so bindings are notified only when a new list is
        /// assigned; changing the existing list raises nothing.
        /// </summary>
        public List<Color> Pixels
        {
            get { return _pixels; }
            set
            {
                if (_pixels != value)
                {
                    _pixels = value;
                    RaisePropertyChanged(() => Pixels);
                }
            }
        }

        /// <summary>
        /// Falls back to pure red when there is no current pixel, for example after the popup has
        /// been hidden.
        /// </summary>
        public Color CurrentColor => _currentPixel?.Color() ?? Color.FromRgb(255, 0, 0);

        /// <summary>
        /// Dark grey shown in Pixels for null entries of the matrix.
        /// </summary>
        private readonly Color _defaultColor = Color.FromRgb(27, 27, 27);

        public PickerViewModel()
        {
            Init();
        }

        private void Init()
        {
            _pickerModel = new PickerModel();

            _pickerModel.PreviewMatrixDataChaged = OnPreviewMatrixDataChanged;

            _pixelsData = new List<ColorData>();
            Pixels = new List<Color>();
        }

        public void ShowPopup()
        {
            _pickerModel.StartUpdate();
            IsPopupVisible = true;
        }

        public void HidePopup()
        {
            // Visibility is cleared first so that UpdateCurrentPixel sees a hidden popup, gets -1
            // and clears the current pixel before the model's updates stop.
            IsPopupVisible = false;
            UpdateCurrentPixel();
            _pickerModel.StopUpdate();
        }

        public void UpdatePickerPosition(MouseEventArgs args)
        {
            if (!InitElements(args))
                return;

            var controlPosition = args.GetPosition(_glImageView);
            // Offsets are relative to the GLImageView plus the fixed shifts: a cursor at (100, 40)
            // gives a popup offset of (115, 50).
            PopupHorizontalOffset = controlPosition.X + _popupHorizontalShift;
            PopupVerticalOffset = controlPosition.Y + _popupVerticalShift;

            var pickerPosition = args.GetPosition(_glImageControl);
            _pickerModel.UpdatePickerPosition(pickerPosition);
        }

        private void UpdateCurrentPixel()
        {
            // Index is Count / 2, the middle: for 9 entries it is 4, for 2 entries it is 1.
            // A hidden popup or fewer than two entries gives -1, which clears the current pixel.
            var index = !IsPopupVisible || _pixelsData == null || _pixelsData.Count < 2
                ? -1
                : _pixelsData.Count / 2;
            _currentPixel = index > 0 ? _pixelsData[index] : null;
            // Raised every time, even when the pixel is unchanged, so CurrentColor bindings
            // refresh after each matrix update.
            RaisePropertyChanged(() => CurrentColor);
        }

        public void SelectPixel(MouseButtonEventArgs args)
        {
            // In the Aurora case the click position is ignored, and the pixel last shown as
            // current is selected instead.
            if (ApplicationHelper.Instance.IsAurora)
            {
                SelectPixelTemporaryAurora();
                return;
            }

            SelectPixelCorrect(args);
        }

        private void SelectPixelCorrect(MouseButtonEventArgs args)
        {
            if (!InitElements(args))
                return;

            var pickerPosition = args.GetPosition(_glImageControl);
            _pickerModel.SelectPixel(pickerPosition);

            // HidePopup also stops the model's updates, so the selection is handed over before
            // hiding.
            HidePopup();

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.FilterPreView);
        }

        private void SelectPixelTemporaryAurora()
        {
            // When there is no current pixel, for example because the last matrix had fewer than
            // two entries, nothing is selected and the popup stays open.
            if (_currentPixel == null)
                return;

            // так и должно быть, так как именно выбранный пиксель выводится в PreView 
            _pickerModel.SelectPixel(_currentPixel.Pixel());

            // Must come after the selection, because HidePopup clears _currentPixel and would
            // leave no pixel to pass.
            HidePopup();

            NavigationManager.Instance.NavigateToModule(NavigationToViewEnum.FilterPreView);
        }

        /// <summary>
        /// Finds the view and GL control from an event whose Source is a FrameworkElement inside a
        /// GLImageView that has a child named GlImageControl, and caches them. Once both are
        /// cached, later calls return true without looking at args.
        /// </summary>
        private bool InitElements(RoutedEventArgs args)
        {
            // Both fields must be set to take the cached path, so if an earlier lookup stopped
            // partway, the search runs again from the new event's source.
            if (_glImageView != null && _glImageControl != null)
                return true;

            _imageSplitter = args.Source as FrameworkElement;

            if (_imageSplitter == null)
                return false;

            _glImageView = UIHelper.FindParent<GLImageView.Views.GLImageView>(_imageSplitter);

            if (_glImageView == null)
                return false;

            _glImageControl = UIHelper.FindChild(_glImageView, "GlImageControl");

            if (_glImageControl == null)
                return false;

            return true;
        }

        /// <summary>
        /// Replaces the matrix and recomputes the current pixel. It then builds a new colour list
        /// in the same order, showing null entries as _defaultColor.
        /// </summary>
        private void OnPreviewMatrixDataChanged(List<ColorData> matrix)
        {
            _pixelsData = matrix;
            UpdateCurrentPixel();

            var newPixels = new List<Color>();

            foreach (var pixelData in _pixelsData)
                newPixels.Add(pixelData?.Color() ?? _defaultColor);

            // Assigning a new list instance means the reference check in the Pixels setter always
            // raises a change.
            Pixels = newPixels;
        }

        public void SetDocument(IImageDocument document)
        {
            _pickerModel.SetDocument(document);
        }

        public void ResetDocument()
        {
            _pickerModel.ResetDocument();
        }
    }
}
