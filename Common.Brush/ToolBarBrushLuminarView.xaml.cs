using System.Windows.Controls;

namespace Common.Brush.Views
{
  /// <summary>
  /// Interaction logic for ToolBarBrushLuminarView.xaml
  /// </summary>
  public partial class ToolBarBrushLuminarView: UserControl
  {
    public ToolBarBrushLuminarView()
    {
      // Builds the XAML tree; this variant's settings section has no preset list.
      InitializeComponent();
    }
  }
}
