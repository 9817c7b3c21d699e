namespace Common.Core.Models.Email.MAPI
{
    /// <summary>
    /// One mail recipient: address, optional display name and kind (To, CC or BCC).
    /// </summary>
    public class Recipient
    {
        public string Address { get; }

        public string DisplayName { get; }

        public RecipientType RecipientType { get; }

        public Recipient(string address, string displayName, RecipientType recipientType)
        {
            Address = address;
            DisplayName = displayName;
            RecipientType = recipientType;
        }

        /// <summary>
        /// MAPI shows the display name when there is one, else the address.
        /// </summary>
        internal MapiRecipDesc GetInteropRepresentation()
        {
            return new MapiRecipDesc
            {
                RecipientClass = (int)RecipientType,
                Name = string.IsNullOrEmpty(DisplayName) ? Address : DisplayName,
                Address = Address
            };
        }
    }
}
