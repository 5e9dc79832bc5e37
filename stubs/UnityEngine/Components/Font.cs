// Stand-in for UnityEngine.Font (Unity engine), not the real thing: a font asset that has a name and no glyphs; nothing is drawn with it.
namespace UnityEngine
{
	public class Font : Object
	{
		Font() { }
	}
}
