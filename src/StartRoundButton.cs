/*
 * The league's Play button. A click raises TryToStartRound, on which the enabled LeagueManager
 * spends tournament energy and starts the round.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartRoundButton : MonoBehaviour
{
	void Start()
	{
		GetComponent<Button>().onClick.AddListener(() => { DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.TryToStartRound); });
	}
}
