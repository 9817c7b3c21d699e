using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Common.BatchProcessing.UserControls;
using Common.UserControls.Controls.Layers;
using Point = System.Windows.Point;

namespace Aurora.Layers.Behaviors
{    
    /// <summary>
    /// Lets the user drag ListBox items by marked elements and reorder them through a move command,
    /// scrolling the list near its edges during the drag. One instance is stored per ListBox and
    /// holds the drag state.
    /// </summary>
    public class ListBoxItemsReorderBehavior : DependencyObject
    {
        /// <summary>
        /// Within 60 px of the top or bottom edge, each drag-over event scrolls by 20 px.
        /// </summary>
        private const double ScrollingTolerancePixels = 60d;
        private const double ScrollingOffsetPixels = 20d;

        private Point _dragStartPoint;
        private bool _drag;
        private double _dragStartVerticalOffset;
        private DragAdorner _dragAdorner;

        /// <summary>
        /// The data format is the type's full name, so only drags started by this behavior are
        /// accepted on drop.
        /// </summary>
        private readonly string FormatSpecifier = typeof(ListBoxItemsReorderBehavior).FullName;

        #region Attached Properties

        /// <summary>
        /// Dependency property (attached) to create a data binding to store and retrieve an instance of the behavior class.
        /// </summary>
        public static readonly DependencyProperty ItemsReorderBehaviorProperty =
            DependencyProperty.RegisterAttached("ItemsReorderBehavior", typeof(ListBoxItemsReorderBehavior), typeof(ListBoxItemsReorderBehavior), new PropertyMetadata(default(PropertyChangedCallback)));

        /// <summary>
        /// Retrieve an instance of the behavior.
        /// </summary>
        public static ListBoxItemsReorderBehavior GetItemsReorderBehavior(DependencyObject obj)
        {
            return (ListBoxItemsReorderBehavior)obj.GetValue(ItemsReorderBehaviorProperty);
        }

        /// <summary>
        /// Deposit an instance of the behavior.
        /// </summary>
        public static void SetItemsReorderBehavior(DependencyObject obj, ListBoxItemsReorderBehavior value)
        {
            obj.SetValue(ItemsReorderBehaviorProperty, value);
        }

        /// <summary>
        /// Dependency property (attached) to mark UIElements by which user can drag ListBox's items
        /// </summary>
        public static readonly DependencyProperty AllowDragByThisElementProperty =
            DependencyProperty.RegisterAttached("AllowDragByThisElement", typeof(bool), typeof(ListBoxItemsReorderBehavior), new PropertyMetadata(false, AllowDragByThisElementPropertyChanged));

        /// <summary>
        /// Retrieve flag
        /// </summary>
        public static bool GetAllowDragByThisElement(DependencyObject obj)
        {
            return (bool)obj.GetValue(AllowDragByThisElementProperty);
        }

        /// <summary>
        /// Deposit flag
        /// </summary>
        public static void SetAllowDragByThisElement(DependencyObject obj, bool value)
        {
            obj.SetValue(AllowDragByThisElementProperty, value);
        }

        /// <summary>
        /// Dependency property (attached) to store a command to move an item to another location in the collection.
        /// </summary>
        public static readonly DependencyProperty MoveCommandProperty =
            DependencyProperty.RegisterAttached("MoveCommand", typeof(ICommand), typeof(ListBoxItemsReorderBehavior), new PropertyMetadata(default(ICommand), MoveCommandPropertyChanged));

        /// <summary>
        /// Retrieve the move command.
        /// </summary>
        public static ICommand GetMoveCommand(DependencyObject obj)
        {
            return (ICommand)obj.GetValue(MoveCommandProperty);
        }

        /// <summary>
        /// Deposit the move command.
        /// </summary>
        public static void SetMoveCommand(DependencyObject obj, ICommand value)
        {
            obj.SetValue(MoveCommandProperty, value);
        }

        /// <summary>
        /// Move command property change callback.
        /// </summary>
        static void MoveCommandPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Setting a move command creates and attaches the behavior instance once; a ListBox
            // that already has one keeps it. Clearing the command does not detach it.
            if (args.NewValue == null)
                return;

            var listBox = sender as ListBox;
            if (listBox == null)
                return;

            var behavior = GetItemsReorderBehavior(listBox);
            if (behavior != null)
                return;

