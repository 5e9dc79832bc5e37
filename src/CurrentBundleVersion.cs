/*
 * The version of this build of the game. New save files are stamped with it, the save migrations
 * in GameManager run for saves older than it (the newest one is for 2.17.0, so a fresh save must
 * not count as older), and the store check compares it with the store's version. build is the
 * build number shown after the version (".b" + build) when it is not empty.
 */

public static class CurrentBundleVersion
{
	public const string version = "2.17.0";
	public const string build = "";
}
