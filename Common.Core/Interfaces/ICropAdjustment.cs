/*
 * Crop state as integer System.Drawing size, center and location plus a double angle, comparable
 * through IEquatable.
 */
using System;
using System.Drawing;

namespace Common.Core.Interfaces
{
	public interface ICropAdjustment : IEquatable<ICropAdjustment>
	{
		Size CropSize { get; set; }

		Point CropCenter { get; set; }

		Point CropLocation { get; set; }

		double CropAngle { get; set; }
	}
}
