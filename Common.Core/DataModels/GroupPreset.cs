namespace Common.Core.DataModels
{
    /// <summary>
    /// Класс представлентя любого прелоада - всез фильтров/вариаций
    /// </summary>
    public class GroupPreset
    {
        /// <summary>
        /// Уникальный ID в рамках жанра/категории
        /// </summary>
        public int Id { get; }
        /// <summary>
        /// Имя прелоадов
        /// </summary>
        public string Name { get; }
        /// <summary>
        /// Скрытый ли прелоад
        /// </summary>
        public bool IsHidden { get; }
        /// <summary>
        /// Можно ли его удалить
        /// </summary>
        public bool IsCanDelete { get; }
        /// <summary>
        /// Cтандартный ли прелоад
        /// </summary>
        public bool IsStandartPreset { get;}
        /// <summary>
        /// Путь к превью картинке пользовательского прелоада
        /// (по-умолчанию для стандартных прелоадов)
        /// </summary>
        public string PathToImage { get; }
        
        /// <summary>
        /// Путь к папке группы прелоадов/вариаций
        /// </summary>
        public string PathToPresetsGroup { get; }

        /// <param name="id">Id</param>
        /// <param name="name">Name</param>
        /// <param name="isStandartPreset">isStandartPreset</param>
        /// <param name="isHidden">isHidden</param>
        /// <param name="isCanDelete">isCanDelete</param>
        /// <param name="pathToImage">pathToImage</param>
        /// <param name="pathToPresetsGroup">path to files</param>
        public GroupPreset(int id, string name, bool isStandartPreset, bool isHidden, bool isCanDelete, string pathToImage, string pathToPresetsGroup = "")
        {
            // pathToPresetsGroup defaults to an empty string, not null, when it is not given.
            Id = id;
            Name = name;
            IsHidden = isHidden;
            IsStandartPreset = isStandartPreset;
            IsCanDelete = isCanDelete;
            PathToImage = pathToImage;
            PathToPresetsGroup = pathToPresetsGroup;
        }
    }
}
