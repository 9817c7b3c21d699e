/*
 * WPF user control code-behind that only loads its XAML-defined layout.
 */
using System.Windows.Controls;

namespace Common.Brush.Views
{
  public partial class ToolBarBrushAuroraView: UserControl
  {
    public ToolBarBrushAuroraView()
    {
      // Builds the child elements from the XAML; without this call the control stays empty.
      InitializeComponent();
    }
  }
}
