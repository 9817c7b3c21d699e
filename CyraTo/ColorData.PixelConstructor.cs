/*
 * Keeps a media colour and its float pixel form, both as given.
 */
using System.Windows.Media;

namespace CyraTo
{
	public partial class ColorData
	{
		public ColorData(Color color, PixelRGBFloat pixel)
		{
			_color = color;
			_pixel = pixel;
		}
	}
}
