/*
 * Extends the shared HDR options with two batch-only choices and converts the settings into the
 * wrapper object, mapping each inherited flag to its matching wrapper field.
 */
using System;
using Common.Infrastructure.Enums;
using CyraTo;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Класс настроек HDR пакетной обработки
    /// </summary>
    [Serializable]
    public class BatchHDRSettings : HDRSettings
    {
        /// <summary>
        /// Настройки выбора мета данных
        /// </summary>
        public EVReference EVReference { set; get; }

        /// <summary>
        /// брекетинг
        /// </summary>
        public bool IsBracketed { get; set; }

        /// <summary>
        /// Cancel is always false, and the ghost-reduction enum is cast to its underlying integer
        /// for DeghostAmount; EVReference, IsBracketed and ImageNumber are not carried into the
        /// wrapper.
        /// </summary>
        public static explicit operator HDRSettingWrapper(BatchHDRSettings settings) => new HDRSettingWrapper()
        {
            Alignment = settings.IsAlignment,
            Cancel = false,
            ChromaticAberrations = settings.IsChromaticAberrationRemoval,
            Deghost = settings.IsGhostReduction,
            Denoise = settings.IsDenoiseEnabled,
            DeghostAmount = (int)settings.Amount,
            SingleImageHDR = settings.SingleImageHDR
        };

    }
}
