/*
 * Turns a horizontal preset ListBox's mouse wheel into sideways scrolling, and keeps the selected
 * preset and the one after it in view. It finds the list's ScrollViewer once and reuses it for
 * both jobs. Selection scrolling is queued on the dispatcher so that it runs after layout has
 * taken in the new selection.
 */
using Common.MVVM.Helper;
using System;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace Common.PresetsList.Behaviors
{
    public class PresetListBoxBehavior : Behavior<ListBox>
    {
        /// <summary>
        /// Looked up through UIHelper.FindChild on first use and cached; while the lookup returns
        /// null, the next call tries again.
        /// </summary>
        private ScrollViewer _associateScroll;
        protected override void OnAttached()
        {
            base.OnAttached();
            // Preview (tunnelling) wheel events reach this handler before the list's own scrolling
            // sees them.
            AssociatedObject.PreviewMouseWheel += PreviewOnMouseWheel;
            AssociatedObject.SelectionChanged += OnSelectionChanged;
        } 

        protected override void OnDetaching()
        {
            // Unhooks the same handlers before the base detach, while AssociatedObject is still
            // set.
            AssociatedObject.PreviewMouseWheel -= PreviewOnMouseWheel;
            AssociatedObject.SelectionChanged -= OnSelectionChanged;
            base.OnDetaching();
        }

        private ScrollViewer GetAssociateScroll(ListBox list)
        {
            if(_associateScroll == null)
            {
                _associateScroll = UIHelper.FindChild<ScrollViewer>(list);
            }
            return _associateScroll;
        }

        /// <summary>
        /// Scrolls so that the item after the selection is visible as well. For example, selecting
        /// index 3 of 10 brings index 3 and then index 4 into view, while selecting the last item
        /// scrolls to the right end.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            var list = sender as ListBox;
            
            // BeginInvoke defers the work until the selection change has been processed. The
            // UpdateLayout calls let ScrollIntoView use current item positions.
            list.Dispatcher.BeginInvoke(new Action(() => {
                list.UpdateLayout();   
                if (list.SelectedItem != null)
                {
                        var scroll = GetAssociateScroll(list);
                        var index = list.Items.IndexOf(list.SelectedItem);
                        if (index >= 0 && index < list.Items.Count - 1)
                        {
                            list.UpdateLayout();
                            list.ScrollIntoView(list.SelectedItem);
                            list.UpdateLayout();
                            list.ScrollIntoView(list.Items[index + 1]);
                        }
                        else if (index == list.Items.Count - 1 && scroll != null)
                        {
                            scroll.ScrollToRightEnd();
                        }
                }
            }));
        }

        /// <summary>
        /// Maps the wheel delta onto the horizontal offset. For example, a delta of 120 from the
        /// current offset 400 scrolls to 280, so wheeling up moves left.
        /// </summary>
        private void PreviewOnMouseWheel(object sender, MouseWheelEventArgs e)
        {
            var list = sender as ListBox;
            if(list == null)
            {
                return;
            }
            var scroll = GetAssociateScroll(list);
            if(scroll != null)
            {
                scroll.ScrollToHorizontalOffset(_associateScroll.ContentHorizontalOffset - e.Delta);
            }
        }
    }
}
