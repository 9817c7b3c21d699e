/*
 * Turns the control's own mouse and size events into command calls on whatever view model is its
 * DataContext. The constructor binds each command property to a path under ZoomImageViewModel (the
 * popup command under BackgroundColorViewModel), and each mouse override hands its event arguments
 * to the matching command through Execute. A resize first writes the new size back through the
 * two-way size bindings and then runs the size command. The paths resolve against the inherited
 * DataContext, so until it is set, or where a path is absent, the commands stay null and the
 * events do nothing.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;

namespace Common.ImageView.UserControls
{
    /// <summary>
    /// Input surface laid over the images. It forwards the mouse to the zoom view model's commands,
    /// found on the DataContext by path, so it serves every image view model that has a
    /// ZoomImageViewModel, and while comparing it shows the original and the current image side by
    /// side. Its own transparent background takes the mouse, so the events carry this control as
    /// their source.
    /// </summary>
    public class ImagesSplitter : UserControl
    {
        #region Dependency properties

        /// <summary>
        /// Each command property is registered without metadata, so its default is null and Execute
        /// then skips the event until a binding supplies a command.
        /// </summary>
        public static readonly DependencyProperty MouseLeftButtonDownCommandProperty =
            DependencyProperty.Register(nameof(MouseLeftButtonDownCommand), typeof(ICommand), typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseLeftButtonUpCommandProperty =
            DependencyProperty.Register(nameof(MouseLeftButtonUpCommand), typeof(ICommand), typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseMoveCommandProperty =
            DependencyProperty.Register(nameof(MouseMoveCommand), typeof(ICommand), typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseEnterCommandProperty =
            DependencyProperty.Register(nameof(MouseEnterCommand), typeof(ICommand), typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseLeaveCommandProperty =
            DependencyProperty.Register(nameof(MouseLeaveCommand), typeof(ICommand), typeof(ImagesSplitter));

        public static readonly DependencyProperty MouseWheelCommandProperty =
            DependencyProperty.Register(nameof(MouseWheelCommand), typeof(ICommand), typeof(ImagesSplitter));

        public static readonly DependencyProperty ParentGridSizeChangedCommandProperty =
            DependencyProperty.Register(nameof(ParentGridSizeChangedCommand), typeof(ICommand), typeof(ImagesSplitter));

        public static readonly DependencyProperty ShowPopupCommandProperty =
            DependencyProperty.Register(nameof(ShowPopupCommand), typeof(ICommand), typeof(ImagesSplitter));

        /// <summary>
        /// Holds 0.0 until the binding or the first render-size change sets it. It is registered
        /// without the BindsTwoWayByDefault flag, so the constructor has to ask for TwoWay itself.
        /// </summary>
        public static readonly DependencyProperty AvailableWidthProperty =
            DependencyProperty.Register(nameof(AvailableWidth), typeof(double), typeof(ImagesSplitter), new PropertyMetadata(0.0));

        public static readonly DependencyProperty AvailableHeightProperty =
            DependencyProperty.Register(nameof(AvailableHeight), typeof(double), typeof(ImagesSplitter), new PropertyMetadata(0.0));

        #endregion

        public ImagesSplitter()
        {
            // With a null background the empty areas of the control are not hit-testable, so
            // clicks between or beside the images would never reach the overrides below.
            Background = Brushes.Transparent;

            // These paths are relative to the inherited DataContext and re-resolve whenever it
            // changes; a view model without ZoomImageViewModel leaves these commands null without
            // throwing.
            BindToDataContext(MouseLeftButtonDownCommandProperty, "ZoomImageViewModel.MouseLeftButtonDownCommand");
            BindToDataContext(MouseLeftButtonUpCommandProperty, "ZoomImageViewModel.MouseLeftButtonUpCommand");
            BindToDataContext(MouseMoveCommandProperty, "ZoomImageViewModel.MouseMoveCommand");
            BindToDataContext(MouseEnterCommandProperty, "ZoomImageViewModel.MouseEnterCommand");
            BindToDataContext(MouseLeaveCommandProperty, "ZoomImageViewModel.MouseLeaveCommand");
            BindToDataContext(MouseWheelCommandProperty, "ZoomImageViewModel.MouseWheelCommand");
            BindToDataContext(ParentGridSizeChangedCommandProperty, "ZoomImageViewModel.ParentGridSizeChangedCommand");
            // The popup command comes from a sibling view model, BackgroundColorViewModel, not
            // from the zoom view model.
            BindToDataContext(ShowPopupCommandProperty, "BackgroundColorViewModel.ShowPopupCommand");
            // TwoWay lets OnRenderSizeChanged push the measured size into the view model. With the
            // default OneWay, assigning the property would replace the binding with a local value,
            // and the view model would never see the size.
            SetBinding(AvailableWidthProperty, new Binding("ZoomImageViewModel.AvailableWidth") { Mode = BindingMode.TwoWay });
            SetBinding(AvailableHeightProperty, new Binding("ZoomImageViewModel.AvailableHeight") { Mode = BindingMode.TwoWay });

            // The compare grid is the only visual content.
            Content = CreateCompareGrid();
        }

        #region Properties

        public ICommand MouseLeftButtonDownCommand
        {
            get => (ICommand)GetValue(MouseLeftButtonDownCommandProperty);
            set => SetValue(MouseLeftButtonDownCommandProperty, value);
        }

        public ICommand MouseLeftButtonUpCommand
        {
            get => (ICommand)GetValue(MouseLeftButtonUpCommandProperty);
            set => SetValue(MouseLeftButtonUpCommandProperty, value);
        }

        public ICommand MouseMoveCommand
        {
            get => (ICommand)GetValue(MouseMoveCommandProperty);
            set => SetValue(MouseMoveCommandProperty, value);
        }

        public ICommand MouseEnterCommand
        {
            get => (ICommand)GetValue(MouseEnterCommandProperty);
            set => SetValue(MouseEnterCommandProperty, value);
        }

        public ICommand MouseLeaveCommand
        {
            get => (ICommand)GetValue(MouseLeaveCommandProperty);
            set => SetValue(MouseLeaveCommandProperty, value);
        }

        public ICommand MouseWheelCommand
        {
            get => (ICommand)GetValue(MouseWheelCommandProperty);
            set => SetValue(MouseWheelCommandProperty, value);
        }

        public ICommand ParentGridSizeChangedCommand
        {
            get => (ICommand)GetValue(ParentGridSizeChangedCommandProperty);
            set => SetValue(ParentGridSizeChangedCommandProperty, value);
        }

        public ICommand ShowPopupCommand
        {
            get => (ICommand)GetValue(ShowPopupCommandProperty);
            set => SetValue(ShowPopupCommandProperty, value);
        }

        public double AvailableWidth
        {
            get => (double)GetValue(AvailableWidthProperty);
            set => SetValue(AvailableWidthProperty, value);
        }

        public double AvailableHeight
        {
            get => (double)GetValue(AvailableHeightProperty);
            set => SetValue(AvailableHeightProperty, value);
        }

        #endregion

        #region Mouse and size handling

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonDown(e);
            // The event arguments go unchanged to the command as its parameter, after the base
            // handler has run.
            Execute(MouseLeftButtonDownCommand, e);
        }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            Execute(MouseLeftButtonUpCommand, e);
        }

        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseRightButtonUp(e);
            // Right-button up passes null, so the popup command cannot read the click position
            // from the event.
            Execute(ShowPopupCommand, null);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Runs on every pointer movement over the control, and CanExecute is asked each time.
            Execute(MouseMoveCommand, e);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            Execute(MouseEnterCommand, e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            Execute(MouseLeaveCommand, e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            // Nothing here marks the wheel event handled; whether parents also react to it depends
            // on what the command does.
            Execute(MouseWheelCommand, e);
        }

        /// <summary>
        /// The control fills the image area, so its size is the space the image has. The size is
        /// handed to the view model before the command that reads it runs.
        /// </summary>
        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            // Both dimensions are written before the command runs, so it reads a matching pair.
            // Each assignment reaches the view model at once through its TwoWay binding.
            AvailableWidth = sizeInfo.NewSize.Width;
            AvailableHeight = sizeInfo.NewSize.Height;
            Execute(ParentGridSizeChangedCommand, null);
        }

        #endregion

        private static void Execute(ICommand command, object parameter)
        {
            // A null command covers an unbound or unresolved path. CanExecute gets the same
            // parameter as Execute, so a command that refuses the event is skipped without notice.
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }
        }

        private void BindToDataContext(DependencyProperty property, string path)
        {
            // Default one-way binding without a converter: the command flows only from the view
            // model to the control.
            SetBinding(property, new Binding(path));
        }

        /// <summary>
        /// Original on the left, current image on the right, shown only while comparing. It takes no
        /// mouse input, so the clicks reach this control's background.
        /// </summary>
        private Grid CreateCompareGrid()
        {
            var grid = new Grid { IsHitTestVisible = false };
            // Two star columns of equal width split the control in half, one image to each half.
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            // FallbackValue keeps the grid collapsed while the path cannot be resolved, for
            // example before a DataContext is set.
            grid.SetBinding(VisibilityProperty, new Binding("CompareVisibilityViewModel.SplitterImageIsVisible")
            {
                Converter = new BooleanToVisibilityConverter(),
                FallbackValue = Visibility.Collapsed
            });

            var originalImage = new Image();
            // These paths are on the DataContext itself, not on the zoom view model, so the whole
            // images are shown rather than the zoomed part.
            originalImage.SetBinding(Image.SourceProperty, new Binding("OriginalImage"));
            Grid.SetColumn(originalImage, 0);

            var currentImage = new Image();
            currentImage.SetBinding(Image.SourceProperty, new Binding("Image"));
            Grid.SetColumn(currentImage, 1);

            grid.Children.Add(originalImage);
            grid.Children.Add(currentImage);
            return grid;
        }
    }
}
