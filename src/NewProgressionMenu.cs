/*
 * The progression screen: one SportsTree of missions and rewards per sport and event. Entering it
 * shows the tree of the card last picked (GameManager's lastActiveSports and lastActiveEvent, the
 * card's SType and EType) over the backdrop and hides the others.
 */
using UnityEngine;

public class NewProgressionMenu : MenuScreenBase
{
	public SportsTree[] Trees;

	[SerializeField]
	private ProgressionBackground background;

	public override void WillEnterMenu()
	{
		base.WillEnterMenu();
		foreach (SportsTree tree in Trees)
		{
			bool active = tree.SType == GameManager.Instance.lastActiveSports && tree.EType == GameManager.Instance.lastActiveEvent;
			tree.gameObject.SetActive(active);
			if (active)
			{
				tree.Show(background);
			}
		}
	}
}
