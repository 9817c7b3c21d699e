/*
 * Holds display values that other code sets. The scale properties divide a DPI by 96, so 144 DPI
 * scales by 1.5.
 */
using System.Drawing;

namespace Common.Infrastructure.Common
{
	public static class MonitorInfo
	{
		public static readonly double DefaultDpi = 96.0;

        public static Size MaxSize { get; set; }

        public static double Dpi { get; set; }
        
        public static double PrimaryDpi { get; set; }

        public static double ScaleDpi => Dpi / DefaultDpi;

        public static double ScalePrimaryDpi => PrimaryDpi / DefaultDpi;
	}
}
