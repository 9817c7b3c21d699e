namespace Common.Core.DataModels
{
    /// <summary>
    /// Links a filter to the cache, key and preview files of its preview.
    /// </summary>
    public class CachePreview
    {
        /// <summary>
        /// ID фильтра, в котором используется превью
        /// </summary> 
        public uint FilterID { get; set; }
        
        /// <summary>
        /// Имя файла с кешем
        /// </summary>
        public string CacheFileName { get; set; }

        /// <summary>
        /// Имя файла, хранящего ключ
        /// </summary>
        public string KeyFileName { get; set; }

        /// <summary>
        /// Имя файла превью
        /// </summary>
        public string FilePreviewName { get; set; }
    }
}
