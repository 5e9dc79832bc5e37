/*
 * Builds the main menu's progression screen from plain objects: a Golf missions tree with two
 * linked nodes, their state images, edge renderers, mission popup and buttons. It also sets up a
 * mission manager holding missions 101 and 102. The tests put node, mission and ticket state into
 * the player data, start the menu handler's Init coroutine and click through the screen. They then
 * check the saved states, the tickets and the match that starts. Two more tests call LoadMission
 * and the Mission condition counters directly, to check how mission settings reach the match and
 * how win and loss conditions count.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Serializer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class ProgressionTests : OfflineGameTest
	{
		static SportsMissionSetting Setting(SportsMissionSettingType type, string parameter)
		{
			// A plain object, not a component; Wire sets its private fields.
			var setting = new SportsMissionSetting();
			Wire(setting, "MissionSettingType", type);
			Wire(setting, "MissionSettingParameter", parameter);
			return setting;
		}

		static T Child<T>(GameObject parent, string name) where T : Component
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent.transform);
			// Any other component gets a RectTransform first, so it sits in UI layout.
			if (typeof(T) != typeof(Transform) && typeof(T) != typeof(RectTransform)) go.AddComponent<RectTransform>();
			// Returns the component when the object already has one, as with Transform, and adds
			// it otherwise.
			return go.GetComponent<T>() ?? go.AddComponent<T>();
		}

		static SportsNode Node(GameObject tree, int nodeID, int missionID)
		{
			SportsNode node = Child<SportsNode>(tree, "Node" + nodeID);
			// The button is what the tests click to pick the node.
			node.gameObject.AddComponent<Button>();
			Wire(node, "nodeID", nodeID);
			Wire(node, "dataId", missionID);
			// Each state name gets its own image object, wired to the node's field of the same
			// name.
			foreach (string part in new[] { "locked", "unlockable", "unlocked", "finished", "highlight", "colorRing", "justUnlockedAnimationObject", "justUnlockableAnimationObject", "justFinishedAnimationObject" })
				Wire(node, part, Child<Image>(node.gameObject, part).gameObject);
			return node;
		}

		static SportsMissionTemplate MissionAsset(int id)
		{
			var mission = ScriptableObject.CreateInstance<SportsMissionTemplate>();
			Wire(mission, "_missionID", id);
			Wire(mission, "_missionName", "mission_" + id);
			return mission;
		}

		/// <summary>
		/// The menu canvas, opening on the progression screen of Golf's card: its scrolled tree (node 1 with mission 101, then node 2 with
		/// mission 102), its edge renderers, mission popup and buttons.
		/// </summary>
		static (MenuHandler handler, SportsNode next, Button play, Button unlock) BuildProgressionScreen()
		{
			var missions = new GameObject("NewSportsMissionManager");
			// Wired while inactive, so the manager starts with both missions in its list.
			missions.SetActive(false);
			Wire(missions.AddComponent<NewSportsMissionManager>(), "SportsMissions", new List<SportsMissionTemplate> { MissionAsset(101), MissionAsset(102) });
			missions.SetActive(true);

			// The progression screen: the scrolled tree with its nodes, edge renderers, mission popup and buttons.
			MenuHandler handler = ClassicMenuTests.MainMenuCanvas();
			NewProgressionMenu menu = Screen<NewProgressionMenu>("NewProgressionMenu", handler.transform);
			handler.NewProgressionMenu = menu.gameObject;
			// With the progression menu added to the initial order, the menu opens on it.
			GameManager.Instance.initialMenuOrder.Add(Utils.Menus.NewProgressionMenu);
			GameObject screen = menu.gameObject;
			screen.AddComponent<Canvas>();
			ScrollRect scroll = screen.AddComponent<ScrollRect>();
			SportsTree tree = Child<SportsTree>(screen, "Tree");
			menu.Trees = new[] { tree };
			Wire(tree, "sType", Utils.SportsType.Golf);
			Wire(tree, "eType", Utils.SpecialEventType.Missions);
			// The player came from Golf's card.
			GameManager.Instance.lastActiveSports = Utils.SportsType.Golf;
			GameManager.Instance.lastActiveEvent = Utils.SpecialEventType.Missions;
			SportsNode root = Node(tree.gameObject, 1, 101);
			SportsNode next = Node(tree.gameObject, 2, 102);
			// The link is set both ways: next follows root, and root precedes next.
			root.NextNodes.Add(next);
			next.PreviousNodes.Add(root);
			Wire(tree, "root", root);
			Wire(tree, "scrollRect", scroll);
			// Each line renderer sits on a child of its own RectTransform under the tree.
			Wire(tree, "EdgeRendererBackground", Child<LineRenderer>(Child<RectTransform>(tree.gameObject, "Edges").gameObject, "Background"));
			Wire(tree, "EdgeRendererColored", Child<LineRenderer>(Child<RectTransform>(tree.gameObject, "ColoredEdges").gameObject, "Colored"));
			Wire(tree, "WeldingSpotObject", Child<RectTransform>(screen, "WeldingSpot").gameObject);
			Wire(tree, "MissionPopupAppearCurve", AnimationCurve.EaseInOut(0, 0, 1, 1));
			Wire(tree, "nodeZoomLocation", Child<RectTransform>(screen, "ZoomLocation").transform);
			NewProgressionMissionPopup popup = Child<NewProgressionMissionPopup>(screen, "MissionPopup");
			Wire(popup, "Background", Child<Image>(popup.gameObject, "Background").gameObject);
			Wire(popup, "Title", Child<Text>(popup.gameObject, "Title").gameObject);
			Wire(popup, "Description", Child<Text>(popup.gameObject, "Description").gameObject);
			Wire(popup, "Requirements", Child<RectTransform>(popup.gameObject, "Requirements").gameObject);
			Wire(popup, "Header", Child<Image>(popup.gameObject, "Header"));
			Wire(popup, "Cost", Child<Text>(popup.gameObject, "Cost").gameObject);
			popup.gameObject.SetActive(false); // opens when a node is picked
			Wire(tree, "missionPopup", popup.gameObject);
			Wire(tree, "missionTooltip", Child<RectTransform>(screen, "Tooltip").gameObject);
			Button play = Child<Button>(screen, "Play");
			Button unlock = Child<Button>(screen, "Unlock");
			Wire(tree, "playButton", play.gameObject);
			Wire(tree, "unlockButton", unlock.gameObject);
			Wire(tree, "nextMissionButton", Child<Button>(screen, "NextMission").gameObject);
			Wire(tree, "unlockCost", Child<Text>(screen, "UnlockCost"));
			Wire(tree, "backgroundButton", Child<Button>(screen, "BackgroundButton"));
			Wire(menu, "background", Child<ProgressionBackground>(screen, "Background"));
			// The caller gets the handler to start, the second node to click, and the play and
			// unlock buttons the node's state shows.
			return (handler, next, play, unlock);
		}

		[Fact]
		public void EnteringTheProgressionScreenFinishesThePlayedMissionAndTheNextNodeUnlocksWithTickets()
		{
			Boot();
			GameManager game = GameManager.Instance;
			game.SkipOldOnboarding();
			// Back from mission 101 on the first node: the next node (mission 102) is still locked.
			game.PlayerData.NodeStates[1] = new TreeNodeDataObject(1, TreeNodeDataObject.NodeType.MissionNode, TreeNodeDataObject.NodeStateEnum.Unlocked, 101);
			game.PlayerData.MissionStates[101] = new MissionDataObject(MissionDataObject.MissionStateEnum.Played);
			game.PlayerData.tickets = 5;

			(MenuHandler handler, SportsNode next, Button play, Button unlock) = BuildProgressionScreen();
			// The second node costs 3 tickets.
			Wire(next, "nodeCost", 3);

			// The menu opens on the progression screen: entering it finishes the played mission.
			handler.gameObject.SetActive(true);
			// The handler is started by hand: activated, then its Init coroutine is run.
			handler.StartCoroutine(handler.Init());
			Frames(90);
			Assert.Equal(TreeNodeDataObject.NodeStateEnum.Done, game.PlayerData.NodeStates[1].NState);
			// Finishing node 1 makes the node after it unlockable.
			Assert.Equal(TreeNodeDataObject.NodeStateEnum.Unlockable, game.PlayerData.NodeStates[2].NState);

			// The player picks the next node, labelled with its cost, and unlocks it for its three tickets.
			next.GetComponent<Button>().onClick.Invoke();
			Frames(90);
			Assert.True(unlock.gameObject.activeSelf);
			Assert.Equal("3", handler.NewProgressionMenu.GetComponent<NewProgressionMenu>().Trees[0].UnlockCost.text);
			unlock.onClick.Invoke();
			// 5 - 3 = 2 tickets left.
			Assert.Equal(2, game.PlayerData.tickets);
			Assert.Equal(TreeNodeDataObject.NodeStateEnum.Unlocked, game.PlayerData.NodeStates[2].NState);
			// The unlocked node is kept as the active tree's selected node.
			Assert.Equal(2, game.PlayerData.LastSelectedNode[game.activeTree]);

			// Play: the node's mission is loaded and the match starts.
			Assert.True(play.gameObject.activeSelf);
			play.onClick.Invoke();
			// Steps up to 600 times until the match scene is active.
			StandInHost.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Game", 600);
			Assert.Equal(102, NewSportsMissionManager.Instance.CurrentMission.MissionID);
			Assert.Equal(Utils.GameMode.FootballMission, game.matchSettings.gameMode);
			Assert.Equal(102, game.missionThatWasPlayed);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void UnlockingANodeWithTooFewTicketsIsRefusedAndOffersTheTicketRefill()
		{
			Boot();
			GameManager game = GameManager.Instance;
			game.SkipOldOnboarding();
			game.PlayerData.NodeStates[1] = new TreeNodeDataObject(1, TreeNodeDataObject.NodeType.MissionNode, TreeNodeDataObject.NodeStateEnum.Done, 101);
			game.PlayerData.NodeStates[2] = new TreeNodeDataObject(2, TreeNodeDataObject.NodeType.MissionNode, TreeNodeDataObject.NodeStateEnum.Unlockable, 102);
			// One ticket is expected to fall short of the second node's cost.
			game.PlayerData.tickets = 1;
			(MenuHandler handler, SportsNode next, Button play, Button unlock) = BuildProgressionScreen();
			// The menu's popup prefabs: the IAP offer.
			var iap = new GameObject("IapPopup");
			iap.SetActive(false);
			Popup iapPopup = iap.AddComponent<Popup>();
			iapPopup.titleObj = Child<Text>(iap, "Title").gameObject;
			handler.iapPopupPrefab = iap;
			handler.gameObject.SetActive(true);
			handler.StartCoroutine(handler.Init());
			Frames(90);

			next.GetComponent<Button>().onClick.Invoke();
			Frames(90);
			unlock.onClick.Invoke();
			Frames(2);

			// The refused unlock takes no tickets and leaves the node unlockable.
			Assert.Equal(1, game.PlayerData.tickets);
			Assert.Equal(TreeNodeDataObject.NodeStateEnum.Unlockable, game.PlayerData.NodeStates[2].NState);
			// Exactly one popup is active: the IAP prefab, shown as the ticket refill offer.
			Popup shown = Object.FindObjectsOfType<Popup>().Single(p => p.gameObject.activeInHierarchy);
			Assert.Equal("Ticket refill", shown.titleObj.GetComponent<Text>().text);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void LoadMissionAppliesTheMissionsSettingsToTheMatch()
		{
			Boot();
			// The mission asset the tree node points at, on the progression scene's mission manager.
			var mission = ScriptableObject.CreateInstance<SportsMissionTemplate>();
			Wire(mission, "_missionID", 7);
			Wire(mission, "_level", "113");
			Wire(mission, "_missionSettings", new List<SportsMissionSetting>
			{
				Setting(SportsMissionSettingType.ScoreP1_P2, "5_1"),
				Setting(SportsMissionSettingType.ScaleP1_P2, "1.5_0.5"),
				Setting(SportsMissionSettingType.SuddenDeathAfterXSeconds, "30"),
				Setting(SportsMissionSettingType.EndAfterTime_PlayerToWin, "60_1"),
				Setting(SportsMissionSettingType.CarsForP1, "3"),
				Setting(SportsMissionSettingType.CarsForP2, "4"),
				Setting(SportsMissionSettingType.AIDifficulty, "6"),
			});
			var holder = new GameObject("NewSportsMissionManager");
			holder.SetActive(false);
			NewSportsMissionManager missions = holder.AddComponent<NewSportsMissionManager>();
			// The list starts with a null entry; LoadMission(7) still finds the mission in the
			// second slot.
			Wire(missions, "SportsMissions", new List<SportsMissionTemplate> { null, mission });
			holder.SetActive(true);
			Frames(1);

			// An ID that no mission has gives null.
			Assert.Null(missions.LoadMission(8));
			Assert.Same(mission, missions.LoadMission(7));

			GameManager game = GameManager.Instance;
			Assert.Same(mission, missions.CurrentMission);
			// The level string "113" becomes the number 113.
			Assert.Equal(113, game.matchSettings.level);
			// "5_1" is split at the underscore: 5 is the match length, and the 1 turns
			// foundFlawless on.
			Assert.Equal(5, game.matchLength);
			Assert.True(game.foundFlawless);
			// "1.5_0.5" gives player 1 a scale of 1.5 and player 2 a scale of 0.5.
			Assert.Equal(1.5f, game.matchSettings.p1Scale);
			Assert.Equal(0.5f, game.matchSettings.p2Scale);
			Assert.Equal(30f, game.matchSettings.suddenDeathTime);
			// "60_1" gives a 60-second timer.
			Assert.Equal(60f, game.matchSettings.timer);
			Assert.Equal(3, game.matchSettings.p1Car);
			Assert.Equal(4, game.matchSettings.p2Car);
			Assert.Equal(6, game.PlayerData.AIDifficultyChallenges);
			// The mission leaves player 1 human and puts the AI on player 2.
			Assert.False(game.matchSettings.p1AIOn);
			Assert.True(game.matchSettings.p2AIOn);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void AMissionCompletesOnlyWhenEveryWinConditionIsMetAndALossConditionResetsIt()
		{
			Boot();
			// Two win conditions, 2 won rounds and 3 goals, and one loss condition of a single
			// lost round; resetOnFail starts the mission over when the loss condition is met.
			var mission = new Mission
			{
				id = 3,
				missionName = "mission",
				resetOnFail = true,
				endConditions = new[]
				{
					new Mission.EndCondition(true, Mission.EndConditionType.WinRounds, 2),
					new Mission.EndCondition(true, Mission.EndConditionType.FootballGoals, 3),
					new Mission.EndCondition(false, Mission.EndConditionType.LoseRounds, 1),
				},
			};

			mission.IncreaseConditionTypeBy(Mission.EndConditionType.WinRounds, 1);
			mission.SetConditionTypeUpTo(Mission.EndConditionType.FootballGoals, 3);
			// Goals stand at 3 of 3, but won rounds only at 1 of 2, so the mission is not
			// complete.
			Assert.False(mission.completed);

			// A lost round meets the loss condition: the mission has failed and starts over.
			mission.IncreaseConditionTypeBy(Mission.EndConditionType.LoseRounds, 1);
			Assert.All(mission.endConditions, c => Assert.Equal(0, c.amountComplete));

			// SetConditionTypeUpTo only raises a count.
			mission.SetConditionTypeUpTo(Mission.EndConditionType.FootballGoals, 4);
			mission.SetConditionTypeUpTo(Mission.EndConditionType.FootballGoals, 1);
			Assert.Equal(4, mission.endConditions[1].amountComplete);
			// AllWinConditions by 2 takes won rounds from 0 to 2, while goals already stand at 4
			// of 3, so every win condition is met.
			mission.IncreaseConditionTypeBy(Mission.EndConditionType.AllWinConditions, 2);
			Assert.True(mission.completed);
			// The lost-rounds count was reset to 0, so the loss condition is not met.
			Assert.False(mission.Failed());
			Assert.Empty(StandInHost.Faults);
		}
	}
}
