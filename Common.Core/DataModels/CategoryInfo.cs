using System.Collections.Generic;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Экземпляр - запись в каталоге корректирующих слоев
    /// </summary>
    public class CategoryInfo
    {
        /// <summary>
        /// Имя корректирующих слоев СВЯЗАННЫХ В КАТЕГОРИЮ
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Скрытые ли корректирующие слои СВЯЗАННЫЕ В КАТЕГОРИЮ ИЗ ОСНОВНОГО ОКНА
        /// </summary>
        public bool IsHidden { get; }

        /// <summary>
        /// Список корректирующих слоев СВЯЗАННЫХ В КАТЕГОРИЮ
        /// </summary>
        public List<AdjustmentLayerInfo> AdjustmentLayersInfo { get; }

        /// <summary>
        /// Информация об категории
        /// </summary>
        /// <param name="name">Имя</param>
        /// <param name="isHidden">Скрывать ли из интерфейса</param>
        /// <param name="_adjustmentLayersInfo">Список слоев</param>
        public CategoryInfo(string name, bool isHidden, List<AdjustmentLayerInfo> _adjustmentLayersInfo)
        {
            // The list is stored as given, so changes made by the caller show up in this entry.
            Name = name;
            IsHidden = isHidden;
            AdjustmentLayersInfo = _adjustmentLayersInfo;
        }
    }
}
