using System;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Xunit;
using Object = UnityEngine.Object;

namespace Game.Tests
{
	public class SpecialRulesTests : OfflineGameTest, IDisposable
	{
		void IDisposable.Dispose()
		{
			MatchScene.Forget();
			Dispose();
		}

		/// <summary>
		/// A yes/no special-rules dialog prefab as the dialog manager holds it: the bobblehead that animates in,
		/// the background, the OK button, the texts, and a yes and a no button.
		/// </summary>
		internal static T YesNoDialog<T>() where T : Dialog
		{
			var prefab = new GameObject(typeof(T).Name);
			prefab.SetActive(false);
			Object.DontDestroyOnLoad(prefab); // a prefab is an asset: scene loads leave it
			T dialog = prefab.AddComponent<T>();
			GameObject bobblehead = Child<RectTransform>(prefab, "bobblehead").gameObject;
			ScaleAnimationScriptable popIn = ScriptableObject.CreateInstance<ScaleAnimationScriptable>();
			var one = new AnimationCurve(new Keyframe(0, 1, 0, 0), new Keyframe(1, 1, 0, 0));
			foreach (string axis in new[] { "_xEasing", "_yEasing", "_zEasing" }) Wire(popIn, axis, one);
			Wire(popIn, "_animationLength", 0.1f);
			Wire(bobblehead.AddComponent<AnimatedElement>(), "_inAnimation", popIn);
			Wire(dialog, "bobblehead", bobblehead);
			Wire(dialog, "BG", Child<RectTransform>(prefab, "BG").gameObject);
			Wire(dialog, "OKButton", Child<RectTransform>(prefab, "OKButton").gameObject);
			Wire(dialog, "coinAmount", Child<Text>(prefab, "Amount"));
			Wire(dialog, "time", Child<Text>(prefab, "Time"));
			foreach (bool value in new[] { true, false })
			{
				Button button = Child<Button>(prefab, value ? "Yes" : "No");
				Wire(button.gameObject.AddComponent<BooleanDialogButton>(), "_buttonValue", value);
			}
			return dialog;
		}

		internal static void Press(Dialog dialog, string button)
		{
			dialog.transform.Find(button).GetComponent<Button>().onClick.Invoke();
		}

		static GameUI StartFootball(bool p2AI)
		{
			GameManager game = MatchScene.StartFootball(p2AI: p2AI);
			Wire(DialogManager.Instance, "_dialogs", new Dialog[]
			{
				YesNoDialog<SpecialRules2vs2Dialog>(), YesNoDialog<SpecialRulesCrazyDialog>(), YesNoDialog<SpecialRulesHyperDialog>(),
			});
			game.PlayerData.FirstMatch = false; // a player who has played before
			GameUI ui = MatchScene.BuildFootballScene();
			Frames(3);
			return ui;
		}

		static Dialog OpenOffer()
		{
			return DialogManager.Instance.GetComponentInChildren<Dialog>();
		}

		/// <summary>Retries the match the given number of times, tapping the help splash where one waits; the offer then open.</summary>
		static Dialog RetryUntilOffer(GameUI ui, int retries)
		{
			for (int i = 0; i < retries; i++)
			{
				Assert.Null(OpenOffer());
				if (ui.tutorialSplash.activeSelf) ui.OnTutorialButtonClick();
				Frames(2);
				ui.panelGameOverMenu.GetComponent<GameOverPanel>().OnClickRetry();
				Frames(2);
			}
			Frames(2);
			Assert.False(ui.tutorialSplash.activeSelf);
			return OpenOffer();
		}

		[Fact]
		public void AfterTwoNormalMatchesTheAcceptedTwoVersusTwoOfferPlaysTheAdAndSetsUpTheLongerMatchWithCarDoubles()
		{
			GameUI ui = StartFootball(true);
			GameManager game = GameManager.Instance;
			var scene = (FootballScene)ui.SceneScript;

			// The first two matches start behind the help splash; the third opens an offer. A football match is
			// offered 2vs2 or crazy (never hyper, which is super soccer's); a declined crazy offer starts a normal match and the count again.
			Assert.True(ui.tutorialSplash.activeSelf);
			Dialog offer = RetryUntilOffer(ui, 2);
			for (int tries = 0; offer is SpecialRulesCrazyDialog; tries++)
			{
				Assert.True(tries < 20);
				Press(offer, "No");
				Frames(2);
				Assert.Equal(SpecialRules.None, game.matchSettings.rules);
				Assert.True(game.gameStarted); // a normal match
				offer = RetryUntilOffer(ui, 3);
			}
			Assert.IsType<SpecialRules2vs2Dialog>(offer);
			Assert.Equal("+2vs2", offer.transform.Find("Amount").GetComponent<Text>().text);
			Assert.Equal(2, scene.cars.Count);

			// Yes plays the rewarded ad; once watched, the 2vs2 rules are set up: five goals, an AI double per side.
			// A second tap while the offer's bobblehead pops out changes nothing.
			ScaleAnimationScriptable popOut = ScriptableObject.CreateInstance<ScaleAnimationScriptable>();
			foreach (string axis in new[] { "_xEasing", "_yEasing", "_zEasing" }) Wire(popOut, axis, new AnimationCurve(new Keyframe(0, 1, 0, 0), new Keyframe(1, 1, 0, 0)));
			Wire(popOut, "_animationLength", 0.05f);
			Wire(offer.transform.Find("bobblehead").GetComponent<AnimatedElement>(), "_outAnimation", popOut);
			Press(offer, "Yes");
			Press(offer, "Yes");
			Frames(5);
			Assert.Equal(SpecialRules.TwoVSTwo, game.matchSettings.rules);
			Assert.Equal(5, game.matchLength);
			Assert.Equal(4, scene.cars.Count);
			Assert.Single(scene.cars.FindAll(c => c.AIControlled && c.GetPlayer() == 1));
			Assert.Equal(2, scene.cars.FindAll(c => c.AIControlled && c.GetPlayer() == 2).Count);
			Assert.Null(OpenOffer());
			Assert.True(ui.tutorialSplash.activeSelf);
			Assert.Equal(0, game.normalMatchCounter);

			// Tapping the splash starts the special match.
			ui.OnTutorialButtonClick();
			Frames(2);
			Assert.True(game.gameStarted);
			Assert.Equal(5, game.matchLength);
			Assert.Empty(StandInHost.Faults);
		}

		[Fact]
		public void ADeclinedOrTimedOutOfferStartsANormalMatch()
		{
			GameUI ui = StartFootball(false); // two players on the device
			GameManager game = GameManager.Instance;

			// No: the normal three-goal match starts at once, without the rules.
			Press(RetryUntilOffer(ui, 2), "No");
			Frames(2);
			Assert.Null(OpenOffer());
			Assert.True(game.gameStarted);
			Assert.Equal(SpecialRules.None, game.matchSettings.rules);
			Assert.Equal(3, game.matchLength);
			Assert.Equal(2, ui.SceneScript.cars.Count);

			// Left unanswered, the offer declines itself after its 12 s countdown.
			Dialog offer = RetryUntilOffer(ui, 3);
			Assert.NotNull(offer);
			Assert.True(ui.SceneScript._paused);
			Frames(60 * 11);
			Assert.NotNull(OpenOffer());
			Frames(60 * 2);
			Assert.Null(OpenOffer());
			Assert.False(ui.SceneScript._paused);
			Assert.Equal(SpecialRules.None, game.matchSettings.rules);
			Assert.Equal(3, game.matchLength);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
