namespace Common.Core.DataModels
{
    /// <summary>
    /// Links a cache file to the file it was made for and to a display name.
    /// </summary>
    public class CacheInfo
    {
        /// <summary>
        /// Имя файла с кешем
        /// </summary>
        public string CacheFileName { get; set; }
        
        /// <summary>
        /// Имя пользователя для кеша, например имя изображения
        /// </summary>
        public string Name { get; set; }
        
        /// <summary>
        /// Имя файла, для которого используется кеш
        /// </summary>
        public string FileName { get; set; }
        
        public CacheInfo(string cacheFileName, string name, string fileName)
        {
            CacheFileName = cacheFileName;
            Name = name;
            FileName = fileName;
        }
    }
}
