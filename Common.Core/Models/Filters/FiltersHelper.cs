/*
 * Holds the inverse of the nonlinear raw mapping, as a static helper that can be called without a
 * parser instance.
 */
using System;

namespace Common.Core.Models.Filters
{
  public class FiltersHelper
  {
    /// <summary>
    /// Gives 100 * log base r of ((v - d)(max + min - 2d)/((max - d)(d - min)) + 1), with r = (max
    /// - d)/(d - min), so that max gives 100, d gives 0 and min gives -100.
    /// </summary>
    public static double ConverterNonLinearForRawToModel(float miplValue, double defaultVal, double minValue, double maxValue)//определяется из формулы ConverterNonLinearForRawToMipl
    {
      return 100 * Math.Log((miplValue - defaultVal) * (maxValue + minValue - 2 * defaultVal) / ((maxValue - defaultVal) * (defaultVal - minValue)) + 1) / Math.Log((maxValue - defaultVal) / (defaultVal - minValue));
    }

    /// <summary>
    /// минимум = 2 000 k
    /// максимум = 25 000 k
    /// дефолт = 6 500 k
    /// </summary>
    public static double ConvertTemperatureForPickerToModel(float miplValue)
    {
      // 25000 K gives 100, 6500 K gives 0 and 2000 K gives -100.
      return ConverterNonLinearForRawToModel(miplValue, 6500, 2000, 25000);
    }
  }
}
