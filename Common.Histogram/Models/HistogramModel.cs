/*
 * Tracks the histogram images of the most recently created document and publishes the bitmap for
 * the selected channel. A new-document event from the shared aggregator supplies the images and
 * hooks that document's change event. Those paths and channel switching all end in ImageChanged,
 * which pushes the chosen bitmap through HistogramChanged.
 */
using System;
using Common.Core.DataModels;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Infrastructure.Enums;
using Common.Infrastructure.Logics;
using Prism.Events;
using System.Linq;
using System.Windows.Media.Imaging;

namespace Common.Histogram.Models
{
  public class HistogramModel
  {
    #region Поля

    protected readonly IEventAggregator _eventAggregator;

    private HistogramEnum _typeHistogram;

    private HistogramImages _histogramImages;

    #endregion

    #region Конструктор

    public HistogramModel()
    {
      _eventAggregator = EventContainer.EventInstance.EventAggregator;
      Init();
    }

    #endregion

    #region Методы

    private void Init()
    {
      // Delivered on the UI thread; with keepSubscriberReferenceAlive false Prism holds only a
      // weak reference, so the owner must keep this model alive for it to go on receiving
      // documents.
      _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread, false);
    }

    public void OnNewDocumentCreated(IImageDocument document)
    {
      if (document == null)
      {
        return;
      }

      SetHistogramImages(document.ImageStorage.HistogramImages);

      document.ImageStorage.HistogramImagesChanged += OnHistogramImagesChanged;
    }

    public void SelectNextHistogram()
    {
      _typeHistogram = SwitchHistogramType();
      ImageChanged();
    }

    private void OnHistogramImagesChanged(HistogramImages images)
    {
      SetHistogramImages(images);
    }

    private void SetHistogramImages(HistogramImages images)
    {
      _histogramImages = images;
      ImageChanged();
    }

    private HistogramEnum GetDefaultHistogramType()
    {
      return HistogramEnum.Mix;
    }

    /// <summary>
    /// Enum.GetValues returns values in ascending numeric order, so this picks the next-higher
    /// value; past the last one FirstOrDefault yields the enum default, and a None result wraps the
    /// cycle back to Red.
    /// </summary>
    public HistogramEnum SwitchHistogramType()
    {
      HistogramEnum result = Enum.GetValues(typeof(HistogramEnum))
        .Cast<HistogramEnum>()
        .FirstOrDefault(x => (int)x > (int)_typeHistogram);

      return result == HistogramEnum.None ? HistogramEnum.Red : result;
    }

    private void OnImageIsChanged()
    {
      _typeHistogram = GetDefaultHistogramType();
      ImageChanged();
    }

    private void ImageChanged()
    {
      HistogramChanged?.Invoke(GetSelectedHistogram());
    }

    private BitmapSource GetSelectedHistogram()
    {
      // Returns null until images are set; any type without its own case, such as Mix, gets the
      // mixed histogram.
      switch (_typeHistogram)
      {
        case HistogramEnum.Red:
          return _histogramImages?.HistogramRed;
        case HistogramEnum.Green:
          return _histogramImages?.HistogramGreen;
        case HistogramEnum.Blue:
          return _histogramImages?.HistogramBlue;
        case HistogramEnum.Gray:
          return _histogramImages?.HistogramGray;
        default:
          return _histogramImages?.HistogramMix;
      }
    }

    #endregion

    #region Действия

    public Action<BitmapSource> HistogramChanged;

    #endregion
  }
}
