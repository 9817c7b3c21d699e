/*
 * Holds the crop toolbar state and relays it through CropToolbarModel. Each public setter goes
 * through a private Set method, which stores the value and raises PropertyChanged only on a real
 * change. The model's Changing method is called only in that case. The model's Changed callbacks
 * call the same Set methods directly, so an echoed value is stored and shown without going out
 * again. Choosing a custom mode adds a dialog step, and the commands and key hooks all end in
 * model calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common.Crop.Models;
using Common.Crop.Views;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;
using Prism.Commands;

namespace Common.Crop.ViewModels
{
    /// <summary>
    /// View model of the crop toolbars. Values the user sets go out through CropToolbarModel as
    /// "changing" events; the crop panel answers with "changed" events, which update the values
    /// here without being sent back.
    /// </summary>
    public class CropToolbarViewModel : ObservableItem
    {
        private readonly CropToolbarModel _model;

        private int _cropWidth;
        private int _cropHeight;
        private double _angle;
        private bool _isAngleChanging;
        private bool _isGoldenRatio;
        private CropModeEnum _cropMode;
        /// <summary>
        /// Starts at 1 by 1 until the dialog or a CropModeChanged callback sets other sizes.
        /// </summary>
        private double _customModeWidth = 1;
        private double _customModeHeight = 1;
        private bool _isCropModesOpen;

        private DelegateCommand _cropCommand;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _resetCommand;

        public CropToolbarViewModel()
        {
            _model = new CropToolbarModel();
            // The callbacks use the Set methods, not the properties, so an update from the panel
            // cannot loop back to it.
            _model.CropWidthChanged = width => SetCropWidth(width);
            _model.CropHeightChanged = height => SetCropHeight(height);
            _model.AngleChanged = angle => SetAngle(angle);
            _model.CropModeChanged = OnCropModeChanged;
            _model.CropIsGoldenRatioChanged = isGoldenRatio => SetIsGoldenRatio(isGoldenRatio);
            // Lets the model close the modes popup from its side.
            _model.PopupClosed = () => IsCropModesOpen = false;

            // The Enter key's Done and the console's rotation dial act on the toolbar built last.
            var modesCommands = CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().ModesCommands;
            // Done calls the same model action that CropCommand runs.
            modesCommands.CropDone.ActionExecute = _model.Crop;
            // Rotation goes through Angle. For example, 10 plus 2.5 sends AngleChanging(12.5),
            // while a zero delta leaves the angle equal and sends nothing.
            modesCommands.CropRotate.ActionExecute = delta => Angle += delta;
        }

        #region Properties

        public IEnumerable<CropModeEnum> CropModes
        {
            // Built from the enum on every read, so the list follows the enum's declaration order.
            get { return Enum.GetValues(typeof(CropModeEnum)).Cast<CropModeEnum>(); }
        }

        public int CropWidth
        {
            get { return _cropWidth; }
            set
            {
                // Only a differing width reaches the model, so rebinding the same value raises no
                // event.
                if (SetCropWidth(value))
                    _model.CropWidthChanging(value);
            }
        }

        public int CropHeight
        {
            get { return _cropHeight; }
            set
            {
                if (SetCropHeight(value))
                    _model.CropHeightChanging(value);
            }
        }

        public double Angle
        {
            get { return _angle; }
            set
            {
                // The comparison is exact on doubles: 12.5 followed by 12.5 sends nothing, while
                // 12.5 followed by 12.50001 sends again.
                if (SetAngle(value))
                    _model.AngleChanging(value);
            }
        }

        /// <summary>
        /// True while the angle is being dragged; the crop then rotates without settling.
        /// </summary>
        public bool IsAngleChanging
        {
            get { return _isAngleChanging; }
            set
            {
                // Repeated values are dropped, so the model gets one call per toggle, at the start
                // and at the end of a drag.
                if (_isAngleChanging == value)
                    return;

                _isAngleChanging = value;
                RaisePropertyChanged(() => IsAngleChanging);
                _model.IsAngleChanging(value);
            }
        }

        public bool IsGoldenRatio
        {
            get { return _isGoldenRatio; }
            set
            {
                if (SetIsGoldenRatio(value))
                    _model.CropIsGoldenRatioChanging(value);
            }
        }

        /// <summary>
        /// Choosing Mode_Custom asks for the custom width and height first; a cancelled dialog
        /// keeps the previous mode.
        /// </summary>
        public CropModeEnum SelectedCropMode
        {
            get { return _cropMode; }
            set
            {
                // Reselecting the current mode is ignored, except for Mode_Custom, which reopens
                // the dialog so its sizes can be edited.
                if (_cropMode == value && value != CropModeEnum.Mode_Custom)
                    return;

                if (value == CropModeEnum.Mode_Custom && !AskCustomMode())
                {
                    // The bound selector already shows Mode_Custom. Raising the event makes it
                    // reread _cropMode and show the previous mode again.
                    RaisePropertyChanged(() => SelectedCropMode);
                    return;
                }

                _cropMode = value;
                RaisePropertyChanged(() => SelectedCropMode);
                // The popup closes only after an accepted change. The model gets the mode together
                // with the current custom sizes, which the dialog may just have edited.
                IsCropModesOpen = false;
                _model.CropModeChanging(new CropMode(value, CustomModeWidth, CustomModeHeight));
            }
        }

        public double CustomModeWidth
        {
            get { return _customModeWidth; }
            set
            {
                // No change check and no model call here. The sizes reach the model only with the
                // next SelectedCropMode change.
                _customModeWidth = value;
                RaisePropertyChanged(() => CustomModeWidth);
            }
        }

        public double CustomModeHeight
        {
            get { return _customModeHeight; }
            set
            {
                _customModeHeight = value;
                RaisePropertyChanged(() => CustomModeHeight);
            }
        }

        public bool IsCropModesOpen
        {
            get { return _isCropModesOpen; }
            set
            {
                _isCropModesOpen = value;
                RaisePropertyChanged(() => IsCropModesOpen);
            }
        }

        public DelegateCommand CropCommand
        {
            // Created on first read and reused afterwards, so bindings always get the same command
            // instance.
            get { return _cropCommand ?? (_cropCommand = new DelegateCommand(() => _model.Crop())); }
        }

        public DelegateCommand CancelCommand
        {
            get { return _cancelCommand ?? (_cancelCommand = new DelegateCommand(() => _model.CropCancel())); }
        }

        public DelegateCommand ResetCommand
        {
            get { return _resetCommand ?? (_resetCommand = new DelegateCommand(() => _model.CropReset())); }
        }

        #endregion

        #region Private Methods

        private bool SetCropWidth(int width)
        {
            // Returns whether the value changed. CropWidth uses this to decide whether to notify
            // the model.
            if (_cropWidth == width)
                return false;

            _cropWidth = width;
            RaisePropertyChanged(() => CropWidth);
            return true;
        }

        private bool SetCropHeight(int height)
        {
            if (_cropHeight == height)
                return false;

            _cropHeight = height;
            RaisePropertyChanged(() => CropHeight);
            return true;
        }

        private bool SetAngle(double angle)
        {
            if (_angle == angle)
                return false;

            _angle = angle;
            RaisePropertyChanged(() => Angle);
            return true;
        }

        private bool SetIsGoldenRatio(bool isGoldenRatio)
        {
            if (_isGoldenRatio == isGoldenRatio)
                return false;

            _isGoldenRatio = isGoldenRatio;
            RaisePropertyChanged(() => IsGoldenRatio);
            return true;
        }

        private void OnCropModeChanged(CropMode cropMode)
        {
            // The fields are written directly, so no dialog opens and no CropModeChanging goes
            // back out. Notifications follow only once all three fields are set, so a reader of
            // SelectedCropMode sees matching sizes.
            _customModeWidth = cropMode.CustomModeWidth;
            _customModeHeight = cropMode.CustomModeHeight;
            _cropMode = cropMode.Mode;
            RaisePropertyChanged(() => CustomModeWidth);
            RaisePropertyChanged(() => CustomModeHeight);
            RaisePropertyChanged(() => SelectedCropMode);
        }

        private bool AskCustomMode()
        {
            // The dialog's DataContext is this view model, so its bindings work on CustomModeWidth
            // and CustomModeHeight. With no application or main window, Owner is null and the
            // dialog has no owner.
            var view = new CropCustomAspectView
            {
                DataContext = this,
                Owner = Application.Current?.MainWindow
            };
            // ShowDialog returns null or false on cancel, and both count as cancelled.
            return view.ShowDialog() == true;
        }

        #endregion
    }
}
