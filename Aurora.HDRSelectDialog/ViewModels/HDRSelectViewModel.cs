/*
 * Drives the HDR selection screen. On each navigation it resets its state and loads images on
 * background tasks: first the entry list from HDRSelectModel, then their thumbnails. A nested
 * HDRSettingsViewModel holds the merge options. Those options are initialized twice per load,
 * first from the strings to load and again from name-and-EV labels once previews are ready, with
 * the preview size recomputed each time. One CancellationTokenSource per load stops loading when
 * the user cancels or starts creation, and model events are marshalled onto the UI dispatcher.
 */
namespace Aurora.HDRSelectDialog.ViewModels
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using Common.Core.DataModels;
    using Common.Core.Interfaces;
    using Common.Infrastructure.Enums;
    using Common.Infrastructure.Logics;
    using Common.Localizer.Helpers;
    using Common.MessageDialog;
    using Common.MVVM;
    using Common.MVVM.DataModels;
    using Core.Models.Image;
    using Core.Models.Settings;
    using DataModels;
    using Models;
    using Prism.Commands;
    using Prism.Events;


    internal class HDRSelectViewModel : ObservableItem, INavigateAware
    {
        private HDRSelectModel _model;
        /// <summary>
        /// Replaced on every LoadImagesAsync call; the cancel and create commands cancel the
        /// current one.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        private DelegateCommand _cancelCommand;
        private DelegateCommand _createCommand;
        private DelegateCommand<HDRImage> _removeImageFromHRDImagesCommand;
        private ObservableCollection<HDRImage> _images;
        private double _maxImageWidth;
        private double _maxImageHeight;
        private bool _isAlignment;
        private bool _isToneMapping;
        private bool _isMultiImages;
        private bool _isShowSettingsPopup;
        private bool _isSHowLoadingSpinner;
        private bool _isSettingsButtonEnabled;
        private HDRSettingsViewModel _hdrSettingsViewModel;
        private bool _isCreateHDRExecuting;


        #region Public Properties
        public bool IsChromaticAberrationRemovalVisible
        {
            get
            {
                return ApplicationHelper.Instance.IsEnabled(PermissionEnum.ChromaticAberrationRemoval);
            }
        }
        public string DenoiseDescription
        {
            get
            {
                return "Turn ON to remove low-light color noise while merging the brackets. \nNote: this will increase the processing time.".Translate();
            }
        }
        public ObservableCollection<HDRImage> Images
        {
            get
            {
                return this._images;
            }
            set
            {
                if (this._images != value)
                {
                    this._images = value;
                    this.RaisePropertyChanged(() => this.Images);
                }
            }
        }

        public HDRSettingsViewModel HdrSettingsViewModel
        {
            get
            {
                return this._hdrSettingsViewModel;
            }
            set
            {
                if (this._hdrSettingsViewModel != value)
                {
                    this._hdrSettingsViewModel = value;
                    this.RaisePropertyChanged(() => this.HdrSettingsViewModel);
                }
            }
        }

        /// <summary>
        /// Also written to ApplicationSettings, which OnNavigateTo reads back, so the choice
        /// carries over to the next visit.
        /// </summary>
        public bool IsToneMapping
        {
            get
            {
                return this._isToneMapping;
            }
            set
            {
                this._isToneMapping = value;
                ApplicationSettings.Instance.IsToneMappingEnabled = value;
                this.RaisePropertyChanged(() => this.IsToneMapping);
            }
        }

        /// <summary>
        /// Seeded from ApplicationSettings in Init only; unlike IsToneMapping, changes are not
        /// written back.
        /// </summary>
        public bool IsAlignment
        {
            get
            {
                return this._isAlignment;
            }
            set
            {
                this._isAlignment = value;
                this.RaisePropertyChanged(() => this.IsAlignment);
            }
        }

        public bool IsMultiImages
        {
            get
            {
                return this._isMultiImages;
            }
            set
            {
                this._isMultiImages = value;
                this.RaisePropertyChanged(() => this.IsMultiImages);
            }
        }

        public bool IsShowSettingsPopup
        {
            get
            {
                return this._isShowSettingsPopup;
            }
            set
            {
                this._isShowSettingsPopup = value;
                this.RaisePropertyChanged(() => this.IsShowSettingsPopup);
            }
        }

        public double MaxImageWidth
        {
            get
            {
                return this._maxImageWidth;
            }
            set
            {
                this._maxImageWidth = value;
                this.RaisePropertyChanged(() => this.MaxImageWidth);
            }
        }

        public double MaxImageHeight
        {
            get
            {
                return this._maxImageHeight;
            }
            set
            {
                this._maxImageHeight = value;
                this.RaisePropertyChanged(() => this.MaxImageHeight);
            }
        }

        public bool IsShowLoadingSpinner
        {
            get
            {
                return this._isSHowLoadingSpinner;
            }
            set
            {
                this._isSHowLoadingSpinner = value;
                this.RaisePropertyChanged(() => this.IsShowLoadingSpinner);
            }
        }

        public bool IsSettingsButtonEnabled
        {
            get
            {
                return this._isSettingsButtonEnabled;
            }
            set
            {
                this._isSettingsButtonEnabled = value;
                this.RaisePropertyChanged(() => this.IsSettingsButtonEnabled);
            }
        }

        public DelegateCommand CancelCommand
        {
            get
            {
                return this._cancelCommand ?? (this._cancelCommand = new DelegateCommand(this.CancelCommandExecute));
            }
        }

        public DelegateCommand CreateCommand
        {
            get
            {
                return this._createCommand ?? (this._createCommand = new DelegateCommand(this.CreateCommandExecute, this.CanCreateCommandExecute));
            }
        }

        /// <summary>
        /// Create is enabled only when the settings hold at least one image name and no creation is
        /// running. ImagesNameList stays null until SetImagesNames is first called.
        /// </summary>
        private bool CanCreateCommandExecute()
        {
            bool isButtonEnabled = false;
            if (HdrSettingsViewModel != null && HdrSettingsViewModel.ImagesNameList != null && HdrSettingsViewModel.ImagesNameList.Any())
            {
                isButtonEnabled = true;
            }
            return isButtonEnabled && !IsCreateHDRExecuting;
        }

        public DelegateCommand<HDRImage> RemoveImageFromHRDImagesCommand
        {
            get
            {
                return this._removeImageFromHRDImagesCommand ?? (this._removeImageFromHRDImagesCommand = new DelegateCommand<HDRImage>(this.RemoveImageFromHRDImagesCommandExecute, this.RemoveImageFromHRDImagesCommandCanExecute));
            }
        }


        /// <summary>
        /// The setter refreshes CreateCommand, so the button disables while creation runs and
        /// re-enables when OnNavigateTo clears the flag.
        /// </summary>
        public bool IsCreateHDRExecuting
        {
            get
            {
                return _isCreateHDRExecuting;
            }

            set
            {
                _isCreateHDRExecuting = value;
                CreateCommand.RaiseCanExecuteChanged();
            }
        }
        #endregion

        public HDRSelectViewModel()
        {
            this.Init();
        }


        /// <summary>
        /// Runs on every visit: it resets per-visit state, including a fresh settings view model,
        /// before starting the background load. The model and event wiring from Init are kept
        /// across visits.
        /// </summary>
        public void OnNavigateTo(IImageDocument document)
        {
            IsCreateHDRExecuting = false;
            this.IsShowLoadingSpinner = true;
            this.IsToneMapping = ApplicationSettings.Instance.IsToneMappingEnabled;
            this.Images = new ObservableCollection<HDRImage>();
            this.HdrSettingsViewModel = new HDRSettingsViewModel();
            this.CreateCommand.RaiseCanExecuteChanged();
            this.LoadImagesAsync();
        }


        public void OnNavigateFrom()
        {
        }


        /// <summary>
        /// Runs once per instance. It creates the model, subscribes to its events and copies the
        /// 660 by 350 preview bounds into the backing fields without raising change notification.
        /// </summary>
        private void Init()
        {
            this.HdrSettingsViewModel = new HDRSettingsViewModel();
            this.Images = new ObservableCollection<HDRImage>();
            this.IsShowLoadingSpinner = true;
            IsAlignment = ApplicationSettings.Instance.IsAlignmentEnabled;
            this._model = new HDRSelectModel();
            this._model.ApplicationClosing += this.OnApplicationClosing;
            this._model.NotificationRequired += this.OnNotificationRequired;
            this._maxImageWidth = this._model.PreviewMaxSize.Width;
            this._maxImageHeight = this._model.PreviewMaxSize.Height;

        }


        /// <summary>
        /// The model raises this from a loading task, so the dialog is shown through the
        /// dispatcher. The Yes button opens the upgrade page with the system's default handler.
        /// </summary>
        private void OnNotificationRequired(MessageBoxInfo messageBoxInfo)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                var result = MessageDialogBox.Show(messageBoxInfo.Text, messageBoxInfo.Caption, MessageBoxButton.YesNo, yesButtonText: "Upgrade Now".Translate(), noButtonText: "Upgrade Later".Translate());
                if (result == MessageBoxResult.Yes)
                {
                    Process.Start("http://upgrade.example/Cj");
                }
            });
        }


        /// <summary>
        /// Creates a new token source for each load; the task reads the field when it runs.
        /// </summary>
        private void LoadImagesAsync()
        {
            this._cancellationTokenSource = new CancellationTokenSource();
            var task = new Task(() =>
            {
                this.LoadImages(this._cancellationTokenSource.Token);
            });
            task.Start();
        }

        private void LoadImages(CancellationToken token)
        {
            IEnumerable<HDRImage> images;
            this.IsMultiImages = this._model.GetIsMultiImages();
            // StartLoad has already left the screen when it returns false.
            if (!this._model.StartLoad())
            {
                return;
            }

            // The first settings pass uses the raw strings from GetImagesToLoad, so the
            // reference-image list and the Create button work before labels are built.
            var templist = this._model.GetImagesToLoad().ToList();
            this.InitSettings(templist);

            try
            {
                // A cancelled GetImagesInfo ends the load here with the spinner still shown.
                images = this._model.GetImagesInfo(token);
                this.Images = new ObservableCollection<HDRImage>(images);
            }
            catch (OperationCanceledException)
            {
                return;
            }

            this.IsShowLoadingSpinner = false;
            // Create becomes available once entries exist, without waiting for thumbnails.
            CreateCommand.RaiseCanExecuteChanged();

            new Task(() =>
            {
                try
                {
                    this._model.LoadImagesPreviews(ref images, token);
                    // HDRImage raises no change notifications, so a new collection is assigned for
                    // the view to pick up the loaded bitmaps.
                    this.Images = new ObservableCollection<HDRImage>(images);
                    // Unless loading is cancelled first, SetPreviewSize inside InitSettings below
                    // replaces these values.
                    var size = this._model.PreviewSize;
                    this.MaxImageWidth = size.Width;
                    this.MaxImageHeight = size.Height;
                    // The denoise option is shown only when a RAW file was among the loaded
                    // images.
                    HdrSettingsViewModel.IsShowDenoise = _model.IsRawLoaded;
                }
                catch (OperationCanceledException)
                {
                    return;
                }

                // Catches a cancellation that arrives after the model's last check, before the
                // settings are relabeled.
                if (token.IsCancellationRequested)
                {
                    return;
                }

                var imagesNames = this._model.GetImagesNames().ToList();
                // The second pass swaps the reference-image choices for labels like "IMG_01 (EV
                // -2.0)" and resets the selection to the first one.
                this.InitSettings(imagesNames);
            }).Start();
        }

        /// <summary>
        /// Expects at least one name, since SetImagesNames selects the first. With 1 name, ghost
        /// reduction is hidden and the settings button is enabled only if chromatic aberration
        /// removal is permitted; with 3 names both are available.
        /// </summary>
        private void InitSettings(List<string> imagesNames)
        {
            this.IsMultiImages = imagesNames.Count > 1;
            this.SetPreviewSize(imagesNames);
            this.HdrSettingsViewModel.SetImagesNames(imagesNames);
            this.HdrSettingsViewModel.SetShowGhostReduction(imagesNames.Count > 1);
            IsSettingsButtonEnabled = IsChromaticAberrationRemovalVisible || imagesNames.Count != 1;
        }

        private void SetPreviewSize(List<string> imagesNames)
        {
            var size = this._model.GetPreviewSize(imagesNames.Count);
            this.MaxImageWidth = size.Width;
            this.MaxImageHeight = size.Height;
        }

        /// <summary>
        /// Amount is the selected entry's position in AmountList cast to the enum, which relies on
        /// that list keeping Enum.GetNames order. ImageNumber is -1 when the selected name is not
        /// in the list. Chromatic aberration removal is sent only when it is both permitted and
        /// checked.
        /// </summary>
        private HDRSettings GetHDRSettings()
        {
            return new HDRSettings
            {
                Amount = (GhostReductionAmount)HdrSettingsViewModel.AmountList.IndexOf(HdrSettingsViewModel.SelectedAmount),
                ImageNumber = HdrSettingsViewModel.ImagesNameList.IndexOf(HdrSettingsViewModel.SelectedImage),
                IsAlignment = this.IsAlignment,
                SingleImageHDR = this.IsToneMapping,
                IsChromaticAberrationRemoval = ApplicationHelper.Instance.IsEnabled(PermissionEnum.ChromaticAberrationRemoval) && HdrSettingsViewModel.IsChromaticAberrationRemoval,
                IsGhostReduction = HdrSettingsViewModel.IsGhostReduction,
                IsDenoiseEnabled = HdrSettingsViewModel.IsDenoise
            };
        }

        /// <summary>
        /// Stops any running load before the model navigates away or closes the application.
        /// </summary>
        private void CancelCommandExecute()
        {
            if (this._cancellationTokenSource.Token.CanBeCanceled)
            {
                this._cancellationTokenSource.Cancel();
            }

            this._model.Cancel();
        }

        /// <summary>
        /// Disables Create and stops preview loading, then builds and submits the settings on a
        /// background task. IsCreateHDRExecuting is cleared again only by OnNavigateTo.
        /// </summary>
        private void CreateCommandExecute()
        {
            IsCreateHDRExecuting = true;
           
            if (this._cancellationTokenSource.Token.CanBeCanceled)
            {
                this._cancellationTokenSource.Cancel();
            }

            var task = new Task(() =>
            {
                _model.Create(GetHDRSettings());
            });
            task.Start();
        }

        /// <summary>
        /// Removes the entry from both the model and the view and refreshes whether another removal
        /// is allowed. It then reruns InitSettings with the GetImagesToLoad strings, not the
        /// name-and-EV labels.
        /// </summary>
        private void RemoveImageFromHRDImagesCommandExecute(HDRImage image)
        {
            this._model.RemoveImageFromHDRImages(image);
            this.Images.Remove(image);
            this.RemoveImageFromHRDImagesCommand.RaiseCanExecuteChanged();
            var templist = this._model.GetImagesToLoad().ToList();
            this.InitSettings(templist);
        }

        /// <summary>
        /// Shutdown has to run on the UI thread, and this event can arrive from a loading task.
        /// </summary>
        private void OnApplicationClosing()
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                Application.Current.Shutdown();
            });
        }

        /// <summary>
        /// Keeps the last remaining image from being removed.
        /// </summary>
        private bool RemoveImageFromHRDImagesCommandCanExecute(HDRImage image)
        {
            return this.Images.Count > 1;
        }
    }
}
