namespace Common.Core.Interfaces
{
    /// <summary>
    /// Интерфейс, описывающий генератор идентификаторов операций <see cref="IProcessing"/>
    /// </summary>
    public interface IOpreationIdGenerator
    {
        /// <summary>
        /// Returns the next operation ID; IDs go to Render as operationID.
        /// </summary>
        ulong GetId();
    }
}
