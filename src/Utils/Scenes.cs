/*
 * The two scenes GameManager.activeScene tells apart: the menus, where the game starts, and the
 * main (match) scene.
 */

namespace Utils
{
	public enum Scenes
	{
		Menu,
		Main
	}
}
