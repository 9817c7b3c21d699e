using System.Windows.Media;
using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs
{
    /// <summary>
    /// Carries a preset with its new preview image. The image is stored as given and may be null.
    /// </summary>
    public class PreviewEventArgs : PresetEventArgs
    {
        public ImageSource Preview { get; private set; }

        /// <summary>
        /// Класс для сообщений о новом превью.
        /// </summary>
        /// <param name="model">Модель пресета</param>
        /// <param name="image"></param>
        public PreviewEventArgs(PresetItemModel model, ImageSource image) : base(model)
        {
            Preview = image;
        }
    }
}
