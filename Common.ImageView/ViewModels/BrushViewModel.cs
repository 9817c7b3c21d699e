/*
 * Turns mouse input on an image control into drawing calls on a BrushModel. A press captures the
 * mouse on the source control and stores the sibling element named ZoomViewbox, so later positions
 * are measured against that element. While the drawing is active, moves are reported as drawing
 * and the release ends it. Outside a drawing, moves are reported as hover movement only between
 * Enter and Leave. StartMove must succeed before Move draws or StopMove has any effect.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.ImageView.Interfaces;
using Common.ImageView.Models;
using Common.Infrastructure.Enums;
using Common.MVVM;
using Common.MVVM.Helper;

namespace Common.ImageView.ViewModels
{
  public class BrushViewModel : ObservableItem
  {
    #region Fields

    private BrushModel _brushModel;

    private FrameworkElement _zoomElement;
    private FrameworkElement _moveElement;
    private FrameworkElement _grid;

    #endregion

    #region Events

    public Action StartMoveImage;
    public Action StopMoveImage;

    #endregion

    public BrushViewModel()
    {
      Init();
    }

    public void LoadControlSettings(IControlSettings controlSettings, Core.Interfaces.IImageDocument document)
    {
      _brushModel.LoadModel(controlSettings, document);
    }
        
    public void ResetControlSettings()
    {
      _brushModel.UnloadModel();
    }
        
    private void Init()
    {
      _brushModel = new BrushModel();
    }

    #region Public Methods

    /// <summary>
    /// Ignores double clicks, sources that are not a Control, and a zoom element that is missing or
    /// has zero width or height. State is stored only when CaptureMouse succeeds, so a failed
    /// capture leaves no drawing half-started.
    /// </summary>
    public void StartMove (ZoomModeEnum zoomMode, MouseButtonEventArgs args)
    {
      if (args.ClickCount == 2) return;
      if (!(args.Source is Control grid)) return;

      var zoomElement = GetZoomElement(grid);

      if (zoomElement == null || zoomElement.ActualHeight == 0d || zoomElement.ActualWidth == 0d) return;

      if (grid.CaptureMouse())
      {
        _grid = grid;
        _zoomElement = zoomElement;
        Point position = args.GetPosition(_zoomElement);
        _brushModel.RaiseStartDraw(position);
      }
    }

    /// <summary>
    /// Does nothing unless a drawing was started, and clears both fields, so a second call in a row
    /// is harmless.
    /// </summary>
    public void StopMove (ZoomModeEnum zoomMode)
    {
      if (_zoomElement != null && _grid != null)
      {
        _grid.ReleaseMouseCapture();
        _grid = null;
        _zoomElement = null;
        _brushModel.RaiseStopDraw();
      }
    }

    /// <summary>
    /// Drawing takes precedence: while _zoomElement is set, only RaiseDrawing is called, even if a
    /// hover element is also known.
    /// </summary>
    public void Move (Point currentImagePosition, MouseEventArgs args)
    {
      if (_zoomElement != null)
      {
        Point position = args.GetPosition(_zoomElement);
        _brushModel.RaiseDrawing(position);
        return;
      }

      if (_moveElement != null)
      {
        Point position = args.GetPosition(_moveElement);
        _brushModel.RaiseMoving(position);
      }
    }

    /// <summary>
    /// The hover element may end up null when the lookup finds nothing, which keeps Move from
    /// reporting hover movement.
    /// </summary>
    public void Enter (Point currentImagePosition, MouseEventArgs args)
    {
      if (!(args.Source is Control grid)) return;

      _moveElement = GetZoomElement(grid);
    }

    public void Leave (Point currentImagePosition, MouseEventArgs args)
    {
      _moveElement = null;
    }

    #endregion

    /// <summary>
    /// Returns null for a null control. Otherwise it searches under the control's parent, and that
    /// parent becomes null through the cast when it is not a Grid.
    /// </summary>
    private FrameworkElement GetZoomElement (Control mainGrid)
    {
      if (mainGrid == null) return null;

      return UIHelper.FindChild(mainGrid.Parent as Grid, "ZoomViewbox");
    }
  }
}
