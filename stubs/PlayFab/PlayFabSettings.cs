// Stand-in for PlayFab.PlayFabSettings (PlayFab SDK), not the real thing: holds the title id that logins use.
namespace PlayFab
{
	public static class PlayFabSettings
	{
		public static string TitleId { get; set; }
	}
}
