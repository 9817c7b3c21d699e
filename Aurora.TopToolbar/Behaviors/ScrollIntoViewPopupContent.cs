using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Interactivity;
using Common.MVVM.Helper;

namespace Aurora.TopToolbar.Behaviors
{
    public class ScrollIntoViewPopupContent : Behavior<Popup>
    {
        protected override void OnAttached()
        {
            if (AssociatedObject != null)
            {
                base.OnAttached();
                AssociatedObject.Opened += OnOpened;
            }
        }

        protected override void OnDetaching()
        {
            if (AssociatedObject != null)
            {
                AssociatedObject.Opened -= OnOpened;
                base.OnDetaching();
            }
        }

        /// <summary>
        /// When the popup opens, scrolls the list's selected entry into view. Returns early if
        /// there is no UserControl child, no ListBox or no selection.
        /// </summary>
        private void OnOpened(object sender, System.EventArgs e)
        {
            var userControl = AssociatedObject.Child as UserControl;

            if (userControl == null)
            {
                return;
            }

            var menuList = UIHelper.FindChild<ListBox>(userControl.Content as System.Windows.FrameworkElement);

            if (menuList == null)
            {
                return;
            }

            if (menuList.SelectedItem == null)
            {
                return;
            }

            // Deferred so layout has run first. The selection is checked again because it may be
            // cleared before this runs.
            menuList.Dispatcher.BeginInvoke((System.Action)(() =>
            {
                menuList.UpdateLayout();
                if (menuList.SelectedItem != null) menuList.ScrollIntoView(menuList.SelectedItem);
            }));
        }
    }
}
