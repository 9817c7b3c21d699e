using System.Collections.ObjectModel;

namespace Common.Core.Models.Email.MAPI
{
    /// <summary>
    /// The recipients of one message, in the order they were added.
    /// </summary>
    public class RecipientCollection : Collection<Recipient>
    {
    }
}
