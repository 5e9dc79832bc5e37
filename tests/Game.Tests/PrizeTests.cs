/*
 * Builds the prize machine and casino screens from plain game objects, as their menus hold them,
 * and checks what each spin costs, gives and saves. Each builder keeps its root inactive while
 * components and private fields are wired. It then activates the root, so the components start
 * with their references set. The sprites for prizes come from an asset manager filled from
 * Resources. Frame counts give the spin animations time to play out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class PrizeTests : OfflineGameTest
	{
		static Sprite Art(string name)
		{
			return Resources.Load<Sprite>(name);
		}

		/// <summary>The asset manager the menu scene holds, with the sprites it is given.</summary>
		static void AssetManagerInScene(params string[] sprites)
		{
			var assets = new GameObject("AssetManager");
			assets.SetActive(false);
			AssetManager manager = assets.AddComponent<AssetManager>();
			// Each sprite name is loaded from Resources; a name with no sprite gives a null entry.
			manager.spriteReferences = System.Array.ConvertAll(sprites, Art);
			assets.SetActive(true);
		}

		static Button ButtonWithImage(string name, Transform parent)
		{
			var go = new GameObject(name);
			go.transform.SetParent(parent);
			go.AddComponent<Image>();
			return go.AddComponent<Button>();
		}

		/// <summary>The prize machine as its menu holds it: the moving strip, its seven renderers and the two buttons.</summary>
		static PrizeMachineUI PrizeMachine()
		{
			var machine = new GameObject("PrizeMachine");
			machine.SetActive(false);
			PrizeMachineUI ui = machine.AddComponent<PrizeMachineUI>();
			var strip = new GameObject("Strip");
			strip.transform.SetParent(machine.transform);
			Wire(ui, "ObjectToMove", strip.transform);
			// Both keys sit at 20 with flat tangents, so the wind-up, loop and wind-down all run
			// at one constant speed.
			var speed = new AnimationCurve(new Keyframe(0, 20, 0, 0), new Keyframe(1, 20, 0, 0));
			foreach (string curve in new[] { "WindUp", "Loop", "WindDown" })
				Wire(ui, curve, speed);
			Wire(ui, "ListOfRandomImages", new List<Sprite> { Art("gift1"), Art("gift2"), Art("gift3"), Art("gift4"), Art("gift5") });
			var renderers = new List<SpriteRenderer>();
			// Seven slots; the test reads the drawn prize from Slot3, the middle one.
			for (int i = 0; i < 7; i++)
				renderers.Add(Child<SpriteRenderer>(strip, "Slot" + i));
			Wire(ui, "Renderers", renderers);
			Button spin = ButtonWithImage("SpinButton", machine.transform);
			ButtonWithImage("Label", spin.transform);
			spin.onClick.AddListener(ui.OnClickPrizeMachineButton);
			Wire(ui, "PrizeMachineButton", spin);
			Button background = ButtonWithImage("Background", machine.transform);
			background.onClick.AddListener(ui.OnClickBackgroundButton);
			Wire(ui, "BackgroundButton", background);
			machine.SetActive(true);
			return ui;
		}

		[Fact]
		public void ThePrizeMachineSpendsOneHundredCoinsOrAFreeSpinAndGivesTheDrawnPrize()
		{
			// The content provider's object: the inspector leaves coin prizes of 75 only.
			var provider = new GameObject("ContentProvider");
			provider.SetActive(false);
			ContentProvider content = provider.AddComponent<ContentProvider>();
			// With every other weight at zero and 75 as the only coin amount, each draw gives 75
			// coins.
			foreach (string weight in new[] { "_upgradePointWeight", "_skinPartWeight", "_characterWeight", "_arenaWeight" })
				Wire(content, weight, 0);
			Wire(content, "_coinAmounts", new[] { 75 });
			provider.SetActive(true);
			// The provider is built before Boot, so it is in place when the game starts.
			Boot();
			AssetManagerInScene("coins50", "coins75");
			GameManager game = GameManager.Instance;
			game.PlayerData.gamePhase = 40;
			game.PlayerData.coins = 150;
			PrizeMachineUI machine = PrizeMachine();
			Frames(1);
			Button spin = machine.GetComponentInChildren<Button>();

			spin.onClick.Invoke();
			Assert.Equal(50, game.PlayerData.coins);
			// Of 150 coins, the 100 spent leaves 50, and the 100 stay pending until the spin ends.
			Assert.Equal(100, game.PlayerData.pendingCoins);
			Frames(240); // wind-up, loop and wind-down
			// 50 plus the 75 won makes 125, and nothing is left pending.
			Assert.Equal(125, game.PlayerData.coins);
			Assert.Equal(0, game.PlayerData.pendingCoins);
			Assert.Equal("coins75", machine.transform.Find("Strip/Slot3").GetComponent<SpriteRenderer>().sprite.name);

			// A second tap while the strip winds down, after the loop stopped itself, starts no second spin.
			game.PlayerData.coins = 225;
			spin.onClick.Invoke();
			Frames(150);
			spin.onClick.Invoke();
			Frames(240);
			// 225 - 100 + 75 = 200: one charge and one prize, so the second tap started nothing.
			Assert.Equal(200, game.PlayerData.coins);
			Assert.Equal(0, game.PlayerData.pendingCoins);

			// Too few coins: the button is off. A free spin turns it on and costs no coins.
			game.PlayerData.coins = 60;
			Frames(1);
			// 60 coins is less than the 100 a spin costs.
			Assert.False(spin.enabled);
			game.PlayerData.freeSpins = 1;
			// The free spin goes into the saved data and is passed to the machine, which turns the
			// button back on.
			machine.SetFreeSpins(1);
			Frames(1);
			Assert.True(spin.enabled);
			spin.onClick.Invoke();
			Assert.Equal(0, game.PlayerData.freeSpins);
			Frames(240);
			// 60 + 75 = 135: the free spin took no coins.
			Assert.Equal(135, game.PlayerData.coins);

			Restart(); // the machine saves at once
			Assert.Equal(135, GameManager.Instance.PlayerData.coins);
			// Restart reloads the saved data, so both values were written right after the spin.
			Assert.Equal(0, GameManager.Instance.PlayerData.freeSpins);
			Assert.Empty(StandInHost.Faults);
		}

		static Animator Reel(string name, Transform parent)
		{
			var reel = new GameObject(name);
			reel.transform.SetParent(parent);
			// Each reel holds four picture images, with an animator on the reel itself.
			for (int i = 0; i < 4; i++)
				Child<Image>(reel, "Picture" + i);
			return reel.AddComponent<Animator>();
		}

		/// <summary>The casino screen as its menu canvas holds it: start and shop buttons, three reels and the win popup.</summary>
		static CasinoMenu Casino()
		{
			var canvas = new GameObject("Canvas");
			canvas.AddComponent<Canvas>();
			var screen = new GameObject("CasinoMenu");
			// Inactive while the fields are set, so the menu starts with every reference in place.
			screen.SetActive(false);
			screen.transform.SetParent(canvas.transform);
			CasinoMenu casino = screen.AddComponent<CasinoMenu>();
			casino.showCasinoButton = Child<Button>(screen, "CasinoButton");
			casino.showShopButton = Child<Button>(screen, "ShopButton");
			casino.coinsTotalText = Child<Text>(screen, "CoinsTotal");
			casino.startButton = Child<Button>(screen, "StartButton");
			casino.startButtonImage = casino.startButton.gameObject.AddComponent<Image>();
			casino.startButtonAnim = casino.startButton.gameObject.AddComponent<Animator>();
			casino.slot1Anim = Reel("Slot1", screen.transform);
			casino.slot2Anim = Reel("Slot2", screen.transform);
			casino.slot3Anim = Reel("Slot3", screen.transform);
			casino.ButtonDisabler = new GameObject("ButtonDisabler");
			casino.ButtonDisabler.transform.SetParent(screen.transform);
			var popup = new GameObject("WinPopup");
			// The popup starts hidden; a win switches it on.
			popup.SetActive(false);
			popup.transform.SetParent(screen.transform);
			popup.AddComponent<RectTransform>();
			popup.AddComponent<Image>();
			popup.AddComponent<Animator>();
			popup.AddComponent<WinPopUpScript>();
			casino.winPopup = popup;
			casino.winPopupText = Child<Text>(popup, "Text");
			casino.winPopupImage = Child<Image>(popup, "Image");
			screen.SetActive(true);
			return casino;
		}

		[Fact]
		public void TheCasinoBetsOneHundredShowsTheWinAndTheDailyFreeSpinIsStampedWithItsDay()
		{
			Boot();
			GameManager game = GameManager.Instance;
			var sprites = new List<string> { "coins50", "coins75" };
			// Upgrade-point sprites for 1 to 10 points on each open car, so any upgrade prize has
			// its art.
			foreach (int car in game.PlayerData.openCarIds)
				for (int points = 1; points <= 10; points++)
					sprites.Add("upgradepoint" + points + "_" + car);
			AssetManagerInScene(sprites.ToArray());
			game.PlayerData.gamePhase = 40;
			game.PlayerData.coins = 130;
			CasinoMenu casino = Casino();
			Frames(1);

			// The first spin ever is fixed: 3 upgrade points, or 50 coins when no character can take them.
			casino.startButton.onClick.Invoke();
			// 130 - 100 = 30, taken as soon as the spin starts.
			Assert.Equal(30, game.PlayerData.coins);
			Frames(120);
			Assert.True(casino.winPopup.activeSelf);
			// 30 plus the fixed first prize of 50 makes 80.
			Assert.Equal(80, game.PlayerData.coins);
			Assert.Equal(LocalizationManager.Instance.GetFormattedString("x_coins", "50") + "!", casino.winPopupText.text);
			casino.CloseWinPopup();
			Assert.False(casino.winPopup.activeSelf);
			Assert.True(casino.startButton.interactable);

			// Too few coins: refused, nothing taken.
			casino.startButton.onClick.Invoke();
			Frames(120);
			// 80 is under the 100 bet, so the balance is unchanged.
			Assert.Equal(80, game.PlayerData.coins);
			Assert.False(casino.winPopup.activeSelf);

			// The daily free spin costs nothing and is stamped with the server day.
			ResourceTests.ServerClock(new System.DateTime(2026, 3, 1, 14, 35, 0));
			casino.FreeSpin();
			// Only the day of the server clock is stored; the 14:35 time of day is dropped.
			Assert.Equal(new System.DateTime(2026, 3, 1), game.PlayerData.lastFreePrizeGiven);
			Frames(120);
			Assert.True(casino.winPopup.activeSelf);
			// The free spin's prize is drawn at random, so the test only checks that no coins were
			// taken.
			Assert.True(game.PlayerData.coins >= 80);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
