/*
 * A WPF user control that connects its dependency properties to an ImageViewModel set as the data
 * context of ViewGrid. A new document makes the view model load it, and clearing the document
 * resets the view model. Settings changes are forwarded as they arrive, and WritableImage becomes
 * the zoom view model's partial image. The visible image width and height are copied from
 * ZoomImagesControl when it resizes and when it becomes visible, so bindings outside the control
 * can follow the displayed size.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using Common.Core.Interfaces;
using Common.ImageView.Interfaces;
using Common.ImageView.ViewModels;

namespace Common.ImageView.Views
{
  /// <summary>
  /// Interaction logic for ImageView.xaml
  /// </summary>
  public partial class ImageView : UserControl
  {
    public ImageView()
    {
      // Attached before InitializeComponent, which loads the XAML and can raise Initialized during
      // that call.
      Initialized += OnImageViewInitialized;

      InitializeComponent();

      // Set after InitializeComponent because ViewGrid only exists once the XAML has been loaded.
      ViewModel = new ImageViewModel();
    }

    #region Properties

    public double Angle
    {
      get => (double) GetValue(AngleProperty);
      set => SetValue(AngleProperty, value);
    }

    /// <summary>
    /// Reads and writes ViewGrid's DataContext rather than a field, so replacing the grid's context
    /// also replaces the view model seen here.
    /// </summary>
    public ImageViewModel ViewModel
    {
      get => ViewGrid.DataContext as ImageViewModel;
      set => ViewGrid.DataContext = value;
    }

    /// <summary>
    /// Each change calls the view model with the new value, including null when the binding clears
    /// it.
    /// </summary>
    public static readonly DependencyProperty ControlSettingsProperty =
      DependencyProperty.Register ("ControlSettings", 
                                   typeof (IControlSettings), typeof (ImageView), 
                                   new UIPropertyMetadata (OnControlSettingsPropertyChanged));

    /// <summary>
    /// A document value triggers loading and null triggers a reset, which makes this the property
    /// that starts and ends the view model's model subscriptions.
    /// </summary>
    public static readonly DependencyProperty ImageDocumentProperty =
      DependencyProperty.Register ("ImageDocument", 
                                   typeof (IImageDocument), typeof (ImageView), 
                                   new UIPropertyMetadata (OnImageDocumentPropertyChanged));

    /// <summary>
    /// Defaults to null; each change is passed straight to ZoomImageViewModel.PartImage.
    /// </summary>
    public static readonly DependencyProperty WritableImageProperty =
      DependencyProperty.Register ("WritableImage", 
                                   typeof (System.Windows.Media.Imaging.BitmapSource), typeof (ImageView), 
                                   new UIPropertyMetadata (default(System.Windows.Media.Imaging.BitmapSource),
                                                           OnWritableImagePropertyChanged));

    /// <summary>
    /// Output properties written by this control from ZoomImagesControl's reported size, meant for
    /// reading by bindings rather than setting.
    /// </summary>
    public static readonly DependencyProperty ImageVisibleWidthProperty = DependencyProperty.Register(
      "ImageVisibleWidth", typeof(double), typeof(ImageView), new PropertyMetadata(default(double)));

    public static readonly DependencyProperty ImageVisibleHeightProperty = DependencyProperty.Register(
      "ImageVisibleHeight", typeof(double), typeof(ImageView), new PropertyMetadata(default(double)));

    public static readonly DependencyProperty AngleProperty =
      DependencyProperty.Register (nameof (Angle), typeof (double), typeof (ImageView), 
                                   new PropertyMetadata (default(double)));

    #endregion

    public System.Windows.Media.Imaging.BitmapSource WritableImage
    {
      get => (System.Windows.Media.Imaging.BitmapSource) GetValue(WritableImageProperty);
      set => SetValue(WritableImageProperty, value);
    }

    public double ImageVisibleWidth
    {
      get => (double) GetValue(ImageVisibleWidthProperty);
      set => SetValue(ImageVisibleWidthProperty, value);
    }

    public double ImageVisibleHeight
    {
      get => (double) GetValue(ImageVisibleHeightProperty);
      set => SetValue(ImageVisibleHeightProperty, value);
    }

    public IControlSettings ControlSettings
    {
      get => (IControlSettings) GetValue(ControlSettingsProperty);
      set => SetValue(ControlSettingsProperty, value);
    }

    public IImageDocument ImageDocument
    {
      get => (IImageDocument) GetValue(ImageDocumentProperty);
      set => SetValue(ImageDocumentProperty, value);
    }

    #region Handling property change on ImageView

    private static void OnWritableImagePropertyChanged (DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (!(d is ImageView imageView))
      {
        return;
      }
      // A value that is not a BitmapSource reaches PartImage as null.
      imageView.ViewModel.ZoomImageViewModel.PartImage = e.NewValue as System.Windows.Media.Imaging.BitmapSource;			            
    }
    
    private static void OnImageDocumentPropertyChanged(
      DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (!(d is ImageView imageView))
      {
        return;
      }
      // Switching directly from one document to another calls LoadImageDocument again without a
      // reset in between.
      if (e.NewValue is IImageDocument imageDocument)
      {
        imageView.ViewModel.LoadImageDocument(imageDocument);        
        return;
      }
      imageView.ViewModel.ResetControlSettings();
    }
    
    private static void OnControlSettingsPropertyChanged(
      DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      if (!(d is ImageView imageView))
      {
        return;
      }
      // A value that does not implement IControlSettings is forwarded as null.
      imageView.ViewModel.LoadControlSettings(e.NewValue as IControlSettings);
    }

    /// <summary>
    /// Hooked here rather than in the constructor so ZoomImagesControl is attached only once the
    /// control has finished initializing.
    /// </summary>
    private void OnImageViewInitialized(object sender, EventArgs e)
    {
      ZoomImagesControl.IsVisibleChanged += ZoomImagesControlOnIsVisibleChanged;
      ZoomImagesControl.SizeChanged += OnImagesSizeChanged;
    }

    private void OnImagesSizeChanged(object sender, SizeChangedEventArgs e)
    {
      // Uses the child's ImageWidth and ImageHeight rather than the event's new size, so the
      // values reflect the image, not the control bounds.
      ImageVisibleWidth = ZoomImagesControl.ImageWidth;
      ImageVisibleHeight = ZoomImagesControl.ImageHeight;
    }

    private void ZoomImagesControlOnIsVisibleChanged(
      object sender, DependencyPropertyChangedEventArgs e)
    {
      // Updates only on becoming visible; a hidden control keeps the last values it reported.
      if ((bool) e.NewValue)
      {
        ImageVisibleWidth = ZoomImagesControl.ImageWidth;
        ImageVisibleHeight = ZoomImagesControl.ImageHeight;
      }
    }

    #endregion
  }
}
