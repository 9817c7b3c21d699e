/*
 * Lets the user pan a zoomed image by dragging, toggle zoom with a double click and zoom toward
 * the pointer with the wheel, all through MoveModel. A drag runs from StartMove through Move calls
 * to StopMove and shares the captured control, the last pointer position and the moving flag.
 * Panning starts only in ZoomIn mode and only when the model allows it. Each Move passes the model
 * only the offset since the previous call.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.ImageView.Interfaces;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.MVVM;

namespace Common.ImageView.ViewModels
{
	public class MoveViewModel : ObservableItem
	{
		#region Fields

		private MoveModel _moveModel;

		/// <summary>
		/// Last pointer position relative to _grid; it is updated after every Move so offsets do
		/// not accumulate.
		/// </summary>
		private Point _mousePosition;
		private bool _isImageMoving;

		private FrameworkElement _grid;
		#endregion

		#region Events

		public Action StartMoveImage;
		public Action StopMoveImage;

		#endregion
		
		#region Constructors

		public MoveViewModel()
		{
			Init();
		}

		#endregion

    public void LoadControlSettings(IControlSettings controlSettings, Core.Interfaces.IImageDocument document)
    {
      _moveModel.LoadModel(document.ImageStorage.ImageState);
      // StartZoomMode is optional; when it is set, the model switches to that mode right after
      // loading.
      if (controlSettings.StartZoomMode != null)
        _moveModel.ZoomModeChange((ZoomModeEnum)controlSettings.StartZoomMode);
    }
    
    public void ResetControlSettings()
    {
      _moveModel.UnloadModel();
    }

    #region Initialization

    private void Init()
		{
			_moveModel = new MoveModel();
		}

		#endregion
		
		#region Public Methods

		/// <summary>
		/// The grid and position are recorded before the double-click check, because a double click
		/// zooms to that recorded point. A press while a drag is already running is ignored.
		/// </summary>
		public void StartMove (ZoomModeEnum zoomMode, MouseButtonEventArgs args)
    {	      
      if (_isImageMoving)
			{
				return;
			}

			_grid = args.Source as Control;
			_mousePosition = args.GetPosition (_grid);

			if (args.ClickCount == 2)
			{
				RaiseZoomModeChangeEvent (zoomMode, _mousePosition);
				return;
			}

      if (zoomMode != ZoomModeEnum.ZoomIn) return;
      if (!_moveModel.IsCanMoveImage()) return;
			
			if (_grid != null)
			{
				_grid.CaptureMouse();
				_isImageMoving = true;   
			}
		}
   
		/// <summary>
		/// Ends the drag only in ZoomIn mode; in any other mode it returns and the capture and
		/// moving flag stay set.
		/// </summary>
		public void StopMove (ZoomModeEnum zoomMode)
		{
			if (!_isImageMoving)
			{
				return;
			}
      if (zoomMode != ZoomModeEnum.ZoomIn) return;
			
			if (_grid != null)
			{
				_isImageMoving = false;
				_grid.ReleaseMouseCapture();
				RaiseStopMoveImage();
				
				_grid = null;
			}
		}
		
		/// <summary>
		/// Example: last position (100,50), current (110,45) gives the offset (10,-5), and (110,45)
		/// becomes the new last position. StartMoveImage is raised on every step, not once per
		/// drag.
		/// </summary>
		public void Move (Point currentImagePosition, MouseEventArgs args)
		{
			if (!_isImageMoving) return;
			if (_grid == null) return;

			Point currentPosition = args.GetPosition (_grid);
			
			_moveModel.MoveImage (currentPosition - _mousePosition, currentImagePosition);
			_mousePosition = currentPosition;
			
			RaiseStartMoveImage();
		}

		/// <summary>
		/// Forwards the wheel delta with the pointer position relative to the source control;
		/// sources that are not a Control are ignored.
		/// </summary>
		public void ZoomToPoint (MouseWheelEventArgs args)
		{
			if (!(args.Source is Control grid)) return;
			
			Point currentPosition = args.GetPosition(grid);
			
			_moveModel.ZoomScaleToPointChange (args.Delta, currentPosition);
		}

		#endregion
		
		/// <summary>
		/// NotSelected switches to ZoomIn and zooms to the clicked point. ZoomIn switches back to
		/// NotSelected. Any other mode leaves the model unchanged.
		/// </summary>
		private void RaiseZoomModeChangeEvent (ZoomModeEnum zoomMode, Point newPosition)
		{
			if (zoomMode == ZoomModeEnum.NotSelected)
			{
				_moveModel.ZoomModeChange(ZoomModeEnum.ZoomIn);
        _moveModel.ZoomImageToPoint (newPosition);
			}
			else if (zoomMode == ZoomModeEnum.ZoomIn)
      {
        _moveModel.ZoomModeChange(ZoomModeEnum.NotSelected);					
      }
		}
		
		#region Eventss

		private void RaiseStartMoveImage()
		{
			StartMoveImage?.Invoke();
		}
		
		private void RaiseStopMoveImage()
		{
			StopMoveImage?.Invoke();
		}
		
		#endregion
	}
}
