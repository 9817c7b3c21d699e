using System.Collections.Generic;
using Common.Infrastructure.DataModels.Export.Enums;

namespace Common.Infrastructure.DataModels.Export.Models
{
    /// <summary>
    /// Parameter values of the sharpening filter for each export sharpen type, named as the
    /// filter's parameters (Amount, Radius, Masking, on the filter's 0 to 100 scale).
    /// </summary>
    public static class SharpenTypeCollections
    {
        private const string Amount = "Amount";
        private const string Radius = "Radius";
        private const string Masking = "Masking";

        private const double DefaultRadius = 50;

        /// <summary>
        /// Raw images carry more sensor noise, so their sharpening masks flat areas out.
        /// </summary>
        private const double RawMasking = 25;

        /// <summary>
        /// Null for None, which adds no sharpening.
        /// </summary>
        public static List<KeyValuePair<string, double>> GetEffectParamsForSharpen(SharpenTypes sharpenType, bool isRaw)
        {
            double amount;
            switch (sharpenType)
            {
                case SharpenTypes.Low:
                    amount = 25;
                    break;
                case SharpenTypes.Medium:
                    amount = 50;
                    break;
                case SharpenTypes.High:
                    amount = 75;
                    break;
                default:
                    return null;
            }

            return new List<KeyValuePair<string, double>>
            {
                new KeyValuePair<string, double>(Amount, amount),
                new KeyValuePair<string, double>(Radius, DefaultRadius),
                new KeyValuePair<string, double>(Masking, isRaw ? RawMasking : 0),
            };
        }
    }
}
