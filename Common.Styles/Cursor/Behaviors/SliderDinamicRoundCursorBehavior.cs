namespace Common.Styles.Cursor.Behaviors
{
    using System.Windows;
    using System.Windows.Controls.Primitives;

    using Common.Styles.Cursor.Enums;
    using Common.Styles.Cursor.Management;
    using Common.MVVM.Helper;

    /// <summary>
    /// Puts the round cursor on the slider's thumb instead of the whole slider.
    /// </summary>
    public class SliderDinamicRoundCursorBehavior : DinamicRoundCursorBehavior
    {
        private Thumb _thumb;

        protected override void OnAttached()
        {
            base.OnAttached();
            // The thumb is looked up by the name "Thumb", and again later while it has not been found.
            _thumb = UIHelper.FindChild(AssociatedObject, "Thumb") as Thumb;
        }
        protected override void SetCursor(bool isEnabled, double radius, double softness, HotspotType hotspotIcon)
        {
            // The arguments are ignored. The current property values are read instead.
            if (_thumb == null)
                _thumb = UIHelper.FindChild(AssociatedObject, "Thumb") as Thumb;
            SetCursor(_thumb, CursorRadius, Softness, HotspotIcon);
        }
    }
}
