/*
 * Coordinates two extra filter panels, lens correction and transform, over one filters group
 * model, and keeps at most one of them shown through the commands. Both panels share a single
 * filter view model, which FactoryFilters.GetFilter builds from the group's lens correction
 * filter. A panel command acts only when that panel's show flag is already true. It then hides the
 * other panel, creates the shared view model if needed and disables the group's other filters.
 * When both show flags become false, through Done, the close callback or either setter, the other
 * filters are enabled again. Permission checks decide whether each command can run.
 */
using Aurora.Core.Documents;
using Aurora.Filters.Models;
using Aurora.Filters.Models.Factories;
using Aurora.Filters.ViewModels.Filters;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.MVVM;
using Prism.Commands;

namespace Aurora.Filters.ViewModels
{
  public class ExtraFiltersViewModel : ObservableItem
  {
    #region Variables

    /// <summary>
    /// Supplied by the constructor; it provides the lens correction filter and receives the
    /// enable-all and disable-all calls.
    /// </summary>
    private FiltersGroupModel _filtersGroupModel;
    /// <summary>
    /// Built in Init, which sets its close and enabled-changed callbacks to this class's handlers.
    /// </summary>
    private ExtraFilterModel _extraFilterModel;
    /// <summary>
    /// Shared by both panels; it stays null until CreateExtraFilter or OnReinitFiltersGroup builds
    /// it.
    /// </summary>
    private BaseFilterViewModel _lensCorrectionViewModel;

    private bool _isCanShowExtraFilters;
    private bool _isShowLensCorrection;
    private bool _isShowTransform;

    private bool _isEnabledFilters;
    private bool _isEnabledExtraFilters;

    private DelegateCommand _lensCorrectionFilterCommand;
    private DelegateCommand _transformFilterCommand;
    private DelegateCommand _resetCommand;
    private DelegateCommand _doneCommand;
    #endregion

    #region Properties
    /// <summary>
    /// Built on first read and then kept, so every binding gets the same command; it can run only
    /// while the lens correction permission is granted.
    /// </summary>
    public DelegateCommand LensCorrectionFilterCommand
    {
      get
      {
        if(_lensCorrectionFilterCommand == null)
        {
          _lensCorrectionFilterCommand = new DelegateCommand(LensCorrectionFilterCommandExecute, LensCorrectionFilterCommandCanExecute);
        } 

        return _lensCorrectionFilterCommand;
      }

    }

    public DelegateCommand DoneCommand
    {
      get
      {
        if(_doneCommand == null)
        {
          _doneCommand = new DelegateCommand(DoneCommandExecute);
        }

        return _doneCommand;
      }
    }
    
    public DelegateCommand ResetCommand
    {
      get
      {
        if(_resetCommand == null)
        {
          _resetCommand = new DelegateCommand(ResetCommandExecute);
        }

        return _resetCommand;
      }
    }

    public DelegateCommand TransformFilterCommand
    {
      get
      {
        if(_transformFilterCommand == null)
        {
          _transformFilterCommand = new DelegateCommand(TransformFilterCommandExecute, TransformFilterCommandCanExecute);
        }

        return _transformFilterCommand;
      }     

    }

    public BaseFilterViewModel LensCorrectionViewModel
    {
      get{ return _lensCorrectionViewModel; }
      set
      {
        if(value != _lensCorrectionViewModel)
        {
          _lensCorrectionViewModel = value;
          RaisePropertyChanged(() => LensCorrectionViewModel);
        }
      }
    }

    /// <summary>
    /// Set by OnReinitFiltersGroup from whether the group can contain a lens correction filter.
    /// </summary>
    public bool IsCanShowExtraFilters
    {
      get { return _isCanShowExtraFilters; }
      set
      {
        if(_isCanShowExtraFilters != value)
        {
          _isCanShowExtraFilters = value;         
          RaisePropertyChanged(() => IsCanShowExtraFilters);      
        }
      }
    }

    public bool IsEnabledFilters
    {
      get { return _isEnabledFilters; }
      set
      {
        if(_isEnabledFilters != value)
        {
          _isEnabledFilters = value;
          RaisePropertyChanged(()=> IsEnabledFilters);
        }
      }
    }

    public bool IsEnabledExtraFilters
    {
      get { return _isEnabledExtraFilters; }
      set
      {
        if(_isEnabledExtraFilters != value)
        {
          _isEnabledExtraFilters = value;
          RaisePropertyChanged(()=> IsEnabledExtraFilters);
        }
      }
    }

    /// <summary>
    /// After notifying, the setter runs CheckFilters, so clearing the last shown panel enables the
    /// other filters again.
    /// </summary>
    public bool IsShowTransform
    {
      get { return _isShowTransform; }
      set
      {
        if(_isShowTransform != value)
        {
          _isShowTransform = value;
          RaisePropertyChanged(() => IsShowTransform);
          CheckFilters();
        }
      }
    }

    public bool IsShowLensCorrection
    {
      get { return _isShowLensCorrection; }
      set
      {
        if (_isShowLensCorrection != value)
        {
          _isShowLensCorrection = value;
          RaisePropertyChanged(() => IsShowLensCorrection);
          CheckFilters();
        }
      }
    }

    /// <summary>
    /// Read from the permission on every get, not cached; Init raises its change so bindings read
    /// it again.
    /// </summary>
    public bool IsLensCorrectionVisible
    {
      get 
      {
        return ApplicationHelper.Instance.IsEnabled(PermissionEnum.FilterLensCorrection);
      }
    }

    public bool IsTransformVisible
    {
      get
      {
        return ApplicationHelper.Instance.IsEnabled(PermissionEnum.FilterTransform);
      }
    }
    #endregion

    #region Commands

