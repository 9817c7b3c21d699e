/*
 * Exposes a document's current zoomed image for binding. Image is updated by HandModel's
 * ImageCurrentChanged event. OnNavigateTo and OnFullScreenNavigateTo hand the document to the
 * model and store it. If the document has an original zoom, they show its current zoom image at
 * once rather than waiting for the next event. OnNavigateFrom detaches the model and clears
 * ImageDocument, leaving Image as it was. ControlSettings comes from the constructor, or is built
 * from the current module with compare and quick compare allowed.
 */
using System.Windows.Media.Imaging;
using Common.Core.Interfaces;
using Common.Hand.Models;
using Common.ImageView.Interfaces;
using Common.ImageView.Models;
using Common.Infrastructure.Logics;
using Common.Infrastructure.Mediators;
using Common.MVVM;

namespace Common.Hand.ViewModels
{
    /// <summary>
    /// ViewModel для панели перемещения.
    /// </summary>
    public class HandViewModel : ObservableItem, INavigateAware
    {
        /// <summary>
        /// Created once in Init and subscribed for the view model's whole life.
        /// </summary>
        private HandModel _moveModel;

        private BitmapSource _image;

        private IControlSettings _controlSettings;
        private IImageDocument _imageDocument;

        /// <summary>
        /// Иницализирует новый экземпляр класса <see cref="HandViewModel" />.
        /// </summary>
        /// <param name="settings">Настройки исходного окна с которого был вызван HandView.</param>
        public HandViewModel(IControlSettings settings = default)
        {
            Init(settings);
        }

        /// <summary>
        /// Изображение и параметры изображения.
        /// <para>Источник изображения.</para>
        /// </summary>
        public BitmapSource Image
        {
            get => _image;
            set
            {
                // Reference comparison, so assigning the same bitmap instance raises no
                // PropertyChanged.
                if (_image == value)
                {
                    return;
                }

                _image = value;

                RaisePropertyChanged(() => Image);
            }
        }

        /// <summary>
        /// Параметры контрола с изображением.
        /// </summary>
        public IControlSettings ControlSettings
        {
            get => _controlSettings;
            // Only set inside this class; Init writes the field directly, so construction raises
            // no notification.
            private set
            {
                if (_controlSettings == value)
                {
                    return;
                }

                _controlSettings = value;

                RaisePropertyChanged(() => ControlSettings);
            }
        }

        public IImageDocument ImageDocument
        {
            get => _imageDocument;
            set
            {
                if (_imageDocument == value)
                {
                    return;
                }

                _imageDocument = value;

                RaisePropertyChanged(() => ImageDocument);
            }
        }

        private void Init(IControlSettings settings)
        {
            _moveModel = new HandModel();
            _moveModel.ImageCurrentChanged += OnImageCurrentChanged;

            // Settings are built only when none are passed, and ControlType captures the module
            // current at that moment.
            _controlSettings = settings ?? CreateControlSettings();
        }

        private void OnImageCurrentChanged(BitmapSource image)
        {
            Image = image;
        }

        public void OnFullScreenNavigateTo(IImageDocument document)
        {
            if (document is null)
            {
                return;
            }

            _moveModel.FromFullScreenNavigateTo(document);

            ImageDocument = document;

            // Takes the image now, so the view shows the document before any zoom change arrives.
            if (document.ImageStorage.ImageOriginalZoom != null)
            {
                Image = document.ImageStorage.ImageCurrentZoom.Image;
            }
        }

        public void OnNavigateTo(IImageDocument document)
        {
            // Called before the null check; HandModel ignores a null document, so a null here
            // changes nothing.
            _moveModel.NavigateTo(document);

            if (document is null)
            {
                return;
            }

            ImageDocument = document;

            if (document.ImageStorage.ImageOriginalZoom != null)
            {
                Image = document.ImageStorage.ImageCurrentZoom.Image;
            }
        }

        private IControlSettings CreateControlSettings() =>
            new ControlSettings
            {
                ControlType = NavigationManager.Instance.GetCurrentModule(),
                IsCanQuickCompare = true,
                IsCanCompare = true
            };

        /// <summary>
        /// Image keeps the last bitmap; only the document reference is cleared and announced.
        /// </summary>
        public void OnNavigateFrom()
        {
            _moveModel.NavigateFrom();

            ImageDocument = null;
        }
    }
}
