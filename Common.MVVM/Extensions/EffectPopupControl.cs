using System.Windows;
using System.Windows.Controls;
using Common.MVVM.DataModels;

namespace Common.MVVM.Extensions
{
    /// <summary>
    /// A user control shown in the effect popup; PopupInfo tells the popup its size and place.
    /// </summary>
    public class EffectPopupControl : UserControl
    {
        public static readonly DependencyProperty PopupInfoProperty =
            DependencyProperty.Register(nameof(PopupInfo), typeof(PopupInfo), typeof(EffectPopupControl), new PropertyMetadata(null));

        public PopupInfo PopupInfo
        {
            get { return (PopupInfo)GetValue(PopupInfoProperty); }
            set { SetValue(PopupInfoProperty, value); }
        }
    }
}
