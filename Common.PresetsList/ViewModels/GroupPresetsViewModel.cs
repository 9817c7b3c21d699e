using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Common.Core.DataModels;
using Common.Localizer.Helpers;
using Common.MVVM;
using Common.MVVM.DataModels;
using Common.MVVM.DataModels.Enums;
using Common.Core.Containers;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.Infrastructure.Structs;
using Common.PresetsList.UserControls;

using Prism.Commands;

namespace Common.PresetsList.ViewModels
{
    /// <summary>
    /// Класс отвечает за список групп пресетов
    /// </summary>
    public class GroupPresetsViewModel : ObservableItem
    {
        #region Fields

        private readonly Models.PresetsListModel _model;
        private ObservableCollection<GroupItemViewModel> _groups;
        private GroupItemViewModel _selectedGroup;
        /// <summary>
        /// The last group reported through SelectedGroupChanged or set by SetGroupsPreset. It is
        /// used to return after the More group is chosen.
        /// </summary>
        private GroupItemViewModel _previousSelected;
        private bool _isShowPopup;

        #endregion Fields

        #region Actions

        /// <summary>
        /// Action привязанный к изменению группы пресетов
        /// </summary>
        public Action<int> SelectedGroupChanged;

        /// <summary>
        /// Action обновления списка групп (удалили/добавили категорию)
        /// </summary>
        public Action<GroupPreset> DeleteGroup;

        #endregion Actions

        #region Properties

        /// <summary>
        /// коллекция групп пресетов
        /// </summary>
        public ObservableCollection<GroupItemViewModel> Groups
        {
            get { return _groups; }
            set
            {
                // Only the user groups present at assignment are wired to forward deletion. Items
                // added later to the same collection are not wired. The value must not be null,
                // because Where is called on it.
                if (_groups != value)
                {
                    var groups = value;
                    // Подписались на удаление группы для пользовательских групп
                    groups.Where(group => group.IsUsersPreset)
                        .ToList()
                        .ForEach(@group => @group.DeleteGroup = DeletePresetsGroup);

                    _groups = groups;
                    RaisePropertyChanged(() => Groups);
                }
            }
        }

        /// <summary>
        /// Action привязанный к удалению категории пользователя
        /// </summary>
        private void DeletePresetsGroup(GroupPreset group)
        {
            // Forwards to the outer DeleteGroup. Nothing happens if that is unassigned.
            DeleteGroup?.Invoke(@group);
        }

        /// <summary>
        /// выбранная группа пресетов.
        /// </summary>
        public GroupItemViewModel SelectedGroup
        {
            get { return _selectedGroup; }
            set
            {
                if (_selectedGroup != value)
                {
                    _selectedGroup = value;
                    RaisePropertyChanged(() => SelectedGroup);
                }
            }
        }

        /// <summary>
        /// Флаг отображения блока загрузки файлов
        /// </summary>
        public bool IsShowPopup
        {
            get { return _isShowPopup; }
            set
            {
                if (_isShowPopup != value)
                {
                    _isShowPopup = value;
                    RaisePropertyChanged(() => IsShowPopup);
                }
            }
        }

        #endregion Properties

        #region Commands

        private DelegateCommand _groupChangeCommand;

        /// <summary>
        /// Команда привязанная к изменению группы пресетов
        /// </summary>
        public DelegateCommand GroupChangeCommand
        {
            get
            {
                if (_groupChangeCommand == null)
                {
                    _groupChangeCommand = new DelegateCommand(GroupChangeCommandExecute);
                }

                return _groupChangeCommand;
            }
        }

        #endregion Commands

        #region Constructors

        public GroupPresetsViewModel(Models.PresetsListModel model)
        {
            _model = model;
            // Starts non-null so that SelectGroupByName and SelecteGroupInUI can run before the
            // first SetGroupsPreset.
            Groups = new ObservableCollection<GroupItemViewModel>();
            // Makes this instance the handler for the shared SelectGroup mediator command.
            CommandMediatorContainer.Instance.GetMediator<ICommonCommandMediatorContainer>().PresetsCommands.SelectGroup.ActionExecute = SelectGroupByName;
        }

