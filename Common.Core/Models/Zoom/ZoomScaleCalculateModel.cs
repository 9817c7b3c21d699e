using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;

namespace Common.Core.Models.Zoom
{
    /// <summary>
    /// Zoom limits and stepping. The fixed steps run 0.25..30, and the fit-to-screen scale is
    /// inserted between them once the image and grid size are known.
    /// </summary>
    public class ZoomScaleCalculateModel
    {
        private double _minScale;
        private readonly double MaxScale;
        private readonly double StepForSmallScale;
        private readonly double StepForBigScale;
        private readonly double[] ScaleSteps;
        private List<double> _scaleStepArray;
        private double _fitToScreenScale;
        

        public ZoomScaleCalculateModel()
        {
            ScaleSteps = new double[] { 0.25, 0.5, 1, 2, 3, 6, 12, 24, 30 };
            // MaxScale is the last step (30). Keep the index in sync if ScaleSteps changes.
            MaxScale = ScaleSteps[8];
            StepForSmallScale = 0.0004;
            StepForBigScale = 0.005;
            Init();
        }

        public double GetMinScale()
        {
            return _minScale;
        }

        public double GetMaxScale()
        {
            return MaxScale;
        }

        public double GetFitToScreenScale()
        {
            return _fitToScreenScale;
        }

        /// <summary>
        /// The minimum is 0.25, or the fit scale if that is smaller, so a large image can always
        /// zoom out to fit.
        /// </summary>
        public double CalculateMinScale()
		{
			var minScale = _fitToScreenScale;
			if (minScale > ScaleSteps[0])
			{
				_minScale = ScaleSteps[0];
			}
			else
				_minScale = minScale;
			return _minScale;
		}

        /// <summary>
        /// Calculates current zooming scale based on mouse wheel delta and zooming scale
        /// </summary>
        /// <param name="scaleDelta">Mouse wheel delta</param>
        /// <param name="scale">Current zooming scale</param>
        /// <returns type="double">New zoom scale after calculations</returns>
        public double ScaleCalculate(int scaleDelta, double scale)
        {
            double newScale;
            // Below 1x the wheel step is finer. Example: a delta of 120 changes 0.5 by 0.048, and
            // changes 2 by 0.6.
            if (scale < 1)
            {
                newScale = scale + scaleDelta * StepForSmallScale;
            }
            else
            {
                newScale = scale + scaleDelta * StepForBigScale;
            }

            if (newScale < _minScale)
            {
                newScale = _minScale;
            }

            if (newScale > MaxScale)
            {
                newScale = MaxScale;
            }
            return newScale;
        }

        /// <summary>
        /// Calculates current zooming scale based on user input, limited by the maximal scale
        /// </summary>
        /// <param name="newScale">User input new scale</param>
        /// <param name="scale">Current zooming scale</param>
        /// <returns type="double">New zoom scale after calculations</returns>
        public double ScaleSetValue(double newScale, double scale)
        {
            if (newScale > MaxScale)
            {
                newScale = MaxScale;
            }

            return newScale;
        }

        /// <summary>
        /// Calculate steps for button, which increases current zoom scale. 
        /// Takes the next bigger step from the step array (which includes
        /// <see cref="_fitToScreenScale">_fitToScreenScale</see>), but not more than the maximal scale.
        /// </summary>
        /// <param name="scale">Current zooming scale</param>
        public double ScaleIncrease(double scale)
        {
            // The x >= _minScale check skips steps below the minimum. When nothing is larger,
            // FirstOrDefault gives 0, which is mapped to MaxScale.
            double newScale = _scaleStepArray.Where(x => x > scale && x >= _minScale).FirstOrDefault();
            if ((newScale == 0) || (newScale > MaxScale))
                newScale = MaxScale;
            return newScale;
        }

        /// <summary>
        /// Calculate steps for button, which reduces current zoom scale
        /// </summary>
        /// <param name="scale">Current zooming scale</param>
        public double ScaleReduce(double scale)
        {
            // LastOrDefault yields 0 when no smaller step exists; that case, and anything below
            // the minimum, becomes _minScale.
            double newScale = _scaleStepArray.Where(x => x < scale).LastOrDefault();
            if ((newScale == 0) || (newScale < _minScale))
                newScale = _minScale;
            return newScale;
        }

        /// <summary>
        /// This method calculates zoom scale that needed to fit whole image rectangle to the grid size
        /// <param name="imagePixelSize">Size of displayed image</param>
        /// <param name="gridSize">Size of the area used to show image</param>
        /// </summary>
        /// <returns type = "double" > Scale value</returns >
        public double GetFitToScreenScale(System.Drawing.Size imagePixelSize, System.Windows.Size gridSize)
        {
            _fitToScreenScale = CalculateFitToScreenScale(imagePixelSize, gridSize);

            // The step array exists only after this call. ScaleIncrease and ScaleReduce
            // dereference _scaleStepArray and need it first.
            CalculateStepArray();

            return _fitToScreenScale;
        }
        /// <summary>
        /// Initializes minimal scale.
        /// </summary>
        private void Init()
        {
            _minScale = ScaleSteps[0];
        }

        /// <summary>
        /// Builds the step array with the fit to screen value inserted
        /// </summary>
        private void CalculateStepArray()
        {
            _scaleStepArray = new List<double>();
            _scaleStepArray.AddRange(ScaleSteps); //填充 this._scaleStepArray

            // Inserts the fit scale only when it lies strictly between two steps. If it equals a
            // step, or lies outside 0.25..30, the array is left as is.
            for (int i = 0; i < _scaleStepArray.Count - 1; i++)
            {
                if ((_fitToScreenScale > _scaleStepArray[i]) && (_fitToScreenScale < _scaleStepArray[i + 1]))
                {
                    _scaleStepArray.Insert(i + 1, _fitToScreenScale);
                    return;

                }
                if (_fitToScreenScale == _scaleStepArray[i + 1])
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Calculates scale value for fitting image to screen
        /// <param name="imageSize">Image size</param>
        /// <param name = "gridSize" > It is rectangle size, used to show image.Relative zooming window size</param>
        /// </summary>
        /// <returns>Calculated scale value</returns>
        private double CalculateFitToScreenScale(System.Drawing.Size imageSize, System.Windows.Size gridSize)
        {
            // A zero dimension leaves its ratio at 0, so Math.Min returns 0.
            double widhtRation = 0;
            double heightRation = 0;

            if(imageSize.Width != 0)
            {
                widhtRation = gridSize.Width / imageSize.Width;
            }
            if (imageSize.Height != 0)
            {
                heightRation = gridSize.Height / imageSize.Height;
            }


            // The smaller ratio keeps the whole image inside the grid.
            return Math.Min(widhtRation, heightRation);
        }
    }
}