            // Attach the behavior to the ListBox that's adding the the move command.
            behavior = new ListBoxItemsReorderBehavior();
            SetItemsReorderBehavior(listBox, behavior);
        }

        /// <summary>
        /// Mark UIElements by which user can drag ListBox's item
        /// </summary>
        private static void AllowDragByThisElementPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            // Handlers are only added when the flag turns true. Setting it false later, or true
            // twice, does not unhook anything, so handlers can be added more than once.
            if ((bool)args.NewValue == false)
                return;

            var element = (sender as FrameworkElement);
            if (element == null)
                return;

            element.MouseMove += DraggingElementPreviewMouseMove;
            element.AllowDrop = true;
            element.Loaded += DraggingElementLoaded;
        }
        #endregion

        /// <summary>
        /// The containing ListBoxItem exists only once the element is loaded, so the drop handler
        /// is hooked then. A reload does not add it a second time.
        /// </summary>
        private static void DraggingElementLoaded(object sender, RoutedEventArgs e)
        {
            var apperance = sender as UIElement;

            if (apperance == null)
                return;

            var listBoxItem = FindParent<ListBoxItem>(apperance);

            if (listBoxItem == null)
                return;

            listBoxItem.Drop -= Parent_Drop;
            listBoxItem.Drop += Parent_Drop;
        }

        /// <summary>
        /// Drops are routed from the item to the owning ListBox's behavior. A drop outside any
        /// ListBoxItem is not handled here.
        /// </summary>
        private static void Parent_Drop(object sender, DragEventArgs e)
        {
            var listBoxItem = sender as ListBoxItem;

            if (listBoxItem == null)
                return;

            var listBox = FindParent<ListBox>(listBoxItem);

            if (listBox == null)
                return;

            var behavior = GetItemsReorderBehavior(listBox);

            if (behavior == null)
                return;

            behavior.EndDrop(listBoxItem, e);
        }

        private static void DraggingElementPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            var apperance = sender as UIElement;

            if (apperance == null)
                return;

            var listbox = FindParent<ListBox>(apperance);

            if (listbox == null)
                return;

            var behavior = GetItemsReorderBehavior(listbox);

            if (behavior == null)
                return;

            behavior.InitDrag(listbox, e);
        }

        /// <summary>
        /// The first move with the left button held records the start point; later moves start the
        /// drag once the system threshold is passed.
        /// </summary>
        private static void DraggingElementPreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            var apperance = sender as UIElement;

            if (apperance == null)
                return;

            var listbox = FindParent<ListBox>(apperance);

            if (listbox == null)
                return;

            var behavior = GetItemsReorderBehavior(listbox);

            if (behavior == null)
                return;

            behavior.InitDrag(listbox, e);

            behavior.BeginDrag(sender, e);
        }

        private void InitDrag(ListBox parent, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            // While a drag is in progress, the start point and scroll offset recorded first are
            // kept.
            if (_drag)
                return;

            _dragStartPoint = e.GetPosition(parent);

            var scrollViewer = GetFirstVisualChild<ScrollViewer>(parent);

            // Without a ScrollViewer the drag is never marked started, so the start point is
            // captured again on each move.
            if (scrollViewer == null)
                return;

            _dragStartVerticalOffset = scrollViewer.VerticalOffset;

            _drag = true;
        }

        private void BeginDrag(object sender, MouseEventArgs e)
        {
            if (e.LeftButton != MouseButtonState.Pressed)
                return;

            // The start point is relative to the ListBox while this position is relative to the
            // window, so the threshold compares points in different frames unless the two origins
            // coincide.
            var position = e.GetPosition(null);
            var diff = _dragStartPoint - position;

            if (Math.Abs(diff.X) < SystemParameters.MinimumHorizontalDragDistance &&
                Math.Abs(diff.Y) < SystemParameters.MinimumVerticalDragDistance)
                return;

            var listBoxItem = FindParent<ListBoxItem>((DependencyObject)e.OriginalSource);

            if (listBoxItem == null)
                return;

            var listBox = FindParent<ListBox>(listBoxItem);

            if (listBox == null)
                return;

            _dragAdorner = DragAdorner.CreateAdorner(listBox, listBoxItem);
            listBox.PreviewDragOver += ListDragOver;

            var data = new DataObject(FormatSpecifier, listBoxItem.DataContext);
            // DoDragDrop blocks until the drop or cancel ends, so the cleanup below only runs
            // after the drag is over.
            DragDrop.DoDragDrop(listBoxItem, data, DragDropEffects.Move);

            listBox.PreviewDragOver -= ListDragOver;
            // EndDrop is never subscribed to ListBox.Drop in this code, so this removal has no
            // effect. Drops reach it through Parent_Drop instead.
            listBox.Drop -= EndDrop;
            _dragAdorner.RemoveSelf();
            _drag = false;
        }

        /// <summary>
        /// Resets the drag flag before any early return, so a failed drop still lets the next drag
        /// start.
        /// </summary>
        private void EndDrop(object sender, DragEventArgs e)
        {
            _drag = false;

            var uiElement = sender as UIElement;

            if (uiElement == null)
                return;

            var listBoxItem = uiElement as ListBoxItem;
            var listBox = FindParent<ListBox>(uiElement);

            if (listBox == null)
                return;

            //  Get the dragged data
            var dataObject = e.Data.GetData(FormatSpecifier);

            if (dataObject == null)
                return;

            //  Retrieve the dropped UI item data object.
            var dataContext = listBoxItem?.DataContext;

            //  Invoke our move command
            var command = GetMoveCommand(listBox);
            command?.Execute(new DataModels.ItemsReorderCommandParameters(dataObject, dataContext));
        }


        /// <summary>
        /// Scrolls the list when the pointer is near an edge and moves the adorner to follow the
        /// pointer.
        /// </summary>
        private void ListDragOver(object sender, DragEventArgs args)
        {
            var listBox = sender as FrameworkElement;
            if (listBox == null) return;

            //  Retreive the drop position relative to the ListBox.
            var dropPosition = args.GetPosition(listBox);
            var dropYPos = dropPosition.Y;

            //  Scroll the list if we're near the top or bottom.
            var listBoxScrollOffset = 0.0;
            var scrollViewer = GetFirstVisualChild<ScrollViewer>(listBox);

            if (scrollViewer != null)
            {
                if (dropYPos < ScrollingTolerancePixels)
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - ScrollingOffsetPixels);

                else if (dropYPos > listBox.ActualHeight - ScrollingTolerancePixels)
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset + ScrollingOffsetPixels);

                //  Because we're scrolling the list, we need to compensate for the fact
                //  that we're moving the dragged item by the scrolled amount as well.

                listBoxScrollOffset = scrollViewer.VerticalOffset - _dragStartVerticalOffset;
            }

            if (_dragAdorner != null)
            {
                //  Update our custom adorner's position based on the offset from the start 
                //  point, the drop position, and how far we've scrolled.
                _dragAdorner.OffsetTop = dropYPos - _dragStartPoint.Y + listBoxScrollOffset;
            }
        }


        /// <summary>
        /// Walks up from the element itself, so an element that is already a T is returned. Null
        /// input gives null.
        /// </summary>
        private static T FindParent<T>(DependencyObject current) where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                current = GetParentObject(current);
            }
            while (current != null);
            return null;
        }

        /// <summary>
        /// Content elements are not in the visual tree, so their logical or content parent is used.
        /// Framework elements prefer the logical parent, and the visual parent is used when there
        /// is none.
        /// </summary>
        private static DependencyObject GetParentObject(DependencyObject child)
        {
            if (child == null)
                return null;
            //handle content elements separately
            if (child is ContentElement contentElement)
            {
                var parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                    return parent;
                if (contentElement is FrameworkContentElement fce)
                    return fce.Parent;
                return null;
            }
            //also try searching for parent in framework elements (such as DockPanel, etc)
            if (child is FrameworkElement frameworkElement)
            {
                var parent = frameworkElement.Parent;
                if (parent != null)
                    return parent;
            }
            //if it's not a ContentElement/FrameworkElement, rely on VisualTreeHelper
            return System.Windows.Media.VisualTreeHelper.GetParent(child);
        }

        /// <summary>
        /// A depth-first search that returns the first T found, checking each child before that
        /// child's descendants.
        /// </summary>
        private static T GetFirstVisualChild<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null) 
                return null;

            for (var i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(depObj); i++)
            {
                var child = System.Windows.Media.VisualTreeHelper.GetChild(depObj, i);
                if (child != null && child is T variable)
                    return variable;

                var childOfChild = GetFirstVisualChild<T>(child);
                if (childOfChild != null)
                    return childOfChild;
            }

            return null;
        }
    }
}