        /// <summary>
        /// Команда для выбора группы пресета по имени. Эта группа, будет отображена в UI, а так же будет выбрана чтобы были отображены ее пресеты.
        /// </summary>
        private void SelectGroupByName(string groupName)
        {
            // The incoming name is mapped to its display name before it is matched against
            // GroupName. An unknown name leaves the selection unchanged.
            string groupNameToSelect = _model.GetGroupDisplayName(groupName);
            var groupItem = _groups.FirstOrDefault(item => item.GroupName == groupNameToSelect);
            if (groupItem == default(GroupItemViewModel))
            {
                return;
            }

            // Changes only the UI selection. SelectedGroupChanged is not raised from here.
            SelecteGroupInUI(groupItem.IdGroup);
        }


        #endregion Constructors

        #region Methods

        public void SelecteGroupInUI(int idGroup)
        {
            // An id that is not in Groups clears the selection.
            SelectedGroup = Groups.FirstOrDefault(i => i.IdGroup == idGroup);
        }

        #region Command Methods

        /// <summary>
        /// Команда для изменения группы пресетов
        /// </summary>
        private void GroupChangeCommandExecute()
        {
            // Every group change closes the popup, including one with no selection.
            IsShowPopup = false;

            if (SelectedGroup != null)
            {
                RaiseSelectedGroupChanged(SelectedGroup.IdGroup);
            }
        }

        #endregion Command Methods

        #region Private Methods

        /// <summary>
        /// Метод который вызываем для оповещения что группа была изменена
        /// </summary>
        private void RaiseSelectedGroupChanged(int idGroup)
        {
            // Choosing the More group does not show its presets. It opens the more-presets
            // page, restores the previous selection and reports that group instead.
            if (idGroup == (int)GroupPresets.More)
            {
                MoreGroupCommand();
                if (_previousSelected != null && _previousSelected.IdGroup != (int)GroupPresets.More)
                {
                    SelecteGroupInUI(_previousSelected.IdGroup);

                    // Re-running the command raises SelectedGroupChanged for the restored group.
                    GroupChangeCommandExecute();
                }

                return;
            }

            // Отобразим выбор
            SelectedGroupChanged?.Invoke(idGroup);
            // The More branch returns before this line, so that choice is not recorded here.
            _previousSelected = SelectedGroup;
        }

        /// <summary>
        /// Метод для перехода на сайт для просмотра большего количества пресетов
        /// </summary>
        private void MoreGroupCommand()
        {
            // Убираем меню для выбора групп.
            IsShowPopup = false;

            // Ссылка на сайт с доп пресетами
            UrlManager.Instance.OpenUrl(UrlManager.Instance.UrlGetMorePresets);
        }

        #endregion PrivateMethods

        /// <summary>
        /// Rebuilds every item view model, then reselects by id because the old instances are gone.
        /// SelectedGroupChanged is not raised, and the popup state is not changed.
        /// </summary>
        public void SetGroupsPreset(IEnumerable<GroupPreset> groups)
        {
            //зафиксируем выбранный в настоящий момент элемент
            int? selectedItem = SelectedGroup?.IdGroup;

            //подготовим данные для отбражения
            var list = groups.Select(item => new GroupItemViewModel(item)).ToList();

            //перерисуем группы
            Groups = new ObservableCollection<GroupItemViewModel>(list);

            if (selectedItem != null)
            {
                // If the remembered id no longer exists, the selection becomes null.
                SelecteGroupInUI(selectedItem.Value);
            }
            else
            {
                // With no earlier selection, the group with id 1 is selected.
                SelecteGroupInUI(1);
            }

            // Keeps the restore target in step with the new collection.
            _previousSelected = SelectedGroup;
        }
        #endregion Methods
    }
}
