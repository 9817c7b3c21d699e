/*
 * Observable list of the five predefined background colours, ordered from darkest to white and
 * ready for binding.
 */
using System.Collections.ObjectModel;

namespace Common.Infrastructure.Settings
{
    public class BackgroundColorList : ObservableCollection<BackgroundColor>
    {
        public BackgroundColorList()
        {
            // Each name comes from BackgroundColors.ConvertToString, so it is translated once, in
            // the language active when the list is constructed.
            Add(new BackgroundColor(BackgroundColors.ConvertToString(BackgroundColors.Dark), BackgroundColors.Dark));
            Add(new BackgroundColor(BackgroundColors.ConvertToString(BackgroundColors.DarkGray), BackgroundColors.DarkGray));
            Add(new BackgroundColor(BackgroundColors.ConvertToString(BackgroundColors.Gray), BackgroundColors.Gray));
            Add(new BackgroundColor(BackgroundColors.ConvertToString(BackgroundColors.LightGray), BackgroundColors.LightGray));
            Add(new BackgroundColor(BackgroundColors.ConvertToString(BackgroundColors.White), BackgroundColors.White));
        }
    }
}
