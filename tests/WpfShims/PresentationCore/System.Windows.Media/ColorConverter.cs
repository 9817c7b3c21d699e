// Test helper: stands in for WPF's ColorConverter under Mono.
using System.Globalization;

namespace System.Windows.Media
{
    /// <summary>
    /// Reads the hex forms "#RGB", "#ARGB", "#RRGGBB" and "#AARRGGBB"; named colours are not
    /// known here and give a FormatException.
    /// </summary>
    public sealed class ColorConverter : System.ComponentModel.TypeConverter
    {
        public static object ConvertFromString(string value)
        {
            if (value == null)
            {
                return null;
            }
            string hex = value.Trim();
            if (!hex.StartsWith("#") || (hex.Length != 4 && hex.Length != 5 && hex.Length != 7 && hex.Length != 9))
            {
                throw new FormatException("Token is not valid: " + value);
            }
            hex = hex.Substring(1);
            if (hex.Length <= 4)
            {
                // One digit per channel stands for the digit written twice.
                string longHex = string.Empty;
                foreach (char digit in hex)
                {
                    longHex += new string(digit, 2);
                }
                hex = longHex;
            }
            if (hex.Length == 6)
            {
                hex = "FF" + hex;
            }
            uint argb = uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
        }
    }
}
