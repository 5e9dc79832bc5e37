// The boot scene's part, as the start and the tests run it: the object that holds ManagerLoader and the
// manager objects the scene holds, with the fields and assets the scene wires (blank where they are art).
using System.Reflection;
using UnityEngine;
using UnityEngine.Audio;

public static class BootScene
{
	public static ManagerLoader Build(string initialMenu)
	{
		// The network time server is a setting: this machine, not the public pool.
		Networking.NtpClient.TimeServer = "127.0.0.1";
		var boot = new GameObject("ManagerLoader");
		boot.SetActive(false);
		ManagerLoader loader = boot.AddComponent<ManagerLoader>();
		Wire(loader, "initialMenu", initialMenu);
		// The transition canvas lives under the loader, which stays across scene loads.
		var transitionCanvas = new GameObject("TransitionCanvas");
		transitionCanvas.transform.SetParent(boot.transform);
		var transitionScreen = new GameObject("TransitionScreen").AddComponent<TransitionScreen>();
		transitionScreen.transform.SetParent(transitionCanvas.transform);
		Wire(transitionScreen, "_tipLabel", new GameObject("Tip").AddComponent<UnityEngine.UI.Text>());
		Wire(transitionScreen, "_tips", new[] { "" });
		Wire(loader, "TransitionCanvas", transitionCanvas);
		// The scene controller's object, with the transition screen it plays.
		var scenes = new GameObject("SceneController");
		scenes.SetActive(false);
		Wire(scenes.AddComponent<SceneController>(), "_transitionScreen", transitionScreen);
		scenes.SetActive(true);
		// The audio manager's object, with its music, effects and second music sources, and the mixer it loads.
		Resources.Add("AudioMixer1", new AudioMixer("Master", "Master/Ambient", "Master/FX", "Master/CarEngine"));
		var audio = new GameObject("AudioManager");
		for (int i = 0; i < 3; i++) audio.AddComponent<AudioSource>();
		audio.AddComponent<AudioManager>();
		// The theme manager's object with its default theme.
		var themes = new GameObject("ThemeManager");
		themes.SetActive(false);
		Wire(themes.AddComponent<ThemeManager>(), "_defaultThemeData", ScriptableObject.CreateInstance<ThemeDataScriptableObject>());
		themes.SetActive(true);
		// The database's object with its offer rotation data.
		var database = new GameObject("DDDatabase");
		database.SetActive(false);
		DDDatabase data = database.AddComponent<DDDatabase>();
		OfferData offers = ScriptableObject.CreateInstance<OfferData>();
		Wire(data, "_offerData", offers);
		Wire(data, "_offerDataDebug", offers);
		database.SetActive(true);
		// The game manager's object, with the daily-challenge leaderboards, the matchmaking and the multiplayer lobby
		// beside it; the lobby's player prefabs are assets, kept under an inactive holder of their own.
		var gameManager = new GameObject("GameManager");
		gameManager.SetActive(false);
		// The slow-motion easing of a goal, as a plain ease from 0 to 1.
		Wire(gameManager.AddComponent<GameManager>(), "SlowmoEasing1", new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0)));
		gameManager.AddComponent<SportsLeaderboardManager>();
		gameManager.AddComponent<NetworkConnector>();
		var prefabs = new GameObject("LobbyPrefabs");
		prefabs.SetActive(false);
		Object.DontDestroyOnLoad(prefabs);
		MyNetworkManager lobby = gameManager.AddComponent<MyNetworkManager>();
		var lobbyPlayer = new GameObject("LobbyPlayer");
		lobbyPlayer.transform.SetParent(prefabs.transform);
		lobby.lobbyPlayerPrefab = lobbyPlayer.AddComponent<LobbyPlayer>();
		lobby.gamePlayerPrefab = new GameObject("GamePlayer");
		lobby.gamePlayerPrefab.transform.SetParent(prefabs.transform);
		lobby.gamePlayerPrefab.AddComponent<Multiplayer>();
		lobby.playScene = "Game";
		lobby.minPlayers = 2;
		gameManager.SetActive(true);
		boot.SetActive(true);
		return loader;
	}

	static void Wire(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}
}
