using Common.Localizer.Helpers;

namespace Common.Infrastructure.Logics
{
    /// <summary>
    /// Captions of the open and save file dialogs' filter entries.
    /// </summary>
    public static class OpenFileDialogConsts
    {
        public static string AllSupportExtensionsText => "All supported files".Translate();

        public static string ImageDocumentExtensionText => "<AppName> Document".Translate().ReplaceAppName();
    }
}
