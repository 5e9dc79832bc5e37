// Stand-in for UnityEngine.Rendering (Unity engine), not the real thing: the graphics API the device reports.
namespace UnityEngine.Rendering
{
	public enum GraphicsDeviceType { OpenGLES2 = 8, OpenGLES3 = 11, Metal = 16, OpenGLCore = 17 }
}
