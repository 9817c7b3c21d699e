namespace Common.Core.Interfaces
{
    /// <summary>
    /// Sends files by e-mail.
    /// </summary>
    public interface IMailSender
    {
        /// <summary>
        /// Отпправляет сообщение
        /// </summary>
        /// <param name="pathes"> Шаблон файлов для отправки </param>
        void ShareFilesEmail(string[] pathes);
    }
}
