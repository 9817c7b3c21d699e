/*
 * Code-behind that only loads this toolbar's XAML markup through InitializeComponent.
 */
using System.Windows.Controls;

namespace Common.LinearGradient.Views {
	public partial class ToolBarLinearGradientAuroraView : UserControl {
		public ToolBarLinearGradientAuroraView() {
			InitializeComponent();
		}
	}
}
