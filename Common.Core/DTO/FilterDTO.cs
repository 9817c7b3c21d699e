using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.DTO
{
    using Filters = Common.Infrastructure.Enums.Filters;
    /// <summary>
    /// One filter of a group: its effects, mask, blend mode, opacity and optional sub-filters, with
    /// state Guids for change tracking.
    /// </summary>
    internal class FilterDTO : IFilterDTO, IFilterMIPL
    {
        /// <summary>
        /// Тип фильтра
        /// </summary>
        public Filters FilterType { get; private set; }
        /// <summary>
        /// Имя фильтра
        /// </summary>
        public string Name { get; private set; }
        /// <summary>
        /// Уникальный идентификатор фильтра
        /// </summary>
        public uint ID { get; private set; }
        /// <summary>
        /// Маска фильтра
        /// </summary>
        public BitmapSource ImageMask { get; set; }
        /// <summary>
        /// Список эффектов фильтра
        /// </summary>
        public List<IEffectDTO> Effects { get; set; }
        /// <summary>
        /// Родительский для фильтра фильтер-группа
        /// </summary>
        public IFiltersGroupMIPL Parent { get; set; }
        /// <summary>
        /// Прозрачность фильтра
        /// </summary>
        public double Opacity { get; set; }
        /// <summary>
        /// Текущее состояние эффекта
        /// </summary>
        public Guid State { get; private set; }
        /// <summary>
        /// Маска-буфер кисти отмены, который отвечает за изменения на холсте
        /// </summary>
        public List<byte> Mask { get; set; }
        /// <summary>
        /// Текущее состояние маски-буфера фильтра
        /// </summary>
        public Guid MaskState { get; private set; }
        /// <summary>
        /// Список подфильтров
        /// </summary>
        public List<IFilterDTO> SubFilters { get; set; }
        /// <summary>
        /// режим слияния фильтра
        /// </summary>
        public BlendModeEnum BlendMode { get; set; }

        /// <summary>
        /// Reset restores BlendMode to this value, which Init sets to Normal.
        /// </summary>
        private BlendModeEnum _blendModeDefault;
        public bool IsBlendModeChanged { get; set; }
        /// <summary>
        /// Unique layer ID of filter parent layer
        /// </summary>
        public uint ParentLayerID { get; private set; }

        public bool IsFilterWrapped { get; set; }
        public bool IsFilterUnchangeable { get; set; }
        public bool IsHidden { get; private set; }
        
        private LayerEnabledEnum _layerEnabled;
        /// <summary>
        /// Init writes the backing field directly, so a new filter always starts as Show.
        /// </summary>
        public LayerEnabledEnum LayerEnabled
        {
            get => _layerEnabled;
            set
            {
                _layerEnabled = value;
            }
        }
        /// <summary>
        /// ID and parentLayerID default to 0 when they are not passed.
        /// </summary>
        public FilterDTO(Filters filterType, string name, uint id = 0, uint parentLayerID = 0, bool isHidden = false)
        {
            FilterType = filterType;
            ParentLayerID = parentLayerID;
            IsHidden = isHidden;
            Name = name;
            ID = id;

            // Init runs after the fields are set, because it reads FilterType to decide
            // IsFilterUnchangeable.
            Init();
        }

        /// <summary>
        /// Метод инициализации начальных состояний/значений фильтра
        /// </summary>
        private void Init()
        {
            Opacity = 1f;
            _layerEnabled = LayerEnabledEnum.Show;
            _blendModeDefault = BlendModeEnum.Normal;
            BlendMode = _blendModeDefault;
            IsBlendModeChanged = false;
            IsFilterWrapped = false;
            // Only a Background filter starts unchangeable.
            if (FilterType == Filters.Background)
            {
                IsFilterUnchangeable = true;
            }
            else
            {
                IsFilterUnchangeable = false;
            }
            // Every new filter gets fresh state and mask-state Guids, so two filters never start
            // with the same state.
            ChangeState();
            ChangeMaskState();
        }

        public void SetIsHiddenFilter(bool isHidden)
        {
            IsHidden = isHidden;
        }

        /// <summary>
        /// Сброс состояний/значений фильтра на начальные
        /// </summary>
        public void Reset()
        {
            // Reset leaves FilterType, ID, IsHidden and LayerEnabled as they are and restores only
            // values that can be edited.
            BlendMode = _blendModeDefault;
            IsBlendModeChanged = false;
            Opacity = 1;
            // The mask state changes only when a mask actually existed, so resetting a filter with
            // no mask keeps its mask-state Guid.
            if (Mask != null)
            {
                ChangeMaskState();
            }
            Mask = null;
            ChangeState();
            // Effects must not be null and every item must be an EffectDTO, or the cast throws.
            foreach (var item in Effects)
            {
                ((EffectDTO)item).ChangeState();
                ((EffectDTO)item).Value = item.Default;
                ((EffectDTO)item).OptionalData = item.OptionalDataDefault;
            }
            // Sub-filters are reset recursively after this filter.
            ResetSubFilters();
        }

        private void ResetSubFilters()
        {
            if (SubFilters == null)
                return;

            // Every sub-filter must be a FilterDTO, or the cast throws.
            SubFilters.ForEach(x => ((FilterDTO)x).Reset());
        }

        /// <summary>
        /// Обновление состояния фильтра
        /// </summary>
        public void ChangeState()
        {
            State = Guid.NewGuid();
        }

        /// <summary>
        /// Обновление состояния маски-буфера кисти
        /// </summary>
        public void ChangeMaskState()
        {
            MaskState = Guid.NewGuid();
        }

        /// <summary>
        /// Установка состояние фильтра из истории
        /// </summary>
        public void SetStateFromHistory(Guid guid)
        {
            // Restores a Guid from history instead of creating a new one.
            State = guid;
        }

        /// <summary>
        /// Проверка, что ни один эффект фильтра не изменен
        /// </summary>
        /// <returns></returns>
        public bool IsFilterChanged()
        {
            // Every effect must be an EffectDTO; the search stops at the first changed one.
            var changedEffect = Effects.Cast<EffectDTO>().FirstOrDefault(x => x.IsEffectChanged());
            return changedEffect == null;
        }

        /// <summary>
        /// Установка состояния маски фильтра из истории
        /// </summary>
        /// <param name="guid"></param>
        public void SetMaskStateFromHistory(Guid guid)
        {
            MaskState = guid;
        }

        /// <summary>
        /// Clone
        /// </summary>
        public object Clone()
        {
            // MemberwiseClone shares ImageMask, Mask, Parent and the state Guids with the
            // original; only the effect and sub-filter lists are rebuilt.
            var filter = (FilterDTO)MemberwiseClone();

            List<IEffectDTO> listEffects = new List<IEffectDTO>();
            // Each effect is deep-cloned so changing the copy does not affect the original.
            Effects.ForEach(x => listEffects.Add((IEffectDTO)x.Clone()));
            filter.Effects = listEffects;

            // With no sub-filters the clone keeps the null it got from MemberwiseClone.
            if (SubFilters != null)
            {
                List<IFilterDTO> listSubFilters = new List<IFilterDTO>();
                SubFilters.ForEach(x => listSubFilters.Add((FilterDTO) x.Clone()));
                filter.SubFilters = listSubFilters;
            }

            return filter;
        }
    }
}
