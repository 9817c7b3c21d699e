/*
 * Code-behind whose constructor just loads the toolbar's XAML content via InitializeComponent.
 */
using System.Windows.Controls;

namespace Common.LinearGradient.Views {
	public partial class ToolBarLinearGradientLuminarView : UserControl {
		public ToolBarLinearGradientLuminarView() {
			InitializeComponent();
		}
	}
}
