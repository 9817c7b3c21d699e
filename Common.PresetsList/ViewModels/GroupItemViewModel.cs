/*
 * Wraps one GroupPreset for display in the group list and lets the user delete it. The constructor
 * copies the id and name, sets IsUsersPreset as the inverse of IsStandartPreset, and loads the
 * picture: from packaged resources for standard groups, or from a file on disk for user groups.
 * DeleteGroupCommand asks for confirmation and, only on Yes, passes the wrapped GroupPreset to the
 * DeleteGroup action, which the owning list assigns for user groups only.
 */
using System;
using System.IO;
using System.Windows;
using Common.Core.DataModels;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Common.Core.Containers;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Structs;
using Common.PresetsList.UserControls;
using System.Windows.Media.Imaging;

using Prism.Commands;

namespace Common.PresetsList.ViewModels
{
    public class GroupItemViewModel : ObservableItem
    {
        #region Fields

        private GroupPreset _currentGroup;

        #endregion Fields

        #region Properties

        public int IdGroup { get; private set; }
        public string GroupName { get; private set; }
        public BitmapSource Picture { get; private set; }

        /// <summary>
        /// Флаг определяет пользовательская группа или стандартная
        /// </summary>
        public bool IsUsersPreset { get; private set; }

        /// <summary>
        /// Action отвечает за удаление группы пользователя
        /// </summary>
        public Action<GroupPreset> DeleteGroup { get; set; }

        #endregion Properties

        #region Command

        private DelegateCommand _deleteGroupCommand { get; set; }

        /// <summary>
        /// Удаление группы пользователя
        /// </summary>
        public DelegateCommand DeleteGroupCommand
        {
            get
            {
                // Created on first access and cached, so every binding gets the same command
                // instance.
                if (_deleteGroupCommand == null)
                {
                    _deleteGroupCommand = new DelegateCommand(DeleteGroupCommandExecute);
                }

                return _deleteGroupCommand;
            }
        }

        #endregion Command

        #region Constructor

        public GroupItemViewModel(GroupPreset group)
        {
            _currentGroup = group;

            IdGroup = group.Id;
            GroupName = group.Name;
            IsUsersPreset = !group.IsStandartPreset;
            Picture = GetResource(group);
        }

        #endregion Constructor

        #region PrivateMethods

        private BitmapSource GetResource(GroupPreset group)
        {
            //для стандартных групп 

            if (group.IsStandartPreset)
            {
                return new BitmapImage(new Uri($"pack://application:,,,/Resources/{group.PathToImage}@2x.png", UriKind.Absolute));
            }
            //для пользовательских
            Uri url = new Uri(group.PathToImage);
            var resource = new BitmapImage();
            try
            {
                using (var stream = new FileStream(@group.PathToImage, FileMode.Open, FileAccess.Read))
                {
                    //создаем BitmapImage
                    resource.BeginInit();
                    // OnLoad makes the whole image decode during EndInit, so the pixels are in
                    // memory before the using block disposes the stream; without it the image
                    // would try to read from a closed stream later.
                    resource.CacheOption = BitmapCacheOption.OnLoad;
                    resource.StreamSource = stream;
                    resource.EndInit();
                    //таким образом удаем риск блокировки файла
                    stream.Close();
                }
            }
            catch
            {
                //ничего не делаем, чтобы не бросать ошибку
            }

            // A missing file makes FileStream throw, which the empty catch swallows; this check
            // then returns null instead of the uninitialised BitmapImage.
            return File.Exists(group.PathToImage) ? resource : null;
        }

        #endregion PrivateMethods

        #region Comand methods

        /// <summary>
        /// Метод на удаление группы пользователя
        /// </summary>
        private void DeleteGroupCommandExecute()
        {
            // The first argument is the message text and the second is the caption, which is
            // formatted with GroupName; both are translated first.
            var dialogResult = MessageBox.Show(TranslatorExtension.Translate("The category and all presets will be removed.\nYou can always add these presets again."), //Категория и все пресеты будут удалены. \nВы всегда можете добавить эти пресеты еще раз.
                                               string.Format(TranslatorExtension.Translate("Are you sure you want to remove '{0}'?"), GroupName),
                                               MessageBoxButton.YesNo); //Вы уверены, что хотите удалить '{0}'?

            if (dialogResult != MessageBoxResult.Yes)
            {
                return;
            }

            // With no handler assigned, a confirmed delete does nothing.
            DeleteGroup?.Invoke(_currentGroup);
        }

        #endregion Comand methods
    }
}
