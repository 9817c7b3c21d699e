using System;
using System.Collections.Generic;
using System.Linq;
using Common.Core.Interfaces.Filters;
using Common.Infrastructure.Common;
using Common.Infrastructure.Enums;

namespace Common.Core.DTO
{
    /// <summary>
    /// One adjustable value of a filter, with its range, default, optional extra data and
    /// converters to and from the UI and the processing engine.
    /// </summary>
    internal class EffectDTO : IEffectDTO, IEffectMIPL
    {
        /// <summary>
        /// Имя эффекта
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Минимальное значение <see cref="Value"/>
        /// </summary>
        public double MinValue { get; set; }

        /// <summary>
        /// Максимальное значение <see cref="Value"/>
        /// </summary>
        public double MaxValue { get; set; }

        /// <summary>
        /// Значение по умочанию <see cref="Value"/>
        /// </summary>
        public double Default { get; set; }

        /// <summary>
        /// Значение эффекта
        /// </summary>
        public double Value { get; set; }

        /// <summary>
        /// Флаг скрытия эффекта из основного списка эффектов фильтра
        /// </summary>
        public bool IsHidden { get; set; }

        /// <summary>
        /// Флаг нелинейного значения в Value для raw-фотографий
        /// </summary>
        public bool IsNonLinearForRaw { get; set; }

        /// <summary>
        /// Значение по умочанию <see cref="Value"/> для нелинейных эффектов сырой фотографии
        /// </summary>
        public double DefaultForNonlinearRaw { get; set; }

        /// <summary>
        /// Список задников для слайдера, если не задано то будет использоваться эффект линейного градиента
        /// </summary>
        public List<string> SliderBackgroundList { get; set; }

        /// <summary>
        /// Дополнительные данные для эффекта
        /// </summary>
        public object OptionalData { get; set; }

        /// <summary>
        /// Значение по умочанию <see cref="OptionalData"/>
        /// </summary>
        public object OptionalDataDefault { get; set; }

        /// <summary>
        /// Дополнительные данные для работы с ними из вне, но не для употребления в эффекте,
        /// например в <see cref="OptionalData"/> задается путь к файлу, для дальнейнего создания
        /// мипл-эффекта, но сам эффект не хранит ссылку или инфу об этом файле. В OptionalDataInfo
        /// можно сохранить например HASH от файла, для того чтобы в случае возникновения ошибки
        /// можно было бы провести анализ, был ли при экспорте уже не существующий файл по адресу,
        /// заданному в <see cref="OptionalData"/>, или это произошло как-то по другому.
        /// </summary>
        public object OptionalDataInfo { get; set; }

        /// <summary>
        /// Тип хранимых дополнительных данных
        /// </summary>
        public OptionalDataTypes OptionalDataType { get; set; }

        /// <summary>
        /// Текущее состояние эффекта
        /// </summary>
        public Guid State { get; private set; }

        /// <summary>
        /// Тип эффекта
        /// </summary>
        public Effects EffectType { get; set; }

        /// <summary>
        /// Задержка перед экспортом эффекта
        /// </summary>
        public TimeSpan ActionDelay { get; set; }
        /// <summary>
        /// функция конвертации значения в формат MIPL
        /// </summary>
        public Func<IEffectDTO, float> ConverterToMipl { get; set; }

        /// <summary>
        /// Функция получения строкового представления значения для записи в историю
        /// </summary>
        public Func<double, string> GetHistoryValue { get; set; }

        /// <summary>
        /// Функция конвертации значения из GUI в модель
        /// </summary>
        public Func<double, IEffectDTO, double> ConverterFromUIToModel { get; set; }

        /// <summary>
        /// Функция конвертации значения из модели в GUI
        /// </summary>
        public Func<double, IEffectDTO, double> ConverterToUI { get; set; }

        /// <summary>
        /// Функция конвертации значения из IEffectMIPL в модели 
        /// </summary>
        public Func<float, IEffectDTO, double> ConverterToModel { get; set; }

        /// <summary>
        /// When true, IsEffectChanged always reports false, whatever Value holds.
        /// </summary>
        public bool DoNotReset { get; set; }
        public uint LayerID { get; set; }
        public uint FilterID { get; set; }
        public uint EffectID { get; set; }
        public string ParamName { get; set; }
        public string EffectName { get; set; }
        public object Clone()
        {
            // MemberwiseClone shares the converter delegates and every reference field, so those
            // that must not be shared are replaced below.
            var effect = (EffectDTO)MemberwiseClone();
            // The clone always gets its own list, empty if the source has none, so it is never
            // null after cloning.
            effect.SliderBackgroundList = new List<string>();

            // The optional data are copied per OptionalDataType so the clone does not share them
            // with this effect.
            effect.OptionalDataInfo =
                CopyOptionalData.CopyOptionalDataInfo(OptionalDataInfo, effect.OptionalDataType);
            effect.OptionalDataDefault =
                CopyOptionalData.Copy(OptionalDataDefault, effect.OptionalDataType);
            effect.OptionalData =
                CopyOptionalData.Copy(OptionalData, effect.OptionalDataType);
            if (SliderBackgroundList != null)
            {
                effect.SliderBackgroundList.AddRange(SliderBackgroundList);
            }

            return effect;
        }
        /// <summary>
        /// Обновление состояния эффекта
        /// </summary>
        public void ChangeState()
        {
            // A new Guid marks a new state; other code can compare Guids to see whether the effect
            // changed.
            State = Guid.NewGuid();
        }

        /// <summary>
        /// Проверка, отличается ли значение эффекта от значения по умолчанию
        /// </summary>
        /// <returns></returns>
        public bool IsEffectChanged()
        {
            // Проверка значения эффекта с учетом того,
            // что эффект может не сбрасываться в 0, а в любое другое число
            if (DoNotReset)
            {
                return false;
            }

            // Only the optional data types listed here are compared; any other type counts as
            // unchanged.
            switch (OptionalDataType)
            {
                case OptionalDataTypes.None:
                    // Exact double comparison; a value that only approximates Default counts as
                    // changed.
                    return Value != Default;

                case OptionalDataTypes.LensProfile:
                // These types hold a file name as a string, so a plain string comparison decides
                // the change.
                case OptionalDataTypes.FilterMask:
                    //данные об имени файла
                    var data = OptionalData as string;
                    var defaultValue = OptionalDataDefault as string;
                    return data != defaultValue;

                case OptionalDataTypes.Level:
                    //данные об уровнях
                    var levelData = OptionalData as List<float>;
                    var defaultLevelValue = OptionalDataDefault as List<float>;
                    // Missing level data on either side counts as unchanged.
                    if (levelData == null || defaultLevelValue == null)
                    {
                        return false;
                    }
                    // Levels are sorted before comparing, so the same values in a different order
                    // count as equal.
                    return !levelData.OrderBy(x => x).SequenceEqual(defaultLevelValue.OrderBy(x => x));
                default:
                    return false;
            }
        }

        /// <summary>
        /// Установка состояния эффекта из истории
        /// </summary>
        public void SetStateFromHistory(Guid guid)
        {
            // Restores a Guid recorded earlier instead of making a new one, so the effect matches
            // the history entry.
            State = guid;
        }

        /// <summary>
        /// Получение значения эффекта
        /// </summary>
        /// <returns></returns>
        public float GetValue()
        {
            // Without a converter the model value is passed to the engine as is, narrowed to
            // float.
            if (ConverterToMipl != null)
                return ConverterToMipl(this);
            else
                return (float)this.Value;
        }
    }
}
