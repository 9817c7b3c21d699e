/*
 * Builds an ImageInfo from a MiplImage's size and EXIF data. It works either for one file or for a
 * bracket of paths paired with exposure values, where the middle path names the file and the
 * values give the EV range and average.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Core.DataModels;
using CyraTo;

namespace Common.Core.MiplModels
{
    public class ImageInfoModel
    {
        public ImageInfo GetImageInfo(string path, MiplImage miplImage)
        {
            ImageInfo imageInfo = new ImageInfo
            {
                ImageSize = miplImage.GetSize()
            };

            imageInfo.CurrentImageSize = imageInfo.ImageSize;
            imageInfo.OriginalImagesCount = 1;
            ExifDataWrapper exifData = miplImage.GetExifData();
            imageInfo.IsoSpeed = exifData.IsoSpeed;
            imageInfo.ShutterSpeed = exifData.ShutterSpeed;
            imageInfo.FNumber = exifData.FNumber;
            imageInfo.FocalLength = exifData.FocalLength;
            imageInfo.FocalLength35mm = exifData.FocalLength35mm;
            // EV fields are zero for a single image; the bracket overload overwrites them.
            imageInfo.AvgEV = 0;
            imageInfo.MinEV = 0;
            imageInfo.MaxEV = 0;
            imageInfo.MinFocalLength = exifData.MinFocalLength;
            imageInfo.MaxFocalLength = exifData.MaxFocalLength;
            imageInfo.MinShutter = exifData.MinShutter;
            imageInfo.MaxShutter = exifData.MaxShutter;

            FileInfo fileInfo = new FileInfo(path);
            imageInfo.FileName = fileInfo.Name;

            return imageInfo;
        }

        /// <summary>
        /// Calculate the result and other image info param.
        /// </summary>
        /// <param name="paths"></param>
        /// <param name="miplImage"></param>
        /// <returns></returns>
        public ImageInfo GetImageInfo(List<KeyValuePair<string, float>> paths, MiplImage miplImage)
        {
            // Middle of the list in the order given: 3 paths give index 1, and 4 paths also give
            // 1. An empty list gives index 0, and the lookup throws.
            int middleIndex = (paths.Count - 1) / 2;

            ImageInfo result = GetImageInfo(paths[middleIndex].Key, miplImage);
            result.OriginalImagesCount = paths.Count;

            List<float> evValues = paths.Select(item => item.Value).ToList();
            evValues.Sort();

            result.MinEV = evValues.First();
            result.MaxEV = evValues.Last();

            // With an even count the average is the mean, so -3, -1, 1, 3 gives 0. With an odd
            // count it is the value at middleIndex in the original order, not in the sorted list.
            if (evValues.Count % 2 == 0) // bracket is intentionally created without middle image
            {
                result.AvgEV = evValues.Sum() / evValues.Count;
            }
            else
            {
                result.AvgEV = paths[middleIndex].Value;
            }
            return result;
        }
    }
}
