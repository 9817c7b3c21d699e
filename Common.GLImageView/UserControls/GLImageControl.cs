using System.Windows.Controls;

namespace Common.GLImageView.UserControls
{
    /// <summary>
    /// Stand-in for the OpenGL surface that draws the image: OpenGL (SharpGL) is not available in
    /// this build, so the control takes its place in the layout and draws nothing.
    /// </summary>
    public class GLImageControl : UserControl
    {
    }
}
