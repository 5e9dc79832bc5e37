using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	/// <summary>
	/// What the match scene ("Game") holds and the prefabs it loads through Resources, built as the scene and the
	/// prefabs hold them; art is blank. Register the prefabs before Boot (the data load reads "Cars/" and "Levels/"),
	/// then build the scene objects, and Forget the prefabs when the test ends.
	/// </summary>
	internal static class MatchScene
	{
		internal const int CarId = 1;
		internal const int LevelId = 2;
		static readonly List<string> registered = new List<string>();
		static GameObject shelf;

		/// <summary>A prefab: kept under an inactive holder, so it is not in the scene, while a copy starts active.</summary>
		internal static GameObject Prefab(string path)
		{
			if (shelf == null)
			{
				shelf = new GameObject("Resources");
				shelf.SetActive(false);
				Object.DontDestroyOnLoad(shelf);
			}
			var prefab = new GameObject(path.Substring(path.LastIndexOf('/') + 1));
			prefab.transform.SetParent(shelf.transform);
			Resources.Add(path, prefab);
			registered.Add(path);
			return prefab;
		}

		internal static void Forget()
		{
			foreach (string path in registered) Resources.Add(path, null);
			registered.Clear();
			shelf = null;
		}

		internal static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(target, value);
		}

		/// <summary>What the engine calls when the collider enters the behaviour's trigger.</summary>
		internal static void Enter(MonoBehaviour trigger, Collider2D other)
		{
			trigger.GetType().GetMethod("OnTriggerEnter2D", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(trigger, new object[] { other });
		}

		/// <summary>The goal trigger that scores for the player (1: the red goal on the right, 2: the blue one).</summary>
		internal static FootballGoal Goal(int scoringPlayer)
		{
			foreach (FootballGoal goal in Object.FindObjectsOfType<FootballGoal>())
				if (goal.scoringPlayer == scoringPlayer) return goal;
			return null;
		}

		internal static GameObject Child(GameObject parent, string name)
		{
			var child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>
		/// Fills the component's unset scene-wired fields of engine types (objects, texts, animators, rect
		/// transforms, object arrays) with blank children named after the field, as art the scene holds.
		/// </summary>
		internal static void Blank(Component component)
		{
			for (Type t = component.GetType(); t != null && t.Assembly == component.GetType().Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (f.GetCustomAttribute<HideInInspector>() != null) continue;
					object value = f.GetValue(component);
					if (f.FieldType == typeof(GameObject) && (GameObject)value == null)
						f.SetValue(component, Child(component.gameObject, f.Name));
					else if (f.FieldType == typeof(GameObject[]) && (value == null || ((GameObject[])value).Length == 0))
						f.SetValue(component, new[] { Child(component.gameObject, f.Name + "0"), Child(component.gameObject, f.Name + "1"), Child(component.gameObject, f.Name + "2"), Child(component.gameObject, f.Name + "3"), Child(component.gameObject, f.Name + "4") });
					else if (typeof(Component).IsAssignableFrom(f.FieldType) && f.FieldType.Assembly == typeof(Component).Assembly && !f.FieldType.IsAbstract && (Component)value == null)
						f.SetValue(component, Child(component.gameObject, f.Name).AddComponent(f.FieldType));
				}
			}
		}

		/// <summary>
		/// The prefabs a football match loads: car <see cref="CarId"/> (Cars/ with its Body and Helmet, CarsActual/
		/// with its effects and skin anchors, each on a child of its name), arena <see cref="LevelId"/> (Levels/ with its spawn points,
		/// LevelsActual/ with the score counter, its goals under their animators, the ball spawn and launcher), the
		/// balls, the background screen and the football background.
		/// </summary>
		internal static void AddFootballPrefabs()
		{
			GameObject car = Prefab("Cars/Car" + CarId);
			foreach (string part in new[] { "Body", "Helmet" })
			{
				GameObject child = Child(car, part);
				child.tag = part;
				child.AddComponent<Rigidbody2D>();
			}
			CarBehavior behaviour = car.AddComponent<CarBehavior>();
			behaviour.id = CarId;
			behaviour.nameKey = "car" + CarId;
			behaviour.localizationKey = "car" + CarId;
			behaviour.autoAddJoints = false;
			GameObject dust = Prefab("Effects/TyreDust");
			dust.AddComponent<ParticleSystem>();
			dust.AddComponent<Renderer>();
			GameObject carArt = Prefab("CarsActual/Car" + CarId);
			Blank(carArt.AddComponent<CarEffectObjects>());
			foreach (CarSkinAnchors.SkinAnchor anchor in carArt.AddComponent<CarSkinAnchors>().Anchors) anchor.AnchorPoint = Child(carArt, anchor.AnchorName).transform;

			GameObject level = Prefab("Levels/Level" + LevelId);
			Arena arena = level.AddComponent<Arena>();
			arena.id = LevelId;
			arena.nameKey = "level" + LevelId;
			arena.theme = LevelTheme.Football;
			arena.unlockedBy = UnlockedBy.AlwaysUnlocked;
			arena.suddenDeathDelays = new Arena.SuddenDeathDelay[0];
			Child(level, "Spawn1").transform.position = new Vector3(-150, 0, 0);
			Child(level, "Spawn2").transform.position = new Vector3(150, 0, 0);

			GameObject levelArt = Prefab("LevelsActual/Level" + LevelId);
			GameObject counterObject = Child(levelArt, "ScoreCounter");
			ScoreCounter counter = counterObject.AddComponent<ScoreCounter>();
			foreach (string side in new[] { "NewGoalRed", "NewGoalBlue" })
			{
				GameObject goal = Child(counterObject, side);
				goal.AddComponent<Animator>();
				GameObject trigger = Child(Child(goal, "Goal"), side == "NewGoalRed" ? "Goal1" : "Goal2");
				trigger.AddComponent<BoxCollider2D>();
				trigger.AddComponent<FootballGoal>();
			}
			counter.redGoal = counterObject.transform.Find("NewGoalRed").gameObject;
			counter.redGoal.transform.position = new Vector3(300, 0, 0);
			counter.blueGoal = counterObject.transform.Find("NewGoalBlue").gameObject;
			counter.blueGoal.transform.position = new Vector3(-300, 0, 0);
			counter.ballSpawn = Child(counterObject, "BallSpawn");
			counter.ballSpawn.transform.position = new Vector3(0, 100, 0);
			counter.ballHiddenPosition = Child(counterObject, "BallHidden");
			counter.gui = Child(counterObject, "Gui");
			counter.text1 = Child(counter.gui, "Text1").AddComponent<GUIText>();
			counter.text2 = Child(counter.gui, "Text2").AddComponent<GUIText>();
			counter.ballRespawnTime = 1f;
			counter.sportsType = SportsType.Football;
			GameObject launcher = Child(Child(counterObject, "BallLauncherContainer"), "BallLauncher");
			launcher.AddComponent<Animator>();
			launcher.AddComponent<Plane>();
			GameObject launcherBase = Child(launcher, "base");
			Child(launcherBase, "Screen").AddComponent<SpriteRenderer>();
			for (int i = 0; i < 4; i++) Child(launcherBase, "Led").AddComponent<SpriteRenderer>();
			BallLauncher ballLauncher = launcher.AddComponent<BallLauncher>();
			Blank(ballLauncher);
			GameObject barrel = Child(ballLauncher.point, "Barrel");
			Child(barrel, "Body");
			Child(barrel, "Glow").AddComponent<SpriteRenderer>();
			counter.ballLauncher = launcher;
			counter.suddenDeathBalls = new GameObject[0];

			var balls = new List<Football>();
			foreach (Football.BallType type in new[] { Football.BallType.Classic, Football.BallType.Beach, Football.BallType.SuddenDeath })
			{
				GameObject ball = BallPrefab(type);
				Football football = ball.AddComponent<Football>();
				football._BallType = type;
				if (type == Football.BallType.SuddenDeath) ball.AddComponent<SuddenDeathBall>();
				balls.Add(football);
			}
			MatchSettingsManager.Instance.Balls = balls.ToArray();
			MatchSettingsManager.Instance.Specials = new[] { balls[0], balls[2], balls[0], balls[2] };

			GameObject bgScreen = Prefab("Scene/BgScreen");
			GameObject bgCamera = Child(bgScreen, "BgScreenCamera");
			bgCamera.AddComponent<Camera>();
			BgScreen screen = bgCamera.AddComponent<BgScreen>();
			Blank(screen);
			screen.recordScreenMaterial = new Material(Shader.Find("Unlit/Texture"));
			screen.recordTexture = new RenderTexture(256, 256, 0, RenderTextureFormat.ARGB32);

			GameObject background = Prefab("Scene/ArenaBackgroundFootball");
			Blank(background.AddComponent<ArenaBackground>());
		}

		/// <summary>A ball prefab (Balls/ and its type) as the balls hold it: tagged Football, with its body, collider, sprite and explosion.</summary>
		internal static GameObject BallPrefab(Football.BallType type)
		{
			GameObject ball = Prefab("Balls/" + type);
			ball.tag = "Football";
			ball.AddComponent<Rigidbody2D>();
			ball.AddComponent<CircleCollider2D>();
			ball.AddComponent<SpriteRenderer>();
			ball.AddComponent<BallExplosion>();
			return ball;
		}

		/// <summary>The ball's football component made of the type and added to the match settings' balls.</summary>
		internal static void AddBall(Football football, Football.BallType type)
		{
			football._BallType = type;
			var balls = new List<Football>(MatchSettingsManager.Instance.Balls);
			balls.Add(football);
			MatchSettingsManager.Instance.Balls = balls.ToArray();
		}

		/// <summary>The super soccer ball a Super Soccer or tournament match plays with, its football component of the type, beside the other balls.</summary>
		internal static T AddSuperSoccerBall<T>() where T : Football
		{
			T football = BallPrefab(Football.BallType.SuperSoccer).AddComponent<T>();
			AddBall(football, Football.BallType.SuperSoccer);
			return football;
		}

		/// <summary>
		/// The Secret Soccer car as its prefab holds it (a Body and a Helmet, two tyres with the Secret Soccer tyre
		/// behaviour) and its art prefab (effects, skin anchors).
		/// </summary>
		internal static void AddSecretSoccerCarPrefabs()
		{
			GameObject car = Prefab("SecretSoccerCars/Car5");
			foreach (string part in new[] { "Body", "Helmet" })
			{
				GameObject child = Child(car, part);
				child.tag = part;
				child.AddComponent<Rigidbody2D>();
			}
			foreach (string tyre in new[] { "TyreBack", "TyreFront" })
			{
				GameObject child = Child(car, tyre);
				child.tag = "Tyre";
				child.AddComponent<Rigidbody2D>();
				child.AddComponent<CircleCollider2D>().radius = 10f;
				child.AddComponent<SecretSoccerTyreBehaviour>().addWheelJointAutomatically = false;
			}
			SecretSoccerCarBehaviour behaviour = car.AddComponent<SecretSoccerCarBehaviour>();
			behaviour.id = 5;
			behaviour.nameKey = "car5";
			behaviour.localizationKey = "car5";
			behaviour.autoAddJoints = false;
			GameObject carArt = Prefab("SecretSoccerCarsActual/Car5");
			Blank(carArt.AddComponent<CarEffectObjects>());
			foreach (CarSkinAnchors.SkinAnchor anchor in carArt.AddComponent<CarSkinAnchors>().Anchors) anchor.AnchorPoint = Child(carArt, anchor.AnchorName).transform;
		}

		/// <summary>
		/// Boots, the prefabs registered, and sets the match: the mode on level <see cref="LevelId"/>, car
		/// <see cref="CarId"/> on both sides, player 1 on the device and player 2 the AI or not.
		/// </summary>
		internal static GameManager BootFootball(GameMode mode = GameMode.Football, bool p2AI = true)
		{
			GameTest.Boot();
			GameManager game = GameManager.Instance;
			game.matchSettings.gameMode = mode;
			game.matchSettings.level = LevelId;
			game.matchSettings.p1Car = CarId;
			game.matchSettings.p2Car = CarId;
			game.matchSettings.p1AIOn = false;
			game.matchSettings.p2AIOn = p2AI;
			return game;
		}

		/// <summary>The start of a football-scene match: the football prefabs registered, then <see cref="BootFootball"/>.</summary>
		internal static GameManager StartFootball(GameMode mode = GameMode.Football, bool p2AI = true)
		{
			AddFootballPrefabs();
			return BootFootball(mode, p2AI);
		}

		/// <summary>The end menu's button places and the drone menu's slots, with the casino drone (Drones/Casino) it brings in.</summary>
		internal static DroneMenuHandler AddEndMenuAndDrones(GameUI ui)
		{
			DroneMenuHandler drones = Object.FindObjectOfType<DroneMenuHandler>();
			for (int i = 0; i < 3; i++) Child(drones.layouts[0], "Slot" + i).AddComponent<RectTransform>();
			GameObject casino = Prefab("Drones/Casino");
			casino.AddComponent<RectTransform>();
			casino.AddComponent<DroneMenuItem>().moveCurve = new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 1, 0, 0));
			drones.prefabCasinoDrone = casino;
			GameOverPanel gameOver = ui.panelGameOverMenu.GetComponent<GameOverPanel>();
			foreach (GameObject layout in new[] { gameOver.ButtonLayout1, gameOver.ButtonLayout2, gameOver.ButtonLayout3 })
				for (int i = 0; i < 5; i++) Child(layout, "Position" + i);
			return drones;
		}

		/// <summary>
		/// The match scene's objects for a football match: the main camera, the match UI (GameUI with its panels,
		/// the football HUD, the game-over panel) and the scene manager object with the FootballScene, which starts
		/// the round from GameManager.matchSettings. Call after Boot and after setting the match settings.
		/// </summary>
		internal static GameUI BuildFootballScene()
		{
			var camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<CameraResizer>();

			var ui = new GameObject("GameUI");
			ui.SetActive(false);
			ui.AddComponent<RectTransform>();
			ui.AddComponent<Canvas>();
			ui.AddComponent<CanvasScaler>();
			GameUI gameUI = ui.AddComponent<GameUI>();
			Blank(gameUI);
			gameUI.panel1PControls.transform.SetParent(ui.transform);
			foreach (string button in new[] { "Left", "Right", "P1Jump" }) Child(gameUI.panel1PControls, button);
			foreach (GameObject jump in new[] { gameUI.P1SingleJump, gameUI.P1Jump, gameUI.P2Jump }) jump.AddComponent<Button>();
			Child(gameUI.panelPauseMenu, "Title");
			Child(gameUI.panelPauseMenu, "Buttons");
			Child(gameUI.tutorialSplash, "HelpText").AddComponent<Text>().gameObject.AddComponent<LocalizedLabel>();
			Child(gameUI.GoalMenu, "GoalText").AddComponent<Text>().gameObject.AddComponent<LocalizedLabel>();
			Child(gameUI.GoalMenu, "Counter").AddComponent<Text>();
			Child(gameUI.GoalMenu, "WatchReplayText").AddComponent<Text>();
			Child(Child(gameUI.GoalMenu, "Buttons"), "WatchReplay");
			gameUI.GoalMenu.SetActive(false);

			SportsHudScript hud = Child(ui, "Hud").AddComponent<SportsHudScript>();
			Blank(hud);
			gameUI._hudUiScript = hud;

			GameObject football = gameUI.panelFootballModeUI;
			football.AddComponent<Animator>();
			foreach (string stars in new[] { "P1GrayStars", "P2GrayStars" }) Child(football, stars).AddComponent<RectTransform>();
			FootballModeUI modeUI = football.AddComponent<FootballModeUI>();
			Blank(modeUI);
			foreach (string row in new[] { "p1ScoreStars", "p2ScoreStars" })
				foreach (GameObject star in (GameObject[])typeof(FootballModeUI).GetField(row).GetValue(modeUI)) star.AddComponent<Animator>();
			((GameObject)typeof(FootballModeUI).GetField("scoreText").GetValue(modeUI)).AddComponent<Text>();
			((GameObject)typeof(FootballModeUI).GetField("winText").GetValue(modeUI)).AddComponent<Text>();
			modeUI.redSpinner.AddComponent<SpriteRenderer>();
			modeUI.blueSpinner.AddComponent<SpriteRenderer>();

			GameObject gameOver = gameUI.panelGameOverMenu;
			gameOver.AddComponent<RectTransform>();
			GameOverPanel panel = gameOver.AddComponent<GameOverPanel>();
			Blank(panel);
			panel.coinCountObj.AddComponent<Text>();
			panel.buttonPanelObj.AddComponent<RectTransform>();
			panel.buttonBackObj.AddComponent<Animator>();

			var drones = new GameObject("DroneMenu");
			drones.AddComponent<DroneMenuHandler>().layouts = new[] { Child(drones, "Layout") };

			ui.SetActive(true);
			new GameObject(Loader.SCENE_MANAGER_NAME).AddComponent<FootballScene>();
			return gameUI;
		}
	}

	public class MatchTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		[Fact]
		public void AMatchStartsPausedFromTheSettingsAndThePlayerPausesRetriesAndGoesBackToTheMenu()
		{
			GameManager game = MatchScene.StartFootball();
			// The car's tyre, on a physics material asset that both cars' copies share.
			MatchScene.Child(Resources.Load<GameObject>("Cars/Car" + MatchScene.CarId), "Tyre").AddComponent<CircleCollider2D>().sharedMaterial = new PhysicsMaterial2D();
			// A limited hinge, which player 2's mirrored car turns the other way.
			HingeJoint2D hinge = MatchScene.Child(Resources.Load<GameObject>("Cars/Car" + MatchScene.CarId), "Arm").AddComponent<HingeJoint2D>();
			hinge.useLimits = true;
			hinge.limits = new JointAngleLimits2D { min = -30, max = 45 };
			GameUI ui = MatchScene.BuildFootballScene();
			Frames(3);

			// The round is built from the settings and waits, paused, behind the help splash.
			BaseScene scene = ui.SceneScript;
			Assert.Equal(2, scene.cars.Count);
			Assert.True(scene.cars[1].AIControlled);
			// Both cars wear their player's skin set: the default for player 1, the red one for the AI.
			Assert.NotNull(scene.cars[0].GetComponent<CarSkinAnchors>().GetAnchorsAsDictionary()["Helmet"].Find("Defaultmotocross2SkinHelmet(Clone)"));
			Assert.NotNull(scene.cars[1].GetComponent<CarSkinAnchors>().GetAnchorsAsDictionary()["Helmet"].Find("Redmotocross2SkinHelmet(Clone)"));
			// Each car's tyre grips by its own driver: the AI's handling factor (0.5 + 1/30 at the lowest difficulty) stays off player 1's.
			float Grip(CarBehavior car) => car.GetComponentInChildren<CircleCollider2D>().sharedMaterial.friction;
			Assert.Equal(Grip(scene.cars[0]) * (0.5f + 1f / 30f), Grip(scene.cars[1]), 3);
			Assert.Equal(MatchScene.LevelId, scene.mapScript.id);
			JointAngleLimits2D mirrored = scene.cars[1].GetComponentInChildren<HingeJoint2D>().limits;
			Assert.Equal((-45f, 30f), (mirrored.min, mirrored.max));
			Assert.True(scene._paused);
			Assert.True(ui.tutorialSplash.activeSelf);
			Assert.Equal(3, game.matchLength);

			// Tapping the splash starts the game and counts a play of the player's car.
			ui.OnTutorialButtonClick();
			Frames(2);
			Assert.False(scene._paused);
			Assert.True(game.gameStarted);
			Assert.False(ui.tutorialSplash.activeSelf);
			Assert.Equal(1, game.PlayerData.statistics.carPlayTimes[MatchScene.CarId]);

			ui.OnClickPause();
			Assert.True(scene._paused);
			Assert.True(ui.panelPauseMenu.activeSelf);
			ui.OnClickUnpause();
			Assert.False(scene._paused);
			Assert.False(ui.panelPauseMenu.activeSelf);

			// Retry from the game-over panel: the round is rebuilt with new cars, scores cleared, the splash again.
			game.footballScore1 = 2;
			CarBehavior firstCar = scene.cars[0];
			ui.panelGameOverMenu.GetComponent<GameOverPanel>().OnClickRetry();
			Frames(2);
			Assert.Equal(0, game.footballScore1);
			Assert.Equal(2, scene.cars.Count);
			Assert.DoesNotContain(firstCar, scene.cars);
			Assert.True(ui.tutorialSplash.activeSelf);
			Assert.Equal(2, game.PlayerData.statistics.carPlayTimes[MatchScene.CarId]);
			// The retried match plays on, the AI steering by the new round's ball.
			ui.OnTutorialButtonClick();
			Frames(90);
			Assert.Empty(StandInHost.Faults);

			// Back leaves for the menu.
			ui.panelGameOverMenu.GetComponent<GameOverPanel>().OnClickBack();
			StandInHost.StepUntil(() => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Menu", 300);
			Assert.Equal(Scenes.Menu, game.activeScene);
			Assert.Equal(new[] { Menus.GameModesMenu }, game.initialMenuOrder);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void TheRandomCarOfAPlayerWhoseOpenCarsAreAllDefaultOnesIsOneOfThem()
		{
			GameManager game = MatchScene.StartFootball();
			game.matchSettings.p1Car = 0;
			game.PlayerData.openCarIds.Clear();
			game.PlayerData.openCarIds.Add(MatchScene.CarId);
			GameUI ui = MatchScene.BuildFootballScene();
			Frames(3);
			Assert.Equal(MatchScene.CarId, ui.SceneScript.cars[0].id);
		}

		[Fact]
		public void GoalsInTheFootballTriggersScoreForTheRightSideUntilTheMatchLength()
		{
			GameManager game = MatchScene.StartFootball();
			PlayerPrefs.SetInt("ContinousMatchesEnabled", 1); // the settings' continuous matches: play on after a goal
			GameUI ui = MatchScene.BuildFootballScene();
			Frames(3);
			ui.OnTutorialButtonClick();
			Frames(2);
			var scene = (FootballScene)ui.SceneScript;
			ScoreCounter counter = Object.FindObjectOfType<ScoreCounter>();
			int difficulty = game.PlayerData.AIDifficulty;
			Collider2D ball = counter.ball.GetComponent<Collider2D>();

			// The ball in the red goal scores for player 1, once: the AI gets harder, the counter shows it.
			MatchScene.Enter(MatchScene.Goal(1), ball);
			MatchScene.Enter(MatchScene.Goal(1), ball);
			Assert.Equal(1, game.footballScore1);
			Assert.Equal(difficulty + 1, game.PlayerData.AIDifficulty);
			Assert.Equal("1", counter.text1.text);

			// In continuous matches the ball comes back for the next goal. An own goal: the ball in player 1's
			// blue goal scores for player 2, and the AI eases off.
			Assert.True(StandInHost.StepUntil(() => counter.ballSpawned, 300));
			MatchScene.Enter(MatchScene.Goal(2), ball);
			Assert.Equal(1, game.footballScore2);
			Assert.Equal(difficulty, game.PlayerData.AIDifficulty);
			Assert.Equal("1", counter.text2.text);

			// Two more goals reach the match length of 3: the game ends, won by player 1, and the win is counted.
			Assert.True(StandInHost.StepUntil(() => counter.ballSpawned, 300));
			MatchScene.Enter(MatchScene.Goal(1), ball);
			Assert.True(StandInHost.StepUntil(() => counter.ballSpawned, 300));
			Assert.False(game.gameEnded);
			MatchScene.Enter(MatchScene.Goal(1), ball);
			Frames(5);
			Assert.Equal(3, game.footballScore1);
			Assert.True(game.gameEnded);
			Assert.True(scene.player1Won);
			Assert.Equal(1, game.PlayerData.statistics.footballMatchesWon);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
