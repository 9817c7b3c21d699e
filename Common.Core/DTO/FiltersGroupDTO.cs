using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces.Filters;

namespace Common.Core.DTO
{
    /// <summary>
    /// A named set of filters applied together to one layer, with its priority, amount and preset
    /// source.
    /// </summary>
    public class FiltersGroupDTO : IFiltersGroupDTO, IFiltersGroupMIPL
    {
        /// <summary>
        /// Имя фильтра
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Сила эффекта
        /// </summary>
        public double Amount { get; set; }

        /// <summary>
        /// Текущая идентификация группы фильтров
        /// </summary>
        public string GroupIdentifier { get; set; }

        /// <summary>
        /// Приоритет применения фильтров в группе(0 высший)
        /// </summary>
        public byte Priority { get; set; }

        /// <summary>
        /// Уникальный идентификатор группы фильтров
        /// </summary>
        public string Uuid { get; set; }

        /// <summary>
        /// Id
        /// </summary>
        public uint ID { get; set; }
        
        /// <summary>
        /// Флаг избранного
        /// </summary>
        public bool IsFavorite { get; set; }

        public IList<IFilterDTO> Filters { get; set; }

        /// <summary>
        /// Unique layer ID
        /// </summary>
        public uint LayerID { get; set; }

        public int IdGroup { get; set; }
        
        public string PresetFilePath { get; set; }

        public FiltersGroupDTO()
        {
            // Groups made in code count as "Custom" until the identifier is set.
            GroupIdentifier = "Custom";
        }

        /// <summary>
        /// Clone
        /// </summary>
        public object Clone()
        {
            // The scalar and string fields are copied; the filter list is rebuilt with deep clones
            // below.
            var filterGroup = (FiltersGroupDTO)MemberwiseClone();
            var listFilters = new List<IFilterDTO>();
            // Filters must not be null; ToList copies the sequence so it can be walked with
            // ForEach.
            Filters.ToList().ForEach(x => listFilters.Add((IFilterDTO)x.Clone()));
            filterGroup.Filters = listFilters;
            return filterGroup;
        }
    }
}
