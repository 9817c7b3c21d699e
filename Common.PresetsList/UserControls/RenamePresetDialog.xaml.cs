using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace Common.PresetsList.UserControls
{
    /// <summary>
    /// Логика взаимодействия для RenamePresetDialog.xaml
    /// </summary>
    public partial class RenamePresetDialog
    {
        #region Properties

        /// <summary>
        /// Свойство определяющее результат закрытия формы "Применить/Отмена"
        /// </summary>
        public bool IsDiagResultOk { get; set; }

        /// <summary>
        /// Новое имя для переименования пресета
        /// </summary>
        public string NamePreset { get; set; }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// Конструктор класса без параметров.
        /// </summary>
        public RenamePresetDialog()
        {
            InitializeComponent();
            // Needs the controls created by InitializeComponent. The box starts empty, so Rename
            // starts disabled.
            DisableButtonIfNameEmpty();
            IsDiagResultOk = false;

            // Subscribed after the first check, so that SetExistingPresetName re-evaluates the
            // button when it fills the box.
            NamePresetTextBox.TextChanged += OnNamePresetTextBoxTextChanged;
        }

        /// <summary>
        /// Устанавливает в текст бокс имя
        /// </summary>
        public void SetExistingPresetName(string name)
        {
            NamePresetTextBox.Text = name;
        }

        /// <summary>
        /// Устанавливает фокус на текст бокс с именем пресета
        /// </summary>
        public void SetFocusToTextBox()
        {
            NamePresetTextBox.Focus();
            // Selects whatever text is already there, so the existing name must be set before this
            // call.
            NamePresetTextBox.SelectAll();
        }

        /// <summary>
        /// Устанавливает позицию окна в центр переданного окна.
        /// </summary>
        /// <param name="window"></param>
        public void SetPositionToCeterWindow(Window window)
        {
            // Centres on the owner's size, relative to its top-left corner. An owner 1000 wide and
            // 800 high with this 360 by 150 dialog gives Top 325 and Left 320.
            Top = window.ActualHeight / 2 - Height / 2; //Центрируем относительно окна приложения
            Left = window.ActualWidth / 2 - Width / 2; //Центрируем относительно окна приложения

            // A maximized WPF window keeps its restored position in Left and Top. The offset is
            // therefore taken from the working area of the screen whose horizontal span contains
            // Left.
            if (window.WindowState == WindowState.Maximized)
            {
                var screen = System.Windows.Forms.Screen.AllScreens.FirstOrDefault(s => window.Left >= s.WorkingArea.Left && window.Left < s.WorkingArea.Right);
                // If no screen matches, the offset is zero.
                Top += screen?.WorkingArea.Location.Y ?? 0;
                Left += screen?.WorkingArea.Location.X ?? 0;
            }
            else
            {
                Top += window.Top;
                Left += window.Left;
            }
        }

        #endregion Constructor

        #region PrivateMethods

        /// <summary>
        /// Проверяет если имя пустое, то кнопка Rename не активна
        /// </summary>
        private void DisableButtonIfNameEmpty()
        {
            var name = NamePresetTextBox.Text;
            // Whitespace-only names count as empty.
            RenameButton.IsEnabled = !string.IsNullOrWhiteSpace(name);
        }

        #endregion PrivateMethods

        #region Events

        private void OnNamePresetTextBoxTextChanged(object sender, TextChangedEventArgs e)
        {
            DisableButtonIfNameEmpty();
        }

        private void OnRenameButtonClick(object sender, RoutedEventArgs e)
        {
            NamePreset = NamePresetTextBox.Text;
            IsDiagResultOk = true;
            NamePresetTextBox.TextChanged -= OnNamePresetTextBoxTextChanged;
            // Hiding ends ShowDialog. The caller then reads NamePreset and IsDiagResultOk from
            // this instance.
            Hide();
        }

        private void OnWindowClose(object sender, RoutedEventArgs e)
        {
            // Cancel, Escape and the X button all end here and leave IsDiagResultOk false.
            Hide();
        }

        #endregion Events
    }
}
