/*
 * Keeps three bound visibility flags, for the original image, the processed image and the
 * splitter, in one of three layouts. The default layout shows only the processed image. The
 * compare layout shows all three. Quick compare shows only the original. Events from
 * CompareVisibilityModel select the layout, and quick compare remembers whether the splitter was
 * on so that leaving it restores the compare or the default layout.
 */
using Common.ImageView.Models;
using Common.MVVM;

namespace Common.ImageView.ViewModels
{
	public class CompareVisibilityViewModel : ObservableItem
  {
    #region Private Fields

    private CompareVisibilityModel _compareVisibilityModel;
    private bool _originalImageIsVisible;
    private bool _imageIsVisible;
    private bool _splitterImageIsVisible;
    /// <summary>
    /// Snapshot taken on entering quick compare; it decides which layout
    /// RemoveQuickCompareVisibility restores.
    /// </summary>
    private bool _splitterImageIsVisibleBeforeQuickCompare;
    /// <summary>
    /// Guards against entering quick compare twice, since a second entry would snapshot the already
    /// hidden splitter and lose the compare layout.
    /// </summary>
    private bool _isQuickCompareActivate;

    #endregion

    #region Constructors

    public CompareVisibilityViewModel()
    {
      Init();
    }

    #endregion

    #region Properties

    public bool OriginalImageIsVisible
    {
      get => _originalImageIsVisible;
      set
      {
        if (_originalImageIsVisible != value)
        {
          _originalImageIsVisible = value;
          RaisePropertyChanged(() => OriginalImageIsVisible);
        }
      }
    }

    public bool ImageIsVisible
    {
      get => _imageIsVisible;
      set
      {
	      if (_imageIsVisible != value)
	      {
		      _imageIsVisible = value;
		      RaisePropertyChanged(() => ImageIsVisible);
	      }
      }
    }

    public bool SplitterImageIsVisible
    {
      get => _splitterImageIsVisible;
      set
      {
        if (_splitterImageIsVisible != value)
        {
          _splitterImageIsVisible = value;
	        RaisePropertyChanged(() => SplitterImageIsVisible);
        }
      }
    }

    #endregion

    public void LoadControlSettings(Interfaces.IControlSettings controlSettings, Core.Interfaces.IImageDocument document)
    {
      _compareVisibilityModel.LoadModel(controlSettings, document);
    }
    
    public void ResetControlSettings()
    {
      _compareVisibilityModel.UnloadModel();
    }
    
    /// <summary>
    /// Default layout: only the processed image is visible.
    /// </summary>
    public void SetDefaultVisibility()
    {
      SplitterImageIsVisible = false;
      OriginalImageIsVisible = false;
      ImageIsVisible = true;
    }

    /// <summary>
    /// Example: in the compare layout (splitter on), entering saves true and leaves only the
    /// original visible. Leaving later calls SetCompareVisibility, so all three flags are true
    /// again.
    /// </summary>
    public void SetQuickCompareVisibility()
    {
      if (_isQuickCompareActivate) return;
      _splitterImageIsVisibleBeforeQuickCompare = SplitterImageIsVisible;
      SplitterImageIsVisible = false;
      OriginalImageIsVisible = true;
      ImageIsVisible = false;
      _isQuickCompareActivate = true;
    }

    /// <summary>
    /// Has no guard on _isQuickCompareActivate, so calling it outside quick compare still applies
    /// the layout chosen by the last snapshot.
    /// </summary>
    public void RemoveQuickCompareVisibility()
    {
      if (_splitterImageIsVisibleBeforeQuickCompare)
      {
        SetCompareVisibility();
      }
      else
      {
        SetDefaultVisibility();
      }
      _isQuickCompareActivate = false;
    }

    /// <summary>
    /// Compare layout: original, processed image and splitter are all visible together.
    /// </summary>
    public void SetCompareVisibility()
    {
      SplitterImageIsVisible = true;
      OriginalImageIsVisible = true;
      ImageIsVisible = true;
    }

    #region Handling changes on Model

    /// <summary>
    /// A model request to hide the compare view falls back to the default layout, not to quick
    /// compare.
    /// </summary>
    private void OnModelCompareVisibilityChanged(bool isVisible)
    {
      if (isVisible)
      {
        SetCompareVisibility();
      }
      else
      {
        SetDefaultVisibility();
      }
    }
    
    private void OnModelQuickCompareVisibilityChanged(bool isVisible)
    {
      if (isVisible)
      {
        SetQuickCompareVisibility();
      }
      else
      {
        RemoveQuickCompareVisibility();
      }
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Handlers are attached before the default layout is set, so the view model starts with only
    /// the processed image visible.
    /// </summary>
    private void Init()
    {
      _compareVisibilityModel = new CompareVisibilityModel();
      _compareVisibilityModel.CompareVisibilityChanged += OnModelCompareVisibilityChanged;
      _compareVisibilityModel.QuickCompareVisibilityChanged += OnModelQuickCompareVisibilityChanged;
      
      SetDefaultVisibility();
    }

    #endregion
  }
}
