/*
 * Keeps an export width and height tied to the original aspect ratio and exposes flags telling the
 * view which size fields to show. SetResize picks a mode. Actual size and dimensions reset the
 * size to the original, while long and short edge only change which single edge field is visible.
 * Setting either dimension recomputes the other through the ratio, applies a 15000 cap and
 * notifies both properties.
 */
using System;
using Common.Infrastructure.DataModels.Export.Enums;
using Common.MVVM;

namespace Common.ExportDialog.ViewModels
{
    public class ResizeParametersViewModel : ObservableItem
    {
        #region Fields

        private int _widthOriginal;
        private int _heightOriginal;

        private int _width;
        private int _height;

        private bool _isWidthVisible;
        private bool _isHeightVisible;
        private bool _isMultiplyVisible;

        private bool _isSizeFixed = false;

        /// <summary>
        /// Original width over height, fixed at construction; a zero height makes it infinite or
        /// NaN.
        /// </summary>
        private float _ratio;

        #endregion

        #region Constructors

        /// <summary>
        /// _width and _height stay 0 until SetResize or a setter assigns them.
        /// </summary>
        public ResizeParametersViewModel(int width, int height)
        {
            _widthOriginal = width;
            _heightOriginal = height;

            _ratio = (float)width / height;
        }

        #endregion

        #region Properties

        public int Width
        {
            get => _width;
            set
            {
                if (value > 0 && _width != value)
                {
                    // Height is derived and capped first, then width is recomputed from it so the
                    // pair stays on the ratio. With ratio 1.5, 3000 gives 3000 by 2000, but 30000
                    // gives height 15000 and width 22500, so width itself is not capped.
                    _height = Math.Min(Convert.ToInt32(value / _ratio), 15000);
                    _width = Convert.ToInt32(_height * _ratio);

                    RaisePropertyChanged(() => Width);
                    RaisePropertyChanged(() => Height);
                }
            }
        }

        public int Height
        {
            get => _height;
            set
            {
                if (value > 0 && _height != value)
                {
                    // With ratio 1.5, setting 12000 gives width 18000 capped to 15000 and height
                    // 10000, so the stored height can differ from the value set.
                    _width = Math.Min(Convert.ToInt32(value * _ratio), 15000);
                    _height = Convert.ToInt32(_width / _ratio);

                    RaisePropertyChanged(() => Height);
                    RaisePropertyChanged(() => Width);
                }
            }
        }

        public bool IsSizeFixed
        {
            get => _isSizeFixed;
            set
            {
                if (_isSizeFixed != value)
                {
                    _isSizeFixed = value;
                    RaisePropertyChanged(() => IsSizeFixed);
                }
            }
        }

        public bool IsMultiplyVisible
        {
            get => _isMultiplyVisible;
            set
            {
                if (_isMultiplyVisible != value)
                {
                    _isMultiplyVisible = value;
                    RaisePropertyChanged(() => IsMultiplyVisible);
                }
            }
        }

        public bool IsWidthVisible
        {
            get => _isWidthVisible;
            set
            {
                if (_isWidthVisible != value)
                {
                    _isWidthVisible = value;
                    RaisePropertyChanged(() => IsWidthVisible);
                }
            }
        }

        public bool IsHeightVisible
        {
            get => _isHeightVisible;
            set
            {
                if (_isHeightVisible != value)
                {
                    _isHeightVisible = value;
                    RaisePropertyChanged(() => IsHeightVisible);
                }
            }
        }
        #endregion

        public void SetResize(ResizeTypes resizeType)
        {
            // Any other enum value leaves the state unchanged.
            switch (resizeType)
            {
                case ResizeTypes.ActualSize: SetActualSize(); break;
                case ResizeTypes.LongEdge: SetLongEdge(); break;
                case ResizeTypes.ShortEdge: SetShortEdge(); break;
                case ResizeTypes.Dimensions: SetDimensions(); break;
            }
        }

        private void SetActualSize()
        {
            IsSizeFixed = true;
            IsMultiplyVisible = true;
            IsWidthVisible = true;
            IsMultiplyVisible = true;
            IsHeightVisible = true;

            // Width is set first and already recomputes Height from the ratio. The Height
            // assignment only matters when the two differ, e.g. when Width already equalled the
            // original and its setter skipped.
            Width = _widthOriginal;
            Height = _heightOriginal;
        }

        private void SetLongEdge()
        {
            IsSizeFixed = false;

            // A square image counts as taller here, so only the height field is shown; the current
            // size is left as is.
            if (_widthOriginal > _heightOriginal)
            {
                IsWidthVisible = true;
                IsMultiplyVisible = false;
                IsHeightVisible = false;
            }
            else
            {
                IsWidthVisible = false;
                IsMultiplyVisible = false;
                IsHeightVisible = true;
            }
        }

        private void SetShortEdge()
        {
            IsSizeFixed = false;

            // A square image again shows only the height field, as in SetLongEdge.
            if (_widthOriginal < _heightOriginal)
            {
                IsWidthVisible = true;
                IsMultiplyVisible = false;
                IsHeightVisible = false;
            }
            else
            {
                IsWidthVisible = false;
                IsMultiplyVisible = false;
                IsHeightVisible = true;
            }
        }
        private void SetDimensions()
        {
            // Differs from SetActualSize only in leaving IsSizeFixed false.
            IsSizeFixed = false;
            IsMultiplyVisible = true;
            IsWidthVisible = true;
            IsHeightVisible = true;

            Width = _widthOriginal;
            Height = _heightOriginal;
        }
    }
}
