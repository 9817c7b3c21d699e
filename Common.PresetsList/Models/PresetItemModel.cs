/*
 * Wraps one preset's DTO for the preset list, keeping its name, favorite flag and amount in step
 * with the DTO and passing every change on to the owning PresetsListModel. Amount is held here as
 * an integer percent while the DTO holds a fraction, and SetAmount writes both. Rename, copy and
 * show-in-folder work on PresetFilePath; when renaming or copying throws
 * UnauthorizedAccessException, the user is offered a restart of the application with elevation.
 * Setting PictureSource raises ImageSourceChanged so listeners can redraw the preview.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Common.Core.Containers;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using Common.Localizer.Helpers;
using Application = System.Windows.Forms.Application;

namespace Common.PresetsList.Models
{
    using Filters = Common.Infrastructure.Enums.Filters;

    public class PresetItemModel
    {
        /// <summary>
        /// Starts as the DTO's path and is rewritten by RenamePreset; ShowInfolder opens the
        /// directory that holds it.
        /// </summary>
        public string PresetFilePath;
        private PresetsListModel _parent;

        private ImageSource _preview;

        public PresetItemModel(IFiltersGroupDTO dto,PresetsListModel parent)
        {
            DTO = dto;
            Name = dto.Name;
            // Group id 2 marks user presets (the list view model uses the same id for its custom
            // presets message); any other group leaves the flag false.
            if (dto.IdGroup == 2)
                IsUserPreset = true;

            IsFavorite = dto.IsFavorite;
            this._parent = parent;
            Position = -1;
            // The fraction becomes a rounded percent and SetAmount writes it back, so the DTO is
            // cut to hundredths: 0.756 gives 75.6, rounds to 76, and the DTO then holds 0.76.
            SetAmount((int)Math.Round(dto.Amount*100));
            PresetFilePath = dto.PresetFilePath;
        }

        public int Amount { get; set; }
        /// <summary>
        /// Является ли пресет избранным
        /// </summary>
        public bool IsFavorite { get; set; }
        /// <summary>
        /// Имя пресета
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// id пресета
        /// </summary>
        public uint ID { get; }

        /// <summary>
        /// The empty delegate lets the setter raise the event without a null check when nobody has
        /// subscribed.
        /// </summary>
        public event EventHandler ImageSourceChanged = delegate { };

        /// <summary>
        /// DTO пресета
        /// </summary>
        public IFiltersGroupDTO DTO { get; private set; }
        /// <summary>
        /// Позиция пресета в списке. Если -1, то элемент добавляется в конец списка.
        /// </summary>
        public int Position { get; set; }
        public bool IsUserPreset { get; set; }

        /// <summary>
        /// Превью пресета.
        /// </summary>
        public ImageSource PictureSource
        {
            get => _preview;
            set
            {
                _preview = value;
                // Raised on every assignment, even when the same image is set again.
                ImageSourceChanged(this, EventArgs.Empty);
            }
        }

        internal void PreviewUpdateAmount(int value)
        {
            SetAmount(value);
            // The parent receives the DTO's fraction, not the integer percent; this and
            // UpdateAmount differ only in which parent method they call.
            _parent.PreviewUpdateFiltersAmount(DTO, DTO.Amount);
        }

        internal void UpdateAmount(int value)
        {
            SetAmount(value);
            _parent.UpdateFiltersAmount(DTO, DTO.Amount);
        }

        /// <summary>
        /// Example: 50 sets Amount to 50 and DTO.Amount to 0.5. The parent is not told; callers
        /// that need that use PreviewUpdateAmount or UpdateAmount.
        /// </summary>
        public void SetAmount(int value)
        {
           Amount = value;
           DTO.Amount = value/100.0;
        }

        internal void FavoriteChanged(bool value)
        {
            // Compared with the DTO, so a repeated call with the same value never reaches the
            // parent.
            if (value != DTO.IsFavorite)
            {
                DTO.IsFavorite = value;
                IsFavorite = value;
                _parent.UpdateFavorite(DTO, IsFavorite);
            }

        }

        public void DeletePreset()
        {
            _parent.DeleteCustomPreset(DTO);
        }

        public void UpdatePreset()
        {
            // The custom preset is deleted first, and the parent is then asked to update the
            // preset by its current Name.
            DeletePreset();
            _parent.UpdatePreset(Name);
        }

        /// <summary>
        /// Открыть папку пресета
        /// </summary>
        internal void ShowInfolder()
        {
             System.Diagnostics.Process.Start("explorer", System.IO.Path.GetDirectoryName(PresetFilePath));
        }

        internal void CopyPreset(string newFileFullPath)
        {
            try
            {
                // Only access-denied errors are caught here; any other exception reaches the
                // caller.
                _parent.CopyCustomPreset(DTO, newFileFullPath);
            }
            catch (UnauthorizedAccessException e)
            {
                AskAdminPermission();
            }
        }

        internal void RenamePreset(string newName)
        {
            try
            {
                string presetExt = Common.Core.Containers.AppStorages.AppSettings.GetPresetExtension(true);

                // A preset with an AutoMask or IrisFilter filter is kept as a folder two levels
                // above its file. For the file D:\Presets\Old.ext\masks\p.xml, dirPath is
                // D:\Presets\Old.ext and maskPath is D:\Presets; the folder moves to
                // D:\Presets\New.ext and the path becomes D:\Presets\New.ext\masks\p.xml.
                if (DTO.Filters.Any(filter=>filter.FilterType == Filters.AutoMask || filter.FilterType == Filters.IrisFilter))  
                {
                    //path за размерами и маской должен быть в папке
                    string maskPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(PresetFilePath, "..\\..\\..")); //путь за масками
                    string dirPath = System.IO.Path.GetFullPath(System.IO.Path.Combine(PresetFilePath, "..\\..")); //путь до папки
                    string fileFullPath = $"{maskPath}\\{newName}{presetExt}"; //новый путь за масками и размером
                    Directory.Move(dirPath, fileFullPath);
                    PresetFilePath = PresetFilePath.Replace(dirPath, fileFullPath);
                }
                else
                {
                    // A plain preset file is renamed inside its own directory; File.Move throws if
                    // a file with the new name already exists.
                    string fileFullPath = $"{Path.GetDirectoryName(PresetFilePath)}\\{newName}{presetExt}";
                    File.Move(PresetFilePath,fileFullPath);
                    PresetFilePath = fileFullPath;
                }
                // Name changes only after the move has succeeded.
                Name = newName;

                // A null result from the parent leaves the existing DTO in place.
                var newDTO = _parent.RenamePreset(PresetFilePath, Name);
                if (newDTO != null)
                {
                    DTO = newDTO;
                }
            }
            catch (UnauthorizedAccessException e)
            {
                // If the exception comes from the parent rename call, PresetFilePath and Name
                // already hold the new values at this point.
                AskAdminPermission();
                return;
            }
        }

        internal string PresetDialogFilter
        {
            get
            {
                string presetExt = Common.Core.Containers.AppStorages.AppSettings.GetPresetExtension(true);
                string presetName = TranslatorExtension.ReplaceAppName(TranslatorExtension.Translate("<AppName> Preset File"));
                // Builds a file-dialog filter of the form "translated name (*ext)|*ext".
                return $"{presetName} (*{presetExt})|*{presetExt}";
            }
        }

        void AskAdminPermission()
        {
            if (MessageBox.Show(TranslatorExtension.ReplaceAppName(
                TranslatorExtension.Translate("You need to run <AppName> as Administrator. Application will restart and system may ask you Administrator password to perform this action.")), "",MessageBoxButton.OKCancel) ==
                MessageBoxResult.OK)
            {
                // Cancel does nothing, so the failed operation is simply dropped; OK starts an
                // elevated copy and closes this one.
                Elevate();
                // Elevate swallows any exception from the start, so shutdown follows whether or
                // not the elevated copy was launched.
                System.Windows.Application.Current.Shutdown();
            }
           
        }

        void Elevate()
        {
            // With UseShellExecute, the "runas" verb asks Windows for elevation; the same
            // executable is started in the current working directory and gets no arguments.
            var info = new System.Diagnostics.ProcessStartInfo
            {
                UseShellExecute = true,
                WorkingDirectory = Environment.CurrentDirectory,
                FileName = Application.ExecutablePath,
                Verb = "runas",
            };
            try
            {
                System.Diagnostics.Process.Start(info);
            }
            catch
            {
            }
        }


    }
}