    public void DoneCommandExecute()
    {
      ExtraFilterClose();
    }

    /// <summary>
    /// Resets only the parts whose panel is shown, and both resets run if both flags are set.
    /// </summary>
    public void ResetCommandExecute()
    {
      if(IsShowLensCorrection)
      {
        ResetLensCorrection();
      }

      if(IsShowTransform)
      {
        ResetTransform();
      }
    }

    #endregion

    #region Constructor

    public ExtraFiltersViewModel(FiltersGroupModel filtersGroupModel)
    {
      _filtersGroupModel = filtersGroupModel;
      Init();
    }

    #endregion

    #region Methods

    /// <summary>
    /// IsEnabledFilters starts true, so the first DisableAllFilters call gets past its guard.
    /// </summary>
    private void Init()
    {
      IsEnabledFilters = true;
      IsEnabledExtraFilters = true;
      _extraFilterModel = new ExtraFilterModel();
      _extraFilterModel.ExtraFilterClose = ExtraFilterClose;
      _extraFilterModel.ExtraFilterIsEnabledCahnged = ExtraFilterIsEnabledCahnged;

      RaisePropertyChanged(() => IsLensCorrectionVisible);
      RaisePropertyChanged(() => IsTransformVisible);
    }

    /// <summary>
    /// Hiding transform before disabling matters for a direct switch. With lens correction already
    /// shown, the transform setter's CheckFilters finds one panel still shown and leaves the
    /// filters disabled. DisableAllFilters then returns at its guard, so the group is not disabled
    /// a second time.
    /// </summary>
    private void LensCorrectionFilterCommandExecute()
    {
      if(IsShowLensCorrection)
      {
        IsShowTransform = false;
        CreateExtraFilter();
        DisableAllFilters();
      }
    }

    private bool LensCorrectionFilterCommandCanExecute()
    {
      return IsLensCorrectionVisible;
    }

    private void TransformFilterCommandExecute()
    {
      if(IsShowTransform)
      {
        IsShowLensCorrection = false;
        CreateExtraFilter();
        DisableAllFilters();
      }
    }

    private bool TransformFilterCommandCanExecute()
    {
      return IsTransformVisible;
    }

    /// <summary>
    /// Clears each shown flag; the last one cleared makes CheckFilters enable the filters again.
    /// </summary>
    private void ExtraFilterClose()
    {
      if(IsShowTransform)
      {
        IsShowTransform = false;
      }

      if(IsShowLensCorrection)
      {
        IsShowLensCorrection = false;
      }
    }

    /// <summary>
    /// Copies the flag reported by the extra filter model into IsEnabledExtraFilters.
    /// </summary>
    private void ExtraFilterIsEnabledCahnged(bool isExtraEnabled)
    {
      IsEnabledExtraFilters = isExtraEnabled;
    }

    /// <summary>
    /// The early return keeps a single shared view model. GetOrCreateLensCorrectionFilter may add
    /// the filter to the group, and if it returns null the view model stays null.
    /// </summary>
    private void CreateExtraFilter()
    {
      if(LensCorrectionViewModel != null)
      {
        return;
      }
     
      IFilterDTO filter = _filtersGroupModel.GetOrCreateLensCorrectionFilter();
      if(filter != null)
      {
        LensCorrectionViewModel =
          FactoryFilters.GetFilter(_filtersGroupModel, filter, AuroraImageDocumentContainer.Instance.CurrentImageDocument);
      }
    }

    private void CheckFilters()
    {
      if (!IsShowLensCorrection 
        && !IsShowTransform)
      {
        EnableAllFilters();
      }
    }

    /// <summary>
    /// The guards on IsEnabledFilters pair each group disable call with exactly one later enable
    /// call.
    /// </summary>
    private void DisableAllFilters()
    {
      if(!IsEnabledFilters)
      {
        return;
      }

      IsEnabledFilters = false;
      _filtersGroupModel.SetAllFilterDisableForExtraFilter();
    }

    private void EnableAllFilters()
    {
      if(IsEnabledFilters)
      {
        return;
      }

      IsEnabledFilters = true;
      _filtersGroupModel.SetAllFilterEnableForExtraFilter();
    }


    /// <summary>
    /// Returns the shared view model, or null when none has been built.
    /// </summary>
    public BaseFilterViewModel GetFilterViewModel()
    {
      return LensCorrectionViewModel;
    }


    /// <summary>
    /// Clears the shared view model, then rebuilds it only when the group can hold a lens
    /// correction filter and already has one. It uses GetLensCorrectionFilter, so, unlike
    /// CreateExtraFilter, it never adds a filter here.
    /// </summary>
    public void OnReinitFiltersGroup(IFiltersGroupDTO filtersGroup)
    {
      LensCorrectionViewModel = null;

      IsCanShowExtraFilters = _filtersGroupModel.IsCanContainLensCorrectionFilter();
      if(!IsCanShowExtraFilters)
      {
        LensCorrectionViewModel = null;
        return;
      }

      IFilterDTO lensCorrection = _filtersGroupModel.GetLensCorrectionFilter();
      if(lensCorrection == null)
      {
        LensCorrectionViewModel = null;
        return;
      }

      LensCorrectionViewModel = FactoryFilters.GetFilter(_filtersGroupModel, lensCorrection, AuroraImageDocumentContainer.Instance.CurrentImageDocument);  
    }

    /// <summary>
    /// The cast makes this do nothing when the shared view model is null or of another type.
    /// </summary>
    private void ResetTransform()
    {
      (LensCorrectionViewModel as LensCorrectionViewModel)?.ResetTransform();
    }
    private void ResetLensCorrection()
    {
      (LensCorrectionViewModel as LensCorrectionViewModel)?.ResetLensCorrection();
    }
    #endregion
  }
}
