/*
 * Prism events with no payload that signal the opening and closing of the export dialog and the
 * end of an export.
 */
using Prism.Events;

namespace Common.Infrastructure.Events
{
    namespace ExportEvents
    {
        #region Events

        public class OpenExportDialog : PubSubEvent
        {
        }

        public class CloseExportDialog : PubSubEvent
        {
        }

        public class ExportFinished : PubSubEvent
        {
        }

        #endregion
    }
}
