/*
 * Wraps a PresetItemModel as one item in the presets list, forwarding name, picture, amount and
 * favourite state to the model. Amount is kept in a local field seeded from the model once. The
 * two amount commands push it to the model as a final or a preview update, and AmountChanged sets
 * it from outside and calls SetAmount. User presets also get a context menu whose entries bind to
 * lazily created commands for update, delete, rename, show-in-folder and export. Rename and export
 * open modal dialogs and touch the model only when the user confirms. The model's
 * ImageSourceChanged event is relayed as a PictureSource change notification.
 */
using System.Collections.ObjectModel;
using System.Windows.Controls;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Common.Core.Containers;
using Common.PresetsList.Models;
using Common.PresetsList.UserControls;
using System.Windows.Media;
using System;

using Prism.Commands;

using MessageBox = System.Windows.MessageBox;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using DialogResult = System.Windows.Forms.DialogResult;
using Label = System.Windows.Controls.Label;

namespace Common.PresetsList.ViewModels
{
    public class PresetItemViewModel : ObservableItem
    {
        #region Commands

        private DelegateCommand _amountChangedCommand;
        private DelegateCommand _previewAmountChangedCommand;
        private DelegateCommand _updateWithCurrentSettingsCommand;
        private DelegateCommand _deleteCommand;
        private DelegateCommand _renameCommand;
        private DelegateCommand _showInFolderCommand;
        private DelegateCommand _exportCommand;

        #endregion Commands

        /// <summary>
        /// Decides whether InitPresetMenuModel builds the context menu.
        /// </summary>
        public bool IsUserPreset => this.Model.IsUserPreset;

        #region Fields

        private int _amount;

        /// <summary>
        /// Stays null for standard presets, because InitPresetMenuModel returns before creating it.
        /// </summary>
        private ObservableCollection<CommonMenuItem> _popupMenuLayerSettings;

        #endregion Fields

        /// <summary>
        /// Меню для пресетов пользователя.
        /// </summary>
        public ObservableCollection<CommonMenuItem> PopupMenuLayerSettings
        {
            get
            {
                return _popupMenuLayerSettings;
            }
            set
            {
                // Raises a notification on every set, even when the same collection is assigned
                // again.
                _popupMenuLayerSettings = value;
                RaisePropertyChanged(() => PopupMenuLayerSettings);
            }
        }

        #region Properties

        public PresetItemModel Model { get; private set; }
        #region Commands

        public DelegateCommand AmountChangedCommand
        {
            get
            {
                if (_amountChangedCommand == null)
                {
                    // Built on first access and cached; the lambda calls
                    // AmountChangedCommandExecute, which sends the current Amount to the model.
                    _amountChangedCommand = new DelegateCommand(() =>
                                                                {
                                                                    AmountChangedCommandExecute();
                                                                });
                }
                return _amountChangedCommand;
            }
        }

        public DelegateCommand PreviewAmountChangedCommand
        {
            get
            {
                if (_previewAmountChangedCommand == null)
                {
                    _previewAmountChangedCommand = new DelegateCommand(() =>
                                                                       {
                                                                           PreviewAmountChangedCommandExecute();
                                                                       });
                }
                return _previewAmountChangedCommand;
            }
        }

        /// <summary>
        /// Обновления пресета текущими параметрами
        /// </summary>
        public DelegateCommand UpdateWithCurrentSettingsCommand
        {
            get
            {
                // Same lazy caching as the other commands: the ?? creates the command only while
                // the field is still null.
                return _updateWithCurrentSettingsCommand ??
                       (_updateWithCurrentSettingsCommand =
                           new DelegateCommand(UpdateWithCurrentSettingsCommandExecute));
            }
        }

        /// <summary>
        /// Удаление пресета
        /// </summary>
        public DelegateCommand DeleteCommand
        {
            get { return _deleteCommand ?? (_deleteCommand = new DelegateCommand(DeleteCommandExecute)); }
        }

        /// <summary>
        /// Переименование
        /// </summary>
        public DelegateCommand RenameCommand
        {
            get { return _renameCommand ?? (_renameCommand = new DelegateCommand(RenameCommandExecute)); }
        }

        /// <summary>
        /// Открытие в папке пресета
        /// </summary>
        public DelegateCommand ShowInfolderCommand
        {
            get { return _showInFolderCommand ?? (_showInFolderCommand = new DelegateCommand(ShowInfolderCommandExecute)); }
        }

        /// <summary>
        /// Экспорт пресета
        /// </summary>
        public DelegateCommand ExportCommand
        {
            get { return _exportCommand ?? (_exportCommand = new DelegateCommand(ExportCommandExecute)); }
        }

        #endregion Commands

        #endregion Properties

        #region Constructor

        public PresetItemViewModel(PresetItemModel model)
        {
            Model = model;
            // Bindings on PictureSource read through to the model, so they need this event to know
            // when to refresh.
            Model.ImageSourceChanged += OnImageSourceChanged;
            // Copied once here; later changes in the model show up only if AmountChanged or the
            // Amount setter is called.
            Amount = Model.Amount;

            InitPresetMenuModel();
        }

