/*
 * Represents one bracket, a named group of preview items shown in the batch list. Checked adds
 * pass the live Images collection to BracketModel, which decides whether to accept the preview and
 * changes the collection.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.CompilerServices;
using Common.MVVM;
using Common.BatchProcessing.Models;

namespace Common.BatchProcessing.ViewModels
{

    public class BracketViewModel : ObservableItem
    {

        private ObservableCollection<PreviewViewModel> _images;
        private BracketModel _model;
        private string  _name;

        public BracketViewModel()
        {
            _model = new BracketModel();
            this.Images = new ObservableCollection<PreviewViewModel>();
        }

        /// <summary>
        /// This adds the preview directly, bypassing the model's checks and leaving Name unset.
        /// </summary>
        public BracketViewModel(PreviewViewModel preview) : this()
        {
            _images.Add(preview);
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                this.RaisePropertyChanged(() => this.Name);
            }
        }

        public ObservableCollection<PreviewViewModel> Images
        {
            get => _images;
            private set
            {
                _images = value;
                this.RaisePropertyChanged(() => this.Images);
            }
        }

        /// <summary>
        /// For example, when the model accepts "C:\shots\IMG_01.jpg" and no name exists yet, Name
        /// becomes "IMG_01.jpg". Later accepted previews keep that name.
        /// </summary>
        public bool Add(HDRPreviewViewModel preview)
        {
            var result = _model.Add(_images, preview);

            if (result && string.IsNullOrEmpty(_name))
            {
                // Assigning the field directly raises no PropertyChanged for Name.
                _name = Path.GetFileName(preview.FullName);
            }

            return result;
        }

        /// <summary>
        /// Unlike Add, this never sets Name.
        /// </summary>
        public bool ManualAdd(HDRPreviewViewModel preview)
        {
            var result = _model.ManualAdd(_images, preview);

            return result;
        }

    }

}
