/*
 * Observable model of one adjustment layer, built from an AdjustmentLayerInfo plus a
 * caller-supplied after image. Only Name and IsVisible raise change notifications, and only when
 * their value actually changes; every other property is a plain auto-property.
 * SetAdjustmentLayerName switches Name between the raw and non-raw variants and can be called
 * again later.
 */
using System.Linq.Expressions;
using System.Windows.Media.Imaging;
using Common.Core.DataModels;
using Common.MVVM;

namespace Common.Filters.DataModels
{
    public class AdjustmentLayer : ObservableItem
    {
	    string _name;
	    bool _isVisible;

        public string Name
        {
            get => _name;
		    set
		    {
			    // Skipping equal values avoids raising redundant PropertyChanged events.
			    if (_name != value)
			    {
				    _name = value;
				    RaisePropertyChanged(() => Name);
			    }
		    }
        }

        public bool IsVisible
        {
            get => _isVisible;
		    set
		    {
			    if (_isVisible != value)
			    {
				    _isVisible = value;
				    RaisePropertyChanged(() => IsVisible);
			    }
		    }
        }

        public string NameNotRaw { get; set; }
        public string NameRaw { get; set; }
        public string InfoImageName { get; set; }
        public string InfoDescription { get; set; }
        public string Identifier { get; set; }
        public bool IsFavourite { get; set; }
        public BitmapSource ImageBefore { get; set; }
        public BitmapSource ImageAfter { get; set; }

        public AdjustmentLayer(AdjustmentLayerInfo layerInfo, BitmapSource imageAfter)
        {
            Identifier = layerInfo.Identifier;
            InfoDescription = layerInfo.InfoDescription;
            InfoImageName = layerInfo.InfoImageName;
            NameNotRaw = layerInfo.Name;
            NameRaw = layerInfo.NameRaw;
            ImageBefore = layerInfo.ImageBefore;
            ImageAfter = imageAfter;

            // A new layer starts with the non-raw name and is visible.
            SetAdjustmentLayerName(false);
            IsVisible = true;
        }
        public void SetAdjustmentLayerName(bool isRaw)
        {
            // Raw mode falls back to NameNotRaw when NameRaw is null or empty, so Name is never
            // left blank just because no raw variant exists.
            if (isRaw && !string.IsNullOrEmpty(NameRaw))
            {
                Name = NameRaw;
            }
            else
            {
                Name = NameNotRaw;
            }

        }
    }
}
