/*
 * View model that lets a BlurPopupModel drive a popup. Init points the model's ShowPopup and
 * ActionSelected delegates at this object's methods, so the model triggers showing and closing.
 * Showing fills PopupControl and PopupInfo, then turns IsPopupMode on. Closing only flips
 * IsHidePopupTrigger, and its change notification is the signal for the popup to close.
 * PopupOpenChangedCommand reports back to the model through ClosedPopupEvent, but only while
 * IsPopupMode is false.
 */
using Common.BlurPopup.Models;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.Extensions;
using System.Windows.Controls;
using Prism.Commands;

namespace Common.BlurPopup.ViewModels
{
    public class BlurPopupViewModel : ObservableItem
    {
        #region 설정 변수

        private BlurPopupModel _model;
        private UserControl _popupControl;
        private PopupInfo _popupInfo;
        private bool _isPopupMode;
        /// <summary>
        /// Its value has no meaning of its own. Only a change of value matters, because each change
        /// raises one notification.
        /// </summary>
        private bool _isHidePopupTrigger;
        #endregion


        #region 속성 정의

        /// <summary>
        /// 팝업 숨김 이벤트 트리거
        /// </summary>
        public bool IsHidePopupTrigger
        {
            get => _isHidePopupTrigger;
            set
            {
                if (_isHidePopupTrigger != value)
                {
                    _isHidePopupTrigger = value;
                    RaisePropertyChanged(() => IsHidePopupTrigger);
                }
            }
        }


        /// <summary>
        /// 팝업 표시 콘트롤
        /// </summary>
        public UserControl PopupControl
        {
            get => _popupControl;
            set
            {
                if (_popupControl != value)
                {
                    _popupControl = value;
                    RaisePropertyChanged(() => PopupControl);
                }
            }
        }

        /// <summary>
        /// 팝업 표시여부
        /// </summary>
        public bool IsPopupMode
        {
            get => _isPopupMode;
            set
            {
                if (_isPopupMode != value)
                {
                    _isPopupMode = value;
                    RaisePropertyChanged(() => IsPopupMode);
                }
            }
        }

        /// <summary>
        /// 팝업 표시정보
        /// </summary>
        public PopupInfo PopupInfo
        {
            get => _popupInfo;
            set
            {
                if (_popupInfo != value)
                {
                    _popupInfo = value;
                    RaisePropertyChanged(() => PopupInfo);
                }
            }
        }

    
        #endregion



        #region Command 정의

        /// <summary>
        /// Created on the first read of PopupOpenChangedCommand and reused after that.
        /// </summary>
        private DelegateCommand _popupOpenChangedCommand;

        public DelegateCommand PopupOpenChangedCommand
        {
            get
            {
                if (_popupOpenChangedCommand == null)
                    _popupOpenChangedCommand = new DelegateCommand(PopupOpenChangedCommandExecute);

                return _popupOpenChangedCommand;
            }
        }


        #endregion


        #region 생성자

        public BlurPopupViewModel()
        {
            Init();
        }
        #endregion


        #region 메소드


        private void Init()
        {
            // A new model is created for each view model. It can only reach ShowPopup and
            // ActionSelected after these two delegates are assigned.
            this._model = new BlurPopupModel();
            this._model.ShowPopup = ShowPopup;
            this._model.ActionSelected = ActionSelected;
        }

    
        private void ActionSelected()
        {
            ClosePopup();
        }




        /// <summary>
        /// 팝업 수동 닫힘
        /// </summary>
        private void ClosePopup()
        {
            // The setter raises nothing when the value is unchanged. Setting it to true twice
            // would notify only once, while toggling raises a notification on every close request.
            this.IsHidePopupTrigger = !this.IsHidePopupTrigger;
        }

  

        /// <summary>
        /// 팝업 표시 메소드
        /// </summary>
        /// <param name="_control">팝업표시 콘트롤</param>
        private void ShowPopup(UserControl _control)
        {
            // A null control is ignored, and none of the popup properties change.
            if (_control == null)
            {
                return;
            }

            // The control must be an EffectPopupControl or this cast throws. The throw happens
            // before any property is assigned.
            EffectPopupControl _popupControl = (EffectPopupControl)_control;

            this.PopupControl = _control;
            this.PopupInfo = _popupControl.PopupInfo;
            // Set last, so PopupControl and PopupInfo are already in place when the popup mode
            // change is announced.
            this.IsPopupMode = true;
        }


        /// <summary>
        /// 팝업 상태변경
        /// </summary>
        private void PopupOpenChangedCommandExecute()
        {
            // The command does nothing while the popup is still open. The model is told of the
            // close only once IsPopupMode is false.
            if (!IsPopupMode)
            {
                this._model.ClosedPopupEvent();
            }
        }
        #endregion





    }
}
