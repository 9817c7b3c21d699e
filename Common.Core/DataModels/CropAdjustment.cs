using System;
using System.Drawing;
using Common.Core.Interfaces;

namespace Common.Core.DataModels
{
    /// <summary>
    /// Класс описывает используемые в Adjustment значения для crop
    /// </summary>
    public class CropAdjustment : ICropAdjustment, IEquatable<ICropAdjustment>
    {
        /// <summary>
        /// Размер области обрезки
        /// </summary>
        public Size CropSize { get; set; }
        
        /// <summary>
        /// Центр области обрезки
        /// </summary>
        public Point CropCenter { get; set; }
        
        /// <summary>
        /// Текущая позиция обрезки(левый верхний край)
        /// </summary>
        public Point CropLocation { get; set; }
        
        /// <summary>
        /// Угол поворота изображения
        /// </summary>
        public double CropAngle { get; set; }

        /// <summary>
        /// All four fields must match exactly; CropAngle is compared as an exact double.
        /// </summary>
        public bool Equals(ICropAdjustment other)
        {
            // A null argument is never equal.
            if (other == null)
            {
                return false;
            }
            if (CropSize.Equals(other.CropSize) && CropCenter.Equals(other.CropCenter) && 
                CropLocation.Equals(other.CropLocation) && CropAngle.Equals(other.CropAngle))
            {
                return true;
            }
            return false;
        }
    }
}
