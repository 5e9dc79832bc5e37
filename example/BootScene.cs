// The boot scene's part, as the start and the tests run it: the object that holds ManagerLoader and the
// manager objects the scene holds, with the fields and assets the scene wires (blank where they are art).
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using NewIAPSetup;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Networking;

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
		// The update manager, whose Update the game's per-frame listeners hang on.
		new GameObject("UpdateManager").AddComponent<UpdateManager>();
		// Assets that are prefabs (art) wait under an inactive holder of their own, which scene loads leave.
		var prefabs = new GameObject("Prefabs");
		prefabs.SetActive(false);
		Object.DontDestroyOnLoad(prefabs);
		// The database's object with its offer rotation data, tournament data, leaderboard opponents and ad data
		// (placeholders for the game's assets).
		var database = new GameObject("DDDatabase");
		database.SetActive(false);
		DDDatabase data = database.AddComponent<DDDatabase>();
		OfferData offers = ScriptableObject.CreateInstance<OfferData>();
		Wire(data, "_offerData", offers);
		Wire(data, "_offerDataDebug", offers);
		TournamentData tournament = ScriptableObject.CreateInstance<TournamentData>();
		tournament.PrizeTiers = new List<TournamentPrizeTier>
		{
			new TournamentPrizeTier(100, PrizeIcon.Coins, new TournamentPrize(TournamentPrize.PrizeType.Coins, 100)),
			new TournamentPrizeTier(300, PrizeIcon.Tickets, new TournamentPrize(TournamentPrize.PrizeType.Tickets, 3)),
			new TournamentPrizeTier(600, PrizeIcon.Energy, new TournamentPrize(TournamentPrize.PrizeType.Energy, 30)),
		};
		Wire(data, "_tournamentData", tournament);
		Wire(data, "_tournamentDataDebug", tournament);
		TournamentLeaderboardAIOpponents opponents = ScriptableObject.CreateInstance<TournamentLeaderboardAIOpponents>();
		opponents.Opponents = new List<TournamentLeaderboardAIOpponents.LeaderboardAIOpponent>
		{
			new TournamentLeaderboardAIOpponents.LeaderboardAIOpponent("Ace", AnimationCurve.EaseInOut(0, 0.2f, 1, 1)),
			new TournamentLeaderboardAIOpponents.LeaderboardAIOpponent("Rookie", AnimationCurve.EaseInOut(0, 0, 1, 0.5f)),
		};
		Wire(data, "_aiLeaderboardData", opponents);
		Wire(data, "_aiLeaderboardDataDebug", opponents);
		AdData ads = ScriptableObject.CreateInstance<AdData>();
		Wire(data, "_adData", ads);
		Wire(data, "_adDataDebug", ads);
		database.SetActive(true);
		// The store's object with its products (placeholders for the game's product assets): one for each product
		// the code names.
		IAPInfo fox = Product(4, SKUEnum.sku_character_fox, true, Content("_cars", new[] { CarID.fox }));
		IAPInfo coins = Product(2, SKUEnum.sku_starter_pack_2, false, Content("_coins", 1000));
		var store = new GameObject("IAPManager");
		store.SetActive(false);
		Wire(store.AddComponent<IAPManager>(), "AllIAPInfos", new List<IAPInfo>
		{
			Product(1, SKUEnum.sku_refresh_tickets, false, Content("_refillTickets", true), "iap_ticket_refill"),
			coins,
			Product(3, SKUEnum.sku_starter_pack3, true, Content("_coins", 2000), minutesTheOfferLasts: 60),
			fox,
			Product(5, SKUEnum.sku_energy_pack, false, Content("_energy", 50), "get_more_energy_now"),
		});
		store.SetActive(true);
		// The special offers' object with the fox offer, the two coin offers (the starter pack's coins) and their
		// offer art.
		var specialOffers = new GameObject("SpecialOfferManager");
		specialOffers.SetActive(false);
		Wire(specialOffers.AddComponent<SpecialOfferManager>(), "SpecialOfferList", new List<SpecialOffer>
		{
			new SpecialOffer { Offer = SpecialOffers.Fox, Info = fox, OfferObject = OfferArt("FoxOffer", prefabs) },
			new SpecialOffer { Offer = SpecialOffers.CoinsChallenger, Info = coins, OfferObject = OfferArt("CoinsChallengerOffer", prefabs) },
			new SpecialOffer { Offer = SpecialOffers.CoinsRecruit, Info = coins, OfferObject = OfferArt("CoinsRecruitOffer", prefabs) },
		});
		specialOffers.SetActive(true);
		// The skin manager's object with each car's skin sets (placeholders for the game's skin assets): the default
		// set (player 1) and the red one (player 2), both from the store, with a blank sprite part on each anchor
		// that the car's skin groups name.
		var skins = new GameObject("SkinManager");
		skins.SetActive(false);
		SkinManager skinManager = skins.AddComponent<SkinManager>();
		var anchorKeys = new Dictionary<SkinGroups, List<string>>
		{
			{ SkinGroups.Car, new List<string> { "CarBody", "DriverTorso" } },
			{ SkinGroups.Helmet, new List<string> { "Helmet" } },
			{ SkinGroups.Effects, new List<string> { "TyreFront", "TyreBack", "Trail", "JumpEffect" } },
		};
		var skinGroups = new List<SkinGroup>();
		foreach (object entry in (IList)Field(skinManager, "AllSkinsets").GetValue(skinManager))
		{
			var car = (CarID)entry.GetType().GetField("Character").GetValue(entry);
			foreach (string colour in new[] { "Default", "Red" })
			{
				string id = colour + car + "Skin";
				var parts = new List<SkinSet.SkinPartGroup>();
				foreach (List<string> keys in anchorKeys.Values)
					foreach (string key in keys)
					{
						var art = new GameObject(id + key);
						art.AddComponent<SpriteRenderer>();
						art.transform.SetParent(prefabs.transform);
						parts.Add(new SkinSet.SkinPartGroup(key, new List<SkinPart> { new SkinPart(id + key, art) }));
					}
				((List<SkinSet>)entry.GetType().GetField("Skinsets").GetValue(entry)).Add(new SkinSet(id, SkinUnlockType.Store, parts));
			}
			var types = new List<SkinGroup.SkinGroupType>();
			foreach (KeyValuePair<SkinGroups, List<string>> pair in anchorKeys) types.Add(new SkinGroup.SkinGroupType(pair.Key, pair.Value));
			skinGroups.Add(new SkinGroup(car, types));
		}
		Wire(skinManager, "CharacterSkinGroups", skinGroups);
		skins.SetActive(true);
		// The bobblehead's object with its messages (a placeholder for the game's message assets).
		var bobblehead = new GameObject("NewBobbleheadManager");
		bobblehead.SetActive(false);
		NewBobbleheadManager messages = bobblehead.AddComponent<NewBobbleheadManager>();
		BobbleheadMessage message = ScriptableObject.CreateInstance<BobbleheadMessage>();
		Wire(message, "messageType", NewBobbleheadManager.BobbleheadMessageType.TitleDescriptionWith1Button);
		Wire(message, "id", 1);
		Wire(message, "title", "notice");
		Wire(message, "description", "new_season_started");
		Wire(message, "parameterType", BobbleheadParameterType.none);
		Wire(messages, "Messages", new List<BobbleheadMessage> { message });
		Wire(messages, "FirstTimeFlowMessages", new List<BobbleheadMessage>());
		bobblehead.SetActive(true);
		// The game manager's object, with the daily-challenge leaderboards, the matchmaking and the multiplayer lobby
		// beside it; the lobby's player prefabs are assets, kept under the prefabs' holder.
		var gameManager = new GameObject("GameManager");
		gameManager.SetActive(false);
		// The slow-motion easing of a goal, as a plain ease from 0 to 1.
		Wire(gameManager.AddComponent<GameManager>(), "SlowmoEasing1", new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0)));
		gameManager.AddComponent<SportsLeaderboardManager>();
		gameManager.AddComponent<NetworkConnector>();
		// The network identity under the game manager, linked to this device's own client.
		var identity = new GameObject("NetworkIdentity");
		identity.transform.SetParent(gameManager.transform);
		typeof(NetworkIdentity).GetProperty("connectionToClient").SetValue(identity.AddComponent<NetworkIdentity>(),
			System.Activator.CreateInstance(typeof(NetworkConnection), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { 0, "localClient" }, null));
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

	static IAPContent Content(string field, object value)
	{
		IAPContent content = ScriptableObject.CreateInstance<IAPContent>();
		Wire(content, field, value);
		return content;
	}

	static IAPInfo Product(int id, SKUEnum sku, bool nonConsumable, IAPContent content, string localizationKey = "", int minutesTheOfferLasts = 0)
	{
		IAPInfo info = ScriptableObject.CreateInstance<IAPInfo>();
		Wire(info, "_id", id);
		Wire(info, "_skuEnum", sku);
		Wire(info, "_iOSStoreId", sku.ToString());
		Wire(info, "_androidStoreId", sku.ToString());
		Wire(info, "_nonConsumable", nonConsumable);
		Wire(info, "_contentPackage", new List<IAPContent> { content });
		Wire(info, "_localizationKey", localizationKey);
		Wire(info, "_minutesTheOfferLasts", minutesTheOfferLasts);
		return info;
	}

	/// <summary>A special offer's art: a blank object kept under the prefabs' holder.</summary>
	static GameObject OfferArt(string name, GameObject prefabs)
	{
		var art = new GameObject(name);
		art.AddComponent<RectTransform>();
		art.transform.SetParent(prefabs.transform);
		return art;
	}

	static FieldInfo Field(object target, string field)
	{
		return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic);
	}

	static void Wire(object target, string field, object value)
	{
		Field(target, field).SetValue(target, value);
	}
}
