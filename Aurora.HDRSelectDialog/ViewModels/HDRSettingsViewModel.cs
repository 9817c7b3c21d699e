/*
 * Holds the merge options chosen on the HDR selection screen: reference image, ghost reduction and
 * its amount, denoise, and chromatic aberration removal. HDRSelectViewModel fills in the image
 * names through SetImagesNames and SetShowGhostReduction. It later reads the selections by their
 * position in these lists to build its settings. Each settable property raises change notification
 * only when its value actually changes.
 */
namespace Aurora.HDRSelectDialog.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Logics;
    using Common.Localizer.Helpers;
    using Common.MVVM;


    public class HDRSettingsViewModel : ObservableItem
    {
        /// <summary>
        /// Null until SetImagesNames is first called, which the parent's create check allows for.
        /// </summary>
        private ObservableCollection<string> _imagesNameList;
        /// <summary>
        /// Translated GhostReductionAmount names in Enum.GetNames order; the parent maps
        /// SelectedAmount back to the enum by its index in this list.
        /// </summary>
        private ObservableCollection<string> _amountList;
        private string _selectedImage;
        /// <summary>
        /// Holds translated text, not the enum name. If two names translate to the same text,
        /// IndexOf resolves to the first of them.
        /// </summary>
        private string _selectedAmount;
        private bool _isGhostReduction;
        private bool _isShowGhostReduction;
        private bool _isDenoise;
        /// <summary>
        /// Set by the parent from whether a RAW file was loaded.
        /// </summary>
        private bool _isShowDenoise;
        private bool _isChromaticAberrationRemoval;


        public ObservableCollection<string> ImagesNameList
        {
            get
            {
                return this._imagesNameList;
            }
            set
            {
                if (this._imagesNameList != value)
                {
                    this._imagesNameList = value;
                    this.RaisePropertyChanged(() => this.ImagesNameList);
                }
            }
        }

        public ObservableCollection<string> AmountList
        {
            get
            {
                return this._amountList;
            }
            set
            {
                if (this._amountList != value)
                {
                    this._amountList = value;
                    this.RaisePropertyChanged(() => this.AmountList);
                }
            }
        }

        public bool IsShowGhostReduction
        {
            get
            {
                return this._isShowGhostReduction;
            }
            set
            {
                if (this._isShowGhostReduction != value)
                {
                    this._isShowGhostReduction = value;
                    this.RaisePropertyChanged(() => this.IsShowGhostReduction);
                }
            }
        }
        public bool IsChromaticAberrationRemoval
        {
            get
            {
                return _isChromaticAberrationRemoval;
            }
            set
            {
                if(_isChromaticAberrationRemoval != value)
                {
                    _isChromaticAberrationRemoval = value;
                    RaisePropertyChanged(() => IsChromaticAberrationRemoval);
                }
            }
        }

        /// <summary>
        /// Evaluated from the permission check on each get; Init raises one change notification for
        /// it.
        /// </summary>
        public bool IsChromaticAberrationRemovalVisible
        {
            get
            {
                return ApplicationHelper.Instance.IsEnabled(PermissionEnum.ChromaticAberrationRemoval);
            }
        }

        public bool IsGhostReduction
        {
            get
            {
                return this._isGhostReduction;
            }
            set
            {
                if (this._isGhostReduction != value)
                {
                    this._isGhostReduction = value;
                    this.RaisePropertyChanged(() => this.IsGhostReduction);
                }
            }
        }

        public bool IsDenoise
        {
            get
            {
                return _isDenoise;
            }
            set
            {
                if (_isDenoise != value)
                {
                    _isDenoise = value;
                    RaisePropertyChanged(() => IsDenoise);
                }
            }
        }

        public bool IsShowDenoise
        {
            get
            {
                return _isShowDenoise;
            }
            set
            {
                if(_isShowDenoise != value)
                {
                    _isShowDenoise = value;
                    RaisePropertyChanged(() => IsShowDenoise);
                }
            }
        }

        public string SelectedAmount
        {
            get
            {
                return this._selectedAmount;
            }
            set
            {
                if (this._selectedAmount != value)
                {
                    this._selectedAmount = value;
                    this.RaisePropertyChanged(() => this.SelectedAmount);
                }
            }
        }

        public string SelectedImage
        {
            get
            {
                return this._selectedImage;
            }
            set
            {
                if (this._selectedImage != value)
                {
                    this._selectedImage = value;
                    this.RaisePropertyChanged(() => this.SelectedImage);
                }
            }
        }


        public HDRSettingsViewModel()
        {
            this.Init();
        }


        /// <summary>
        /// Replaces the list rather than editing it and selects the first name, so the input must
        /// hold at least one name.
        /// </summary>
        public void SetImagesNames(IEnumerable<string> list)
        {
            this.ImagesNameList = new ObservableCollection<string>(list);
            this.SelectedImage = this.ImagesNameList[0];
        }

        public void SetShowGhostReduction(bool isShow)
        {
            this.IsShowGhostReduction = isShow;
        }


        /// <summary>
        /// Selects the second amount as the default, so GhostReductionAmount needs at least two
        /// names. Denoise starts from the saved application setting.
        /// </summary>
        private void Init()
        {
            var translatedAmounts = new List<string>(Enum.GetNames(typeof(GhostReductionAmount)));
            translatedAmounts = translatedAmounts.ConvertAll((amount) => amount.Translate());
            this.AmountList = new ObservableCollection<string>(translatedAmounts);
            this.SelectedAmount = this.AmountList[1];
            IsDenoise = Core.Models.Settings.ApplicationSettings.Instance.IsColorDenoiseEnabled;
            RaisePropertyChanged(() => IsChromaticAberrationRemovalVisible);
        }

    }
}
