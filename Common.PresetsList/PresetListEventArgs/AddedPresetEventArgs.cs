using Common.PresetsList.Models;

namespace Common.PresetsList.PresetListEventArgs
{
    /// <summary>
    /// Carries a preset added to the list together with the index at which it was placed.
    /// </summary>
    public class AddedPresetEventArgs : PresetEventArgs
    {
        public int Position { get; private set; }

        /// <summary>
        /// Класс представляет данные о добавленном в список пресете
        /// </summary>
        /// <param name="model">Модель пресета</param>
        /// <param name="position">Позиция пресета в списке</param>
        public AddedPresetEventArgs(PresetItemModel model,int position) : base(model)
        {
            Position = position;
        }
    }
}
