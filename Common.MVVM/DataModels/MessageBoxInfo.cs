namespace Common.MVVM.DataModels
{
    /// <summary>
    /// Text and caption of a message a model asks its view to show.
    /// </summary>
    public class MessageBoxInfo
    {
        public MessageBoxInfo(string text, string caption)
        {
            Text = text;
            Caption = caption;
        }

        public string Text { get; private set; }

        public string Caption { get; private set; }
    }
}
