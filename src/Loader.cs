/*
 * Names shared by the boot and the match scenes: the GameObject that carries a match scene's
 * BaseScene, which cars, helmets and the HUD look up with GameObject.Find.
 */

public static class Loader
{
	public const string SCENE_MANAGER_NAME = "SceneManager";
}
