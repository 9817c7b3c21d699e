/*
 * Samples a small grid of rendered pixel colors around a position for a color picker. StartUpdate
 * blocks until the main processing queue has built a Picker-type copy of the main processing. Each
 * GetPickerMatrix call then places a render window around the position, renders that window on the
 * copy and waits for the result. It publishes the grid through PreviewMatrixDataChaged, with null
 * for cells outside the window. StopUpdate releases waiters and drops the copy, after which calls
 * publish nothing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Common.Core.DataModels;
using Common.Core.Interfaces;
using Common.Core.Models.Image;
using Common.Core.Operations;
using Common.Core.Processing;
using Common.Core.Processing.RenderSettings;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Models.FlipRotate;
using CyraTo;

namespace Common.Core.Models.Picker
{
    public class PickerUpdateModel
    {
        /// <summary>
        /// This is the minimum render window. InitSizes widens it to at least the matrix size and
        /// makes both sizes odd.
        /// </summary>
        private readonly Size _minProcessingSize = new Size(50, 50);
        private Size _matrixSize = new Size(5, 5);
        
        private readonly ProcessingSettings _processingSettings;

        private readonly IProcessingManager _processingManager;
        
        readonly ManualResetEventSlim _resetEventCopyProcessing;
        readonly ManualResetEventSlim _resetEventImageRender;

        private readonly PickerSettingsHelper _pickerSettingsHelper;

        private readonly IImageStorage _imageStorage;

        private IProcessing _copyProcessing;

        private Size _processingSize;
        private int _processingHalfWidth;
        private int _processingHalfHeight;

        private int _matrixHalfWidth;
        private int _matrixHalfHeight;

        private Rectangle _processingRect;
        private Rectangle _matrixRect;
        private Rectangle _matrixRectPart;

        private List<ColorData> _pickerMatrixPart;

        public Action<List<ColorData>> PreviewMatrixDataChaged;

        public PickerUpdateModel(IProcessingManager processingManager, IImageStorage imageStorage, ProcessingSettings processingSettings)
        {
            _processingSettings = processingSettings ?? throw new Exception("ProcessingSettings is null");

            _processingManager = processingManager;
            
            _imageStorage = imageStorage;

            InitSizes();

            _pickerSettingsHelper = new PickerSettingsHelper();

            _resetEventImageRender = new ManualResetEventSlim();
            _resetEventCopyProcessing = new ManualResetEventSlim();
        }

        private void InitSizes()
        {
            // With the defaults, half sizes 2 and 2 keep the matrix at 5x5. The window half sizes
            // are max(25, 2) = 25, giving a 51x51 window. An even matrix size such as 6 would
            // become 7.
            _matrixHalfWidth = _matrixSize.Width / 2;
            _matrixHalfHeight = _matrixSize.Height / 2;
            _matrixSize = new Size(_matrixHalfWidth * 2 + 1, _matrixHalfHeight * 2 + 1);

            _processingHalfWidth = _minProcessingSize.Width / 2;
            _processingHalfHeight = _minProcessingSize.Height / 2;

            _processingHalfWidth = Math.Max(_processingHalfWidth, _matrixHalfWidth);
            _processingHalfHeight = Math.Max(_processingHalfHeight, _matrixHalfHeight);

            _processingSize = new Size(_processingHalfWidth * 2 + 1, _processingHalfHeight * 2 + 1);
        }

        public void GetPickerMatrix(Point pixelPosition)
        {
            if (!InitNewPosition(pixelPosition))
            {
                return;
            }

            ProcessPickerImage();
            if (_pickerMatrixPart == null)
            {
                return;
            }
            
            var matrix = GetPickerMatrix();
            RaisePreviewMatrixDataChaged(matrix);
        }

        /// <summary>
        /// Returns false and leaves the previous rectangles unchanged when the point is outside the
        /// image, the image is smaller than the window, or the point is on the first row or column.
        /// </summary>
        private bool InitNewPosition(Point pixelPosition)
        {
            var imageRect = new Rectangle(new Point(), _imageStorage.ImageInfo.CurrentImageSize);

            if (!imageRect.Contains(pixelPosition) ||
                imageRect.Width < _processingSize.Width || imageRect.Height < _processingSize.Height ||
                pixelPosition.X == 0 || pixelPosition.Y == 0)
            {
                return false;
            }

            // The window is clamped to the image. For a 1000x800 image and point (100,200),
            // maxBound is (125,225) and minBound is (74,174). At point (1,1), minBound clamps to
            // (0,0).
            var maxBound = new Point(
                Math.Min(pixelPosition.X + _processingHalfWidth, imageRect.Width - 1),
                Math.Min(pixelPosition.Y + _processingHalfHeight, imageRect.Height - 1));
            var minBound = new Point(
                Math.Max(maxBound.X - _processingSize.Width, 0),
                Math.Max(maxBound.Y - _processingSize.Height, 0));
            _processingRect = new Rectangle(minBound, _processingSize);

            // The matrix starts three pixels up and left of the point, so (100,200) gives
            // (97,197), covering 97 to 101. Its part inside the window is shifted to window
            // coordinates. At point (1,1) the part is (0,0) 3x3, while the full matrix sits at
            // (-2,-2).
            Point matrixLocation = new Point(pixelPosition.X - _matrixHalfWidth - 1, pixelPosition.Y - _matrixHalfHeight - 1);
            _matrixRectPart = new Rectangle(matrixLocation, _matrixSize);
            _matrixRectPart.Intersect(_processingRect);
            
            _matrixRectPart.X -= minBound.X;
            _matrixRectPart.Y -= minBound.Y;

            _matrixRect = new Rectangle(matrixLocation, _matrixSize);

            _matrixRect.X -= minBound.X;
            _matrixRect.Y -= minBound.Y;

            return true;
        }

        /// <summary>
        /// Blocks the caller until CopyProcessing has run on the main queue and stored the copy, or
        /// until StopUpdate sets the event.
        /// </summary>
        public void StartUpdate()
        {
            _resetEventCopyProcessing.Reset();
            PauseOperation action = new PauseOperation(CopyProcessing);
            _processingManager.EnqueueOperationMain(action);
            
            _resetEventCopyProcessing.Wait();
        }
        
        public void StopUpdate()
        {
            CleanCopyProcessing();
        }

        /// <summary>
        /// Setting the event releases any caller waiting in StartUpdate or ProcessPickerImage.
        /// </summary>
        private void CleanCopyProcessing()
        {
            _resetEventCopyProcessing.Set();
            _copyProcessing = null;
        }

        private void ProcessPickerImage()
        {
            // Waits until a copy exists or updating has stopped. The field is read into a local so
            // the handler is detached from the same instance it was attached to.
            _resetEventCopyProcessing.Wait();
            _pickerMatrixPart = null;
            var copyProcessing = _copyProcessing;
            if (copyProcessing == null)
            {
                return;
            }

            // The handler is attached only for this render, and the caller blocks until
            // PickerRenderFinished sets the render event.
            copyProcessing.RenderFinished += PickerRenderFinished;
            _resetEventImageRender.Reset();
            AddRenderOperation();
            _resetEventImageRender.Wait();
            copyProcessing.RenderFinished -= PickerRenderFinished;
        }

        private void PickerRenderFinished(IRenderResult result)
        {
            // Results from other processing types are ignored and do not release the wait.
            if (result.ProcessingType != ProcessingTypeEnum.Picker)
            {
                return;
            }

            // _matrixRectPart is still in window coordinates here. GetPickerMatrix shifts it
            // afterwards, which is why InitNewPosition rebuilds it for every position.
            _pickerMatrixPart = result.ImageCurrent.MiplImage.GetPixels(_matrixRectPart).ToList();
            
            _resetEventImageRender.Set();
        }

        private void CopyProcessing(IProcessingExtended processingMain)
        {
            // The copy uses a copied image processor, the main processing's flip/rotate info and
            // the Picker type, the only type whose results PickerRenderFinished accepts.
            Processing.Processing copyProcessing = new Processing.Processing(processingMain.CopyMiplImageProcessor(),
                ProcessingTypeEnum.Picker, _processingSettings, processingMain.FlipRotateInfo);

            _copyProcessing = copyProcessing;
            _resetEventCopyProcessing.Set();
        }

        private void AddRenderOperation()
        {
            if (_copyProcessing == null)
            {
                return;
            }

            // Only the window rectangle is rendered, at the window size.
            var renderSetting = _pickerSettingsHelper.CreateRenderSettingForPicker(_processingRect, _processingSize);
            
            _processingManager.AddRenderOperationCopyProcessing(_copyProcessing, renderSetting);
        }
        
        private List<ColorData> GetPickerMatrix()
        {
            // The offsets and the shift move the part into matrix coordinates. At point (1,1) both
            // offsets are 2 and the part becomes (2,2) 3x3. Cells with x or y below 2 are then
            // null, and cell (2,2) reads part index 0.
            int xOffsetPixels = _matrixRectPart.Location.X - _matrixRect.Location.X;
            int yOffsetPixels = _matrixRectPart.Location.Y - _matrixRect.Location.Y;

            _matrixRectPart.X -= _matrixRect.X;
            _matrixRectPart.Y -= _matrixRect.Y;
            
            // The result is built row by row, with matrix width times height entries, 25 with the
            // defaults.
            List<ColorData> resultMatrix = new List<ColorData>();
            for (int y = 0; y < _matrixRect.Height; y++)
                for (int x = 0; x < _matrixRect.Width; x++)
                {
                    var contains = _matrixRectPart.Contains(new Point(x,y));
                    
                    ColorData colorData = contains
                        ? _pickerMatrixPart[(y - yOffsetPixels) * _matrixRectPart.Width + (x - xOffsetPixels)]
                        : null;
                    
                    resultMatrix.Add(colorData);
                }
            return resultMatrix;
        }
        private void RaisePreviewMatrixDataChaged(List<ColorData> matrix)
        {
            PreviewMatrixDataChaged?.Invoke(matrix);
        }
    }
}
