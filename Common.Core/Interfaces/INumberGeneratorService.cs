namespace Common.Core.Interfaces
{
    /// <summary>
    /// Сервис для получения номеров для слоев
    /// </summary>
    public interface INumberGeneratorService
    {
        // получает следующий номер для имени слоя
        int GetNextLayerNameNumber();

        // ставит число в очередь на повторное использование
        void RemoveLayerNameNumberFromUse(int number);

        /// <summary>
        /// Returns the next ID for a new layer or filter.
        /// </summary>
        uint GetNextID();

        /// <summary>
        /// Returns a new GUID as a string.
        /// </summary>
        string GetNextGUID();

        /// <summary>
        /// Clears cached numbers, including those queued for reuse.
        /// </summary>
        void ClearCache();
    }
}
