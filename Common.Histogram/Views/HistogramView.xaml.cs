/*
 * Code-behind that creates its own HistogramViewModel as the DataContext right after loading the
 * XAML.
 */
using Common.Histogram.ViewModels;
using System.Windows.Controls;

namespace Common.Histogram.Views
{
  public partial class HistogramView : UserControl
  {
    public HistogramView()
    {
      InitializeComponent();
      LoadDataContext();
    }

    private void LoadDataContext()
    {
      DataContext = new HistogramViewModel();
    }
  }
}
