using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Imaging;
using Common.Core.DTO;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Enums;

namespace Common.Core.DataModels
{
    /// <summary>
    /// One catalog entry for an adjustment layer: display data, effect lists per image kind, and
    /// child entries.
    /// </summary>
    public class AdjustmentLayerInfo
    {
        /// <summary>
        /// Путь к картинке
        /// </summary>
        public string InfoImageName { get; }

        /// <summary>
        /// Описание
        /// </summary>
        public string InfoDescription { get; }
        
        /// <summary>
        /// Идентификатор для сохранение в файл. Должен соотвествовать формату GUID
        /// </summary>
        public string Identifier { get; }

        /// <summary>
        /// Имя
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Stored as given and not used by the shown code.
        /// </summary>
        public string NameRaw { get; }

        /// <summary>
        /// Тип фильтра
        /// </summary>
        public Common.Infrastructure.Enums.Filters FilterType { get; }

        /// <summary>
        /// Изображение до применения
        /// </summary>
        public BitmapSource ImageBefore { get; set; }

        /// <summary>
        /// Изображение после применения
        /// </summary>
        public BitmapSource ImageAfter { get; set; }

        /// <summary>
        /// Список эфектов
        /// </summary>
        private List<IEffectDTO> _effects { get; }
        /// <summary>
        /// All three effect lists must be non-null, since GetEffects reads their Count without a
        /// null check.
        /// </summary>
        private List<IEffectDTO> _imgEffects { get; }
        private List<IEffectDTO> _rawEffects { get; }

        /// <summary>
        /// Под группа
        /// </summary>
        public List<AdjustmentLayerInfo> Child { get; }

        /// <param name="infoImageName">Путь к картинке</param>
        /// <param name="infoDescription">Описание</param>
        /// <param name="identifier">Идентификатор для сохранение в файл. Должен соотвествовать формату GUID</param>
        /// <param name="name">Имя</param>
        /// <param name="filterType">Тип фильтра</param>
        /// <param name="imageBefore">Изображение до применения</param>
        /// <param name="imageAfter">Изображение после применения</param>
        /// <param name="effects">Список эффектов</param>
        /// <param name="imgEffects">Список эффектов для диалоговых слоев</param>
        /// <param name="rawEffects">Список эффектов для RAW-изображений</param>
        /// <param name="child">Под группа</param>
        public AdjustmentLayerInfo(string infoImageName, string infoDescription, string identifier, string name, string nameRaw, Common.Infrastructure.Enums.Filters filterType, 
            BitmapSource imageBefore, BitmapSource imageAfter, 
            List<IEffectDTO> effects, List<IEffectDTO> imgEffects, List<IEffectDTO> rawEffects, List<AdjustmentLayerInfo> child)
        {
            InfoImageName = infoImageName;
            InfoDescription = infoDescription;
            Identifier = identifier;
            FilterType = filterType;
            Name = name;
            NameRaw = nameRaw;

            ImageBefore = imageBefore;
            ImageAfter = imageAfter;

            _effects = effects;
            _imgEffects = imgEffects;
            _rawEffects = rawEffects;

            Child = child;
        }

        /// <summary>
        /// Returns the stored effect objects in a new list; the effects are not cloned. Every item
        /// must be an EffectDTO.
        /// </summary>
        internal List<EffectDTO> GetEffects(LayerTypeEnum layerTypeEnum, bool isRaw = false)
        {
            if (layerTypeEnum == LayerTypeEnum.ParametricLayer)
            {
                // For RAW images the order of choice is: RAW effects, then image effects, then the
                // general list.
                if (isRaw)
                {
                    if (_rawEffects.Count > 0)
                        return _rawEffects.Cast<EffectDTO>().ToList();
                    if (_imgEffects.Count > 0)
                        return _imgEffects.Cast<EffectDTO>().ToList();
                }
                else
                {
                    // For other images the image effects come first, then the general list.
                    if (_imgEffects.Count > 0)
                        return _imgEffects.Cast<EffectDTO>().ToList();
                }
                return _effects.Cast<EffectDTO>().ToList();
            }
            else if (layerTypeEnum == LayerTypeEnum.DialogLayer)
                return _effects.Cast<EffectDTO>().ToList();

            // Any other layer type gets null, so callers must check.
            return null;
        }
    }
}
