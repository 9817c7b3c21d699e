using System;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Media.Imaging;
using Aurora.Filters.Models.Effects;
using Common.Core.Containers;
using Common.Core.Interfaces;
using Common.Infrastructure.Common;
using Common.MVVM;

namespace Aurora.Filters.ViewModels.BaseEffects
{
    /// <summary>
    /// Texture picker. The model's OptionalData holds the chosen image file path, and Image holds
    /// its preview.
    /// </summary>
    public class TextureLoaderViewModel : ObservableItem
    {
        protected OptionalDataModel _model;

        private BitmapSource _image;
        private uint _parentID;

        private bool _isShowProcessing;
        public TextureLoaderViewModel(OptionalDataModel model)
        {
            _model = model;
            _parentID = ((ILayout)model.ParentFilter.GetDTO()).ID;
            // OptionalData that is not a string is passed on as null. The preview is looked up by
            // the parent filter ID together with the path.
            _image = LoadingPreview(_model.OptionalData as string);

            _model.OptionalDataChanged += NotifyValueChanged;

            _model.OptionalDataReset += NotifyValueReset;
        }

        public bool IsShowProcessing
        {
            get { return _isShowProcessing; }
            set
            {
                if (_isShowProcessing != value)
                {
                    _isShowProcessing = value;
                    RaisePropertyChanged(() => IsShowProcessing);
                }
            }
        }

        public BitmapSource Image
        {
            get => _image;
            set
            {
                if (_image != value)
                {
                    _image = value;
                    RaisePropertyChanged(() => Image);
                }
            }
        }

        public void LoadTexture()
        {
            string texturePath = GetTextureFilePath();
            // An empty path means the dialog was not confirmed, so nothing is loaded.
            if (texturePath != string.Empty)
                Loading(texturePath);
        }

        private BitmapSource LoadingPreview(string pathToTexture)
        {
            return AppStorages.FiltersPreviewCollection.GetImageExpanded(_parentID, pathToTexture);
        }

        #region Data Change Methods

        /// <summary>
        /// Reset clears only the preview; OptionalData is not touched here.
        /// </summary>
        private void NotifyValueReset()
        {
            Image = null;
        }

        private void NotifyValueChanged()
        {
        }

        #endregion

        private string GetTextureFilePath()
        {
            OpenFileDialog dlg = OpenFileDialogHelper.CreateOpenFileDialog();
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                return dlg.FileName;
            }

            return string.Empty;
        }

        private void Loading(string imagePath)
        {
            // Runs off the calling thread. Order: show the processing flag, store the path, commit
            // the value, fetch the preview, then clear the flag.
            Task.Run(() =>
            {
                IsShowProcessing = true;

                try
                {
                    _model.OptionalData = imagePath;
                    _model.UpdateValue();
                    Image = LoadingPreview(imagePath);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                }
                finally
                {
                    IsShowProcessing = false;
                }
            });
        }
    }
}
