namespace Common.Core.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    using Common.Core.Operations;

    /// <summary>
    /// Интерфейс связи с обработчиком
    /// </summary>
    public interface IProcessing : IDisposable
    {
        #region Property

        // Возвращает True, если обработка остановлена
        bool IsProcessingStopped { get; }

        #endregion

        #region Методы

        // Добавить операцию в очередь на обработку
        void EnqueueOperation(ProcessingOperation operation);

        // Добавить операции в очередь на обработку
        void EnqueueOperations(IEnumerable<ProcessingOperation> operations);

        // Возвращает rectangle, который требуется перерисовать
        Rectangle GetUpdateRect();

        /// <summary>
        /// Turns mask rendering on or off for the layout.
        /// </summary>
        void SetRenderMask(uint idLayout, bool isRenderMask);

        // Сообщает о том, что обработчик начал обработку
        Action<IRenderSetting> RenderStarted { get; set; }

        // Сообщает о том, что обработчик закончил обработку
        Action<IRenderResult> RenderFinished { get; set; }

        // Сообщает о том, что обработчик остановлен на текущей операции
        Action ProcessingStopped { get; set; }

        /// <summary>
        /// Sets a callback run when the MiplImageProcessor updates.
        /// </summary>
        void SetMiplImageProcessorUpdateCallback(Action action);

        // Остановка обработчика
        void StopProcessing();
        #endregion
    }
}
