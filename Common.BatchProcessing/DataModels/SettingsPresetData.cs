using Common.MVVM;

namespace Common.BatchProcessing.DataModels
{
    /// <summary>
    /// Row of the saved batch settings list
    /// </summary>
    public class SettingsPresetData : ObservableItem
    {
        private string _name;
        private bool _exist;
        private bool _selected;

        /// <summary>
        /// File name of the settings, without extension
        /// </summary>
        public string Name
        {
            get { return _name; }
            set
            {
                _name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// The settings are saved to a file
        /// </summary>
        public bool Exist
        {
            get { return _exist; }
            set
            {
                _exist = value;
                RaisePropertyChanged(() => Exist);
            }
        }

        /// <summary>
        /// The settings are the active ones
        /// </summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                RaisePropertyChanged(() => Selected);
            }
        }
    }
}
