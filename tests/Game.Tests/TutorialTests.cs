using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
	public class TutorialTests : OfflineGameTest
	{
		/// <summary>A tutorial as a scene holds it: hidden content with its OK button.</summary>
		static (Tutorial, GameObject content, Button ok) BuildTutorial(string name, string triggeringEvent)
		{
			var go = new GameObject(name);
			go.SetActive(false);
			Tutorial tutorial = go.AddComponent<Tutorial>();
			var content = new GameObject("Content");
			content.transform.SetParent(go.transform);
			Button ok = Child<Button>(content, "OK");
			Wire(tutorial, "_tutorialName", name);
			Wire(tutorial, "_triggeringEvent", triggeringEvent);
			Wire(tutorial, "_content", content);
			Wire(tutorial, "_completeButton", ok);
			go.SetActive(true);
			return (tutorial, content, ok);
		}

		/// <summary>The shop scene's first-visit tutorials: StartTutorial raises "FirstShopVisit", which shows "ShopIntro", whose completion shows "ShopBuy".</summary>
		static (Tutorial intro, GameObject introContent, Button introOk, GameObject buyContent) BuildShopScene()
		{
			(Tutorial intro, GameObject introContent, Button introOk) = BuildTutorial("ShopIntro", "FirstShopVisit");
			(_, GameObject buyContent, _) = BuildTutorial("ShopBuy", "ShopIntro");
			var starter = new GameObject("StartTutorial");
			starter.SetActive(false);
			Wire(starter.AddComponent<StartTutorial>(), "_tutorialName", "FirstShopVisit");
			starter.SetActive(true);
			return (intro, introContent, introOk, buyContent);
		}

		[Fact]
		public void ANamedTutorialIsShownOnceItsCompletionIsSavedAndChainsTheNextOne()
		{
			Boot();
			GameManager game = GameManager.Instance;
			(Tutorial intro, GameObject introContent, Button introOk, GameObject buyContent) = BuildShopScene();
			Frames(2);

			Assert.True(introContent.activeSelf);
			Assert.False(buyContent.activeSelf);
			Assert.Contains("FirstShopVisit", game.PlayerData.CompletedTutorials);

			// The player taps OK: the tutorial is recorded and its name raised, which shows the next one.
			introOk.onClick.Invoke();
			Assert.False(introContent.activeSelf);
			Assert.Contains("ShopIntro", game.PlayerData.CompletedTutorials);
			Assert.True(buyContent.activeSelf);
			Assert.Empty(StandInHost.Faults);

			// The first-time flow points an arrow at the next tutorial's button; it follows the button and goes with it.
			var arrowPrefab = new GameObject("Arrow");
			arrowPrefab.SetActive(false);
			ArrowHighlight arrow = arrowPrefab.AddComponent<ArrowHighlight>();
			var image = new GameObject("ArrowImage");
			image.transform.SetParent(arrowPrefab.transform);
			Wire(arrow, "ArrowTransform", image.transform);
			Wire(arrow, "ArrowAnimation", new AnimationCurve(new Keyframe(0, 0, 0, 0), new Keyframe(1, 0, 0, 0)));
			Wire(FirstTimeFlowHighlighter.Instance, "_arrowPrefab", arrow);
			Transform buyOk = buyContent.transform.Find("OK");
			buyOk.position = new Vector3(100, 50, 0);
			FirstTimeFlowHighlighter.Instance.Highlight(buyOk.gameObject, Vector2.left, 10f);
			Frames(2);
			ArrowHighlight shown = buyContent.GetComponentInChildren<ArrowHighlight>();
			Assert.Equal(new Vector3(100, 50, 0), shown.transform.position);
			Assert.Equal(new Vector3(-10, 0, 0), shown.transform.Find("ArrowImage").localPosition);
			buyOk.gameObject.SetActive(false);
			Frames(2);
			Assert.Null(buyContent.GetComponentInChildren<ArrowHighlight>(true));

			// The game saves within its save interval; the next run's scene does not show the finished tutorial
			// again, and the one chained on it, not yet done, is shown at once.
			Frames(300);
			Restart();
			(intro, introContent, _, buyContent) = BuildShopScene();
			Frames(30);
			Assert.True(intro == null);
			Assert.True(buyContent.activeSelf);
			Assert.Contains("ShopIntro", GameManager.Instance.PlayerData.CompletedTutorials);
			Assert.Empty(StandInHost.Faults);
		}
	}
}
