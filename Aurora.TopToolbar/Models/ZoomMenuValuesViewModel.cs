using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Common.Localizer.Helpers;
using Common.MVVM;

namespace Aurora.TopToolbar.Models
{
    /// <summary>
    /// Holds the zoom menu entries, the selected entry and the percentage label shown beside them.
    /// </summary>
    public class ZoomMenuValuesViewModel : ObservableItem
    {
        private ObservableCollection<ZoomMenuItemModel> _zoomMenuItemsList;
        private ZoomMenuItemModel                       _zoomMenuItemSelected;
        private string                                  _zoomValueStr;

        /// <summary>
        /// The translated text serves as both the fit item's Name and its lookup key in
        /// SetFitToScreenValue. The two must match.
        /// </summary>
        private readonly string FitToScreen = TranslatorExtension.Translate(@"Fit to screen");

        public ObservableCollection<ZoomMenuItemModel> ZoomMenuItemsList
        {
            get { return _zoomMenuItemsList;}
            set
            {
                if (_zoomMenuItemsList != value)
                {
                    _zoomMenuItemsList = value;
                    RaisePropertyChanged(()=> ZoomMenuItemsList);
                }
            }
        }

        public ZoomMenuItemModel ZoomMenuItemSelected
        {
            get { return _zoomMenuItemSelected;}
            set
            {
                if (_zoomMenuItemSelected != value)
                {
                    _zoomMenuItemSelected = value;
                    RaisePropertyChanged(()=> ZoomMenuItemSelected);
                }
            }
        }

        public string ZoomValueStr
        {
            get { return _zoomValueStr; }
            set
            {
                if (_zoomValueStr != value)
                {
                    _zoomValueStr = value;
                    RaisePropertyChanged(() => ZoomValueStr);
                }
            }
        }

        public ZoomMenuValuesViewModel()
        {
            Init();
            // The label starts as "0 %" until the first scale arrives.
            SetZoomValueStr(0);
        }

        /// <summary>
        /// Matching uses exact double equality. When the fit scale equals a preset, the fit item
        /// wins because it is first in the list.
        /// </summary>
        public void ZoomScaleChanged(double value)
        {
            var zoomItem = ZoomMenuItemsList.FirstOrDefault(x => x.Value == value);
            
            if (zoomItem != null)
            {
                var item = ZoomMenuItemsList.FirstOrDefault(x => x.Name == zoomItem.Name);
                if (ZoomMenuItemSelected != item)
                {
                    ZoomMenuItemSelected = item;
                }
            }
            else
            {
                // When no entry matches, the selection is cleared but the label still shows the
                // value.
                ZoomMenuItemSelected = null;
            }
            SetZoomValueStr(value);
        }

        /// <summary>
        /// Gives the fit item the current fit scale, so a later ZoomScaleChanged with that scale
        /// selects it.
        /// </summary>
        public void SetFitToScreenValue(double value)
        {
            var item = ZoomMenuItemsList.FirstOrDefault(x => x.Name == FitToScreen);
            if (item != null)
            {
                item.Value = value;
            }
        }

        private void Init()
        {
            var zoomMenuValuesList = new List<ZoomMenuItemModel>();

            AddValue(zoomMenuValuesList, FitToScreen);

            AddValue(zoomMenuValuesList, 25);
            AddValue(zoomMenuValuesList, 50);
            AddValue(zoomMenuValuesList, 100);
            AddValue(zoomMenuValuesList, 200);
            AddValue(zoomMenuValuesList, 300);
            AddValue(zoomMenuValuesList, 600);
            AddValue(zoomMenuValuesList, 1200);

            ZoomMenuItemsList = new ObservableCollection<ZoomMenuItemModel>(zoomMenuValuesList);
        }

        private void SetZoomValueStr(double value)
        {
            // Truncates toward zero. For example, 1.25 gives "125 %" and 0.999 gives "99 %".
            ZoomValueStr = $"{(int)(value * 100)} %";
        }
        /// <summary>
        /// Takes a percent. For example, 25 gives Name "25 %" and Value 0.25, the same scale units
        /// ZoomScaleChanged receives.
        /// </summary>
        private void AddValue(List<ZoomMenuItemModel> list, double value)
        {
            list.Add(new ZoomMenuItemModel
            {
                Name = $"{System.Convert.ToInt32(value)} %",
                Value = value/100,
            });
        }
        /// <summary>
        /// The value -1 matches no real scale until SetFitToScreenValue replaces it.
        /// </summary>
        private void AddValue(List<ZoomMenuItemModel> list, string value)
        {
            list.Add(new ZoomMenuItemModel
            {
                Name = value,
                Value = -1,
            });
        }
    }
}
