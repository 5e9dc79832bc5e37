/*
 * The multiplayer matchmaking component on the GameManager object. A search for an opponent runs
 * as this component's coroutines; StopMatchmaking ends it. A stop without an error is quiet, while
 * a stop for an error records a network problem in MyNetworkManager.disconnectionInfo for the
 * menus to report.
 */
using UnityEngine;

public class NetworkConnector : MonoBehaviour
{
	public void StopMatchmaking(bool noError)
	{
		StopAllCoroutines();

		if (!noError)
		{
			if (MyNetworkManager.disconnectionInfo == null)
			{
				MyNetworkManager.disconnectionInfo = new DisconnectionInfo();
			}
			MyNetworkManager.disconnectionInfo.error = MultiplayerErrors.NetworkProblem;
		}

		Debug.Log("Matchmaking stopped" + (noError ? string.Empty : " after an error"));
	}
}
