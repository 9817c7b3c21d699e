using System.Text;
using Common.Localizer.Helpers;
using CyraTo;

namespace Common.Infrastructure.Common.Converter
{
    /// <summary>
    /// Gives a blend mode's caption for menus and history steps: its name without the
    /// "BlendMode"/"BM" prefix, split into words and translated. Example: BMNormal gives "Normal".
    /// </summary>
    public static class BlendModeEnumConverter
    {
        private static readonly string[] Prefixes = { "BlendMode", "BM" };

        public static string GetName(BlendModeEnum blendMode)
        {
            string name = blendMode.ToString();
            foreach (var prefix in Prefixes)
            {
                if (name.Length > prefix.Length && name.StartsWith(prefix) && char.IsUpper(name[prefix.Length]))
                {
                    name = name.Substring(prefix.Length);
                    break;
                }
            }

            var words = new StringBuilder();
            for (int i = 0; i < name.Length; i++)
            {
                if (i > 0 && char.IsUpper(name[i]) && !char.IsUpper(name[i - 1]))
                {
                    words.Append(' ');
                }

                words.Append(name[i]);
            }

            return words.ToString().Translate();
        }
    }
}
