/*
 * Scene in which helmet hits do nothing, because HandleHits is empty.
 */
using UnityEngine;

using UnityEngine.UI;

public class DemoScene : BaseScene

{

	protected override void RestartRound()

	{

		base.RestartRound();

	}

	protected override void HandleHits()

	{

	}

}
