/*
 * Shows a text that can be edited in place: while IsEditable is on, the user edits editTextBox, a
 * text box declared in the markup. When that box becomes visible it selects its text and takes
 * focus. Pressing Return, or losing focus while still editable, passes the box's text to
 * ChangeValueCommand and ends editing. Escape ends editing without passing anything.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Common.UserControls
{
    /// <summary>
    /// Interaction logic for EditableTextBlock.xaml
    /// </summary>
    public partial class EditableTextBlock : UserControl
    {
        /// <summary>
        /// The command receives the edited string as its parameter.
        /// </summary>
        public static readonly DependencyProperty ChangeValueCommandProperty =
            DependencyProperty.Register("ChangeValueCommand", typeof(ICommand), typeof(EditableTextBlock), new UIPropertyMetadata());

        public static readonly DependencyProperty IsEditableProperty =
            DependencyProperty.Register("IsEditable", typeof(bool), typeof(EditableTextBlock), new PropertyMetadata(false));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(string), typeof(EditableTextBlock), new FrameworkPropertyMetadata(string.Empty));

        /// <summary>
        /// Initializes a new instance of the <see cref="EditableTextBlock"/> class.
        /// </summary>
        public EditableTextBlock()
        {
            InitializeComponent();

            // Handlers are attached after InitializeComponent because editTextBox exists only once
            // the markup has loaded.
            editTextBox.LostKeyboardFocus += OnLostFocus;
            editTextBox.IsVisibleChanged += OnVisibleChanged;
            editTextBox.PreviewKeyDown += OnPreviewKeyDown;
            editTextBox.PreviewMouseMove += OnPreviewMouseMove;
        }

        /// <summary>
        /// Gets or sets the change value command.
        /// </summary>
        /// <value>The change value command.</value>
        public ICommand ChangeValueCommand
        {
            get { return (ICommand)GetValue(ChangeValueCommandProperty); }
            set { SetValue(ChangeValueCommandProperty, value); }
        }

        /// <summary>
        /// Gets or sets is editable.
        /// </summary>
        /// <value>The is editable.</value>
        public bool IsEditable
        {
            get { return (bool)GetValue(IsEditableProperty); }
            set { SetValue(IsEditableProperty, value); }
        }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        /// <value>The text.</value>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        private void OnPreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Every preview mouse move over the edit box is marked handled, so the bubbling
            // MouseMove is not raised for it.
            e.Handled = true;
        }

        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ChangeText();
            }

            if (e.Key == Key.Escape)
            {
                // Escape only clears IsEditable, so the typed text never reaches the command.
                IsEditable = false;
            }
        }

        private void OnVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // NewValue is a boxed bool, and this test is true only when the box becomes visible.
            if ((bool?)e.NewValue == true)
            {
                editTextBox.SelectAll();
                editTextBox.Focus();
            }
        }

        private void OnLostFocus(object sender, RoutedEventArgs e)
        {
            // ChangeText clears IsEditable, so a focus loss after Return or Escape does not run
            // the command a second time.
            if (IsEditable)
            {
                ChangeText();
            }
        }

        private void ChangeText()
        {
            // The command gets the text box's current text, not Text, and editing ends even when
            // no command is bound.
            ChangeValueCommand?.Execute(editTextBox.Text);

            IsEditable = false;
        }
    }
}
