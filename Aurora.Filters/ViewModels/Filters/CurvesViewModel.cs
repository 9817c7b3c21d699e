/*
 * Presents a Curves model as four curve view models (RGB, Red, Green, Blue) in one observable
 * collection, and shows the histogram image that matches the selected curve. Init builds the
 * curves, selects the first one and subscribes to the model's HistogramImagesChanged event. A
 * change of selection and that event both go through SetHistogramImage. It picks one of four
 * images from a HistogramImages object according to the selected curve's HistogramType. The fixed
 * display size is passed to every curve and also sets the end points of the diagonal reference
 * line.
 */
namespace Aurora.Filters.ViewModels.Filters {
    using Aurora.Filters.Models;
    using Aurora.Filters.Models.Filters;
    using Aurora.Filters.ViewModels.BaseEffects;
    using Common.Core.DataModels;
    using Common.Infrastructure.Enums;
    using System.Collections.ObjectModel;
    using System.Windows;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Linq;

    public class CurvesViewModel : BaseFilterViewModel {
        #region Constant values 

        /// <summary>
        /// Size of the curve drawing area in WPF units; each CurveDataViewModel receives it once at
        /// construction.
        /// </summary>
        private const double CurvesDisplayWidth = 200.0;
        private const double CurvesDisplayHeight = 200.0;
        private const double CurveLineThickness = 1.0;
        #endregion

        #region Fields

        private Curves _model;
        private CurveDataViewModel _selectedCurve;
        private ObservableCollection<CurveDataViewModel> _curves;
        private BitmapSource _histogramImage;

        /// <summary>
        /// One color per curve, parsed from hex strings when the instance is created; the explicit
        /// cast requires each string to convert to a Color.
        /// </summary>
        private readonly Color ColorWhite = (Color)ColorConverter.ConvertFromString("#d8d8d8");
        private readonly Color ColorRed = (Color)ColorConverter.ConvertFromString("#f1263f");
        private readonly Color ColorGreen = (Color)ColorConverter.ConvertFromString("#7cb53e");
        private readonly Color ColorBlue = (Color)ColorConverter.ConvertFromString("#53a0fa");

        #endregion

        #region Constructors

        public CurvesViewModel(Curves model) {
            _model = model;

            this.Init();
        }
        #endregion

        public override FilterModel GetModel() {
            return _model;
        }

        #region Properties

        public CurveDataViewModel RGB {
            get; set;
        }

        public CurveDataViewModel Red {
            get; set;
        }

        public CurveDataViewModel Green {
            get; set;
        }

        public CurveDataViewModel Blue {
            get; set;
        }

        public double DisplayWidth {
            get { return CurvesDisplayWidth; }
        }

        public double DisplayHeight {
            get { return CurvesDisplayHeight; }
        }

        /// <summary>
        /// WPF's Y axis grows downward, so the diagonal runs from bottom-left to top-right; with a
        /// 200 by 200 area it spans (0, 200) to (200, 0).
        /// </summary>
        public Point DiagonalStartPoint {
            get { return new Point(0.0, this.DisplayHeight); }
        }

        public Point DiagonalEndPoint {
            get { return new Point(this.DisplayWidth, 0.0); }
        }

        public double LineThickness {
            get { return CurveLineThickness; }
        }

        public CurveDataViewModel SelectedCurve {
            get { return _selectedCurve; }
            set {
                // Selecting the curve that is already selected raises no notification and does not
                // look up a new histogram.
                if(_selectedCurve == value) {
                    return;
                }

                _selectedCurve = value;
                RaisePropertyChanged(() => SelectedCurve);

                // The guard is needed because SetHistogramImage reads SelectedCurve.HistogramType;
                // a null selection keeps the last image shown.
                if(_selectedCurve != null) {
                    this.SetHistogramImage(_model.HistogramImages);
                }
            }
        }

        public ObservableCollection<CurveDataViewModel> Curves {
            get { return _curves; }
            set {
                _curves = value;
                RaisePropertyChanged(() => Curves);
            }
        }

        /// <summary>
        /// PropertyChanged is raised only when the image reference actually changes.
        /// </summary>
        public BitmapSource HistogramImage {
            get { return _histogramImage; }
            set {
                if(_histogramImage != value) {
                    _histogramImage = value;

                    RaisePropertyChanged(() => HistogramImage);
                }
            }
        }
        #endregion

        #region Methods

        private void Init() {
            // RGB is added first to the collection, so it becomes the initial selection; the
            // HistogramEnum value passed here decides which histogram image each curve shows.
            RGB = new CurveDataViewModel(_model.RGB, ColorWhite, HistogramEnum.Gray, this.DisplayWidth, this.DisplayHeight);
            Red = new CurveDataViewModel(_model.Red, ColorRed, HistogramEnum.Red, this.DisplayWidth, this.DisplayHeight);
            Green = new CurveDataViewModel(_model.Green, ColorGreen, HistogramEnum.Green, this.DisplayWidth, this.DisplayHeight);
            Blue = new CurveDataViewModel(_model.Blue, ColorBlue, HistogramEnum.Blue, this.DisplayWidth, this.DisplayHeight);

            Curves = new ObservableCollection<CurveDataViewModel>() {
                RGB,Red,Green,Blue
            };

            // Setting the selection already calls SetHistogramImage, so the explicit call below
            // repeats it with the same input.
            SelectedCurve = this.Curves.FirstOrDefault();

            this.SetHistogramImage(_model.HistogramImages);

            // From now on, each new histogram set from the model refreshes the image for whichever
            // curve is selected when the event fires.
            _model.HistogramImagesChanged += OnHistogramImagesChanged;
        }

        private void OnHistogramImagesChanged(HistogramImages histogramImages) {
            this.SetHistogramImage(histogramImages);
        }

        private void SetHistogramImage(HistogramImages histogramImages) {
            // A null set leaves the current image unchanged.
            if(histogramImages == null)
                return;

            // For example, selecting Green maps HistogramEnum.Green to HistogramCurvesGreen; a
            // HistogramType other than these four cases leaves the image as it is.
            switch(SelectedCurve.HistogramType) {
                case HistogramEnum.Red:
                    HistogramImage = histogramImages.HistogramCurvesRed;
                    break;
                case HistogramEnum.Green:
                    HistogramImage = histogramImages.HistogramCurvesGreen;
                    break;
                case HistogramEnum.Blue:
                    HistogramImage = histogramImages.HistogramCurvesBlue;
                    break;
                case HistogramEnum.Gray:
                    HistogramImage = histogramImages.HistogramCurvesGray;
                    break;
            }
        }
        #endregion
    }
}
