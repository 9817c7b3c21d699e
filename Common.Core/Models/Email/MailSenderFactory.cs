/*
 * Lazily creates one shared factory that hands out mail senders; every GetMailSender call returns
 * a new MapiMailSender.
 */
using Common.Core.Interfaces;
using Common.Core.Models.Email.MAPI;

namespace Common.Core.Models.Email
{
    public class MailSenderFactory
    {
        private static MailSenderFactory _instance;

        public static MailSenderFactory Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two racing threads from both constructing it.
                if (_instance == null)
                {
                    lock (syncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new MailSenderFactory();
                        }
                    }
                }
                return _instance;
            }
        }

        private MailSenderFactory()
        {
        }

        public IMailSender GetMailSender()
        {
            return new MapiMailSender();
        }

        private static readonly object syncRoot = new object();
    }
}
