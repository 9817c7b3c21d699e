// Stand-in for SharpGL.WPF.OpenGLContext of the SharpGL OpenGL library (not served by any package registry here).
// No OpenGL runs: the context is a plain object that draws nothing.
namespace SharpGL.WPF
{
    /// <summary>
    /// The shared OpenGL context of the application (the stand-in holds none).
    /// </summary>
    public class OpenGLContext
    {
    }
}