        /// <summary>
        /// Инициализация меню для пресетов пользователя.
        /// </summary>
        private void InitPresetMenuModel()
        {
            // Standard presets get no menu, so PopupMenuLayerSettings remains null for them.
            if (!this.Model.IsUserPreset)
            {
                return; //Меню Контекста для стандартных пресетов не нужно кроме Избранного/Не избранного, поэтому ничего не делаем.
            }

            // Assigned to the field so the constructor raises no change notification.
            _popupMenuLayerSettings = new ObservableCollection<CommonMenuItem>();

            // Menu order is Update, separator, Delete, Rename, Show in folder, separator, Export;
            // labels are translated once at construction.
            this.PopupMenuLayerSettings.Add(new CommonMenuItem(TranslatorExtension.Translate("Update with current settings"), this.UpdateWithCurrentSettingsCommand, MenuItemTypeEnum.Simple));           
            this.PopupMenuLayerSettings.Add(new CommonMenuItem(null, MenuItemTypeEnum.Separator)); //Разделитель.
            this.PopupMenuLayerSettings.Add(new CommonMenuItem(TranslatorExtension.Translate("Delete"), this.DeleteCommand, MenuItemTypeEnum.Simple));
            this.PopupMenuLayerSettings.Add(new CommonMenuItem(TranslatorExtension.Translate("Rename"), this.RenameCommand, MenuItemTypeEnum.Simple));
            this.PopupMenuLayerSettings.Add(new CommonMenuItem(TranslatorExtension.Translate("Show in folder"), this.ShowInfolderCommand, MenuItemTypeEnum.Simple));
            this.PopupMenuLayerSettings.Add(new CommonMenuItem(null, MenuItemTypeEnum.Separator)); //Разделитель.
            this.PopupMenuLayerSettings.Add(new CommonMenuItem(TranslatorExtension.Translate("Export"), this.ExportCommand, MenuItemTypeEnum.Simple));
        }

        #endregion Constructor

        #region Proeprties

        public string Name
        {
            get { return Model.Name; }
            set
            {
                Model.Name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public ImageSource PictureSource => Model.PictureSource;

        public int Amount
        {
            get { return _amount; }
            set
            {
                // Raises a notification only on a real change, so setting the same amount again
                // does not re-trigger bindings.
                if (value != _amount)
                {
                    _amount = value;
                    RaisePropertyChanged(() => Amount);
                }
            }
        }

        public bool IsFavorite
        {
            get { return Model.IsFavorite; }
            set
            {
                // Only forwards to the model; nothing is stored or raised here, and the getter
                // always reads the model's value.
                Model.FavoriteChanged(value);
            }
        }

        #endregion Proeprties

        #region CommandMethods

        private void AmountChangedCommandExecute()
        {
            // Commits the value; PreviewAmountChangedCommandExecute sends the same Amount through
            // PreviewUpdateAmount instead.
            Model.UpdateAmount(Amount);
        }

        private void PreviewAmountChangedCommandExecute()
        {
            Model.PreviewUpdateAmount(Amount);
        }

        /// <summary>
        /// Метод обновления пресета без закрытия диалога выбора пресетов
        /// </summary>
        private void UpdateWithCurrentSettingsCommandExecute()
        {
            Model.UpdatePreset();
        }

        /// <summary>
        /// Метод для удаления текущего пресета
        /// </summary>
        public void DeleteCommandExecute()
        {
            Model.DeletePreset();
        }

        /// <summary>
        /// Метод для переименования пресета
        /// </summary>
        public void RenameCommandExecute()
        {
            var renameDialog = new RenamePresetDialog();
            // The dialog's size is subtracted from the window's half-size. For example, an
            // 800x1000 main window and a 200x400 dialog give Top 300 and Left 300, before the
            // window's own screen offset is added.
            renameDialog.SetPositionToCeterWindow(System.Windows.Application.Current.MainWindow); // Для диалога переименования пресета ставим позицию по центру приложения
            renameDialog.SetExistingPresetName(Name);
            renameDialog.SetFocusToTextBox();

            // Blocks until the dialog hides; its bool? return is ignored, and the outcome is read
            // from the dialog's own properties.
            var dialogResult = renameDialog.ShowDialog();

            // Closing without Rename leaves IsDiagResultOk false, and an empty name is refused
            // here even though the dialog already disables Rename for blank text.
            if (renameDialog.IsDiagResultOk == false ||
                string.IsNullOrEmpty(renameDialog.NamePreset)) return;

            Model.RenamePreset(renameDialog.NamePreset);

            // Name reads from the model, so bindings are told to re-read it after RenamePreset.
            RaisePropertyChanged(() => Name);
        }
        /// <summary>
        /// Метод для отображения текущего пресета в папке
        /// </summary>
        public void ShowInfolderCommandExecute()
        {
            Model.ShowInfolder();
        }

        /// <summary>
        /// Метод для экспорта текущего пресета
        /// </summary>
        public void ExportCommandExecute()
        {
            var dialog = new SaveFileDialog();
            dialog.Title = "Export preset";
            // The argument false is passed as shown to GetPresetExtension; the returned value
            // becomes the default extension, which AddExtension appends to a typed name that lacks
            // one.
            dialog.DefaultExt = Common.Core.Containers.AppStorages.AppSettings.GetPresetExtension(false);
            dialog.Filter = Model.PresetDialogFilter;
            dialog.AddExtension = true;

            // Cancelling the dialog returns without copying anything.
            if (dialog.ShowDialog() != DialogResult.OK) return;

            Model.CopyPreset(dialog.FileName);                            
        }

        #endregion CommandMethods

        #region Methods

        public void AmountChanged(int amount)
        {
            // An unchanged amount returns early, so SetAmount is not called again for the same
            // value.
            if (Amount == amount)
            {
                return;
            }

            Amount = amount;
            Model.SetAmount(Amount);
        }


        #endregion Methods

        #region Event Handlers

        private void OnImageSourceChanged(object sender, System.EventArgs e)
        {
            // Relays the model's event so that bindings on PictureSource fetch the new image.
            RaisePropertyChanged(() => PictureSource);
        }

        #endregion Event Handlers
    }

}
