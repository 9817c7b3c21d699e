/*
 * Merges a list of image files into one HDR image through an HdrWrapper and then builds an
 * ImageInfo for the result. LoadImage must run before CreateImageInfo, because CreateImageInfo
 * reads the paths that LoadImage stores.
 */
using Common.Core.DataModels;
using Common.Core.MiplModels;
using CyraTo;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Common.Core.Models.Image
{
    public class HdrImageLoader
    {
        List<KeyValuePair<string, float>> _paths;
        HdrWrapper _hdrWrapper;

        public MiplImage Image => _hdrWrapper.MiplImage;
        public MiplImageData MiddleImage => _hdrWrapper.MiplMiddle;

        public HdrImageLoader()
        {
            Init();
        }

        private void Init()
        {
            _hdrWrapper = new HdrWrapper();
        }

        public void LoadImage(List<KeyValuePair<string, float>> paths, HDRSettingWrapper settings, Action<int> makeHDRStatus)
        {
            _paths = paths;
            // Each call adds this handler again without removing handlers added by earlier calls.
            _hdrWrapper.MakeHDRStatus += makeHDRStatus;
            // This sets the flag on the caller's settings object itself.
            settings.fullOpen = false;
            // Only the path strings go to MakeHDR, while the paired floats stay in _paths for
            // GetImageInfo.
            _hdrWrapper
                .MakeHDR(paths
                .Select(item => item.Key)
                .ToArray(), settings);
        }

        public ImageInfo CreateImageInfo()
        {
            var imageInfoModel = new ImageInfoModel();
            var iminfo = imageInfoModel.GetImageInfo(_paths, this.Image);
            // With one path, the color depth comes from that file; with two or more, it is 32;
            // with none, it keeps the value GetImageInfo gave it.
            if(_paths.Count > 0)
            {
                if(_paths.Count == 1)
                {
                    if(!string.IsNullOrEmpty(_paths.FirstOrDefault().Key))
                        iminfo.ColorDepth = _hdrWrapper.GetColorDepth(_paths.FirstOrDefault().Key);
                }
                else
                {
                    iminfo.ColorDepth = 32;
                }
            }
            return iminfo;
        }
    }
}
