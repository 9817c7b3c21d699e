using System;
using System.Collections.Generic;
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs
{
    /// <summary>
    /// Unlike PresetsEventArgs, this class does not derive from EventArgs.
    /// </summary>
    public class PresetEventArgs 
    {
        public PresetItemModel Model { get; private set; }

        /// <summary>
        /// Класс представляет данные о пресете как таковом.
        /// Используется моделью для сообщений об изменений по отдельному пресету
        /// </summary>
        /// <param name="model"></param>
        public PresetEventArgs(PresetItemModel model)
        {
            Model = model;
        }
    }

    public class PresetsEventArgs : EventArgs
    {
        /// <summary>
        /// Update makes the list re-request previews for its current items. New replaces the items
        /// and selects group IdGroup.
        /// </summary>
        public enum TypeUpdate
        {
            Update,
            New
        }

        public TypeUpdate Type { get; private set; }

        /// <summary>
        /// The receiver enumerates this twice, once to build items and once to request previews, so
        /// a lazy sequence is evaluated twice.
        /// </summary>
        public IEnumerable<PresetItemModel> Presets { get; private set; }

        public int IdGroup { get; private set; }

        /// <summary>
        /// Класс представляет данные не непосредственных моделей пресетов (всего списка пресетов)
        /// </summary>
        /// <param name="presets"></param>
        /// <param name="idGroup"></param>
        /// <param name="type"></param>
        public PresetsEventArgs(IEnumerable<PresetItemModel> presets, int idGroup, TypeUpdate type)
        {
            Presets = presets;
            IdGroup = idGroup;
            Type = type;
        }
    }
}
