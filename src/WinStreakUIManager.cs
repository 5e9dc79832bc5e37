/*
 * Draws a streak as a horizontal row of slot objects under a container, one per possible round,
 * filled for rounds won and empty otherwise, with distinct templates for the last slot. Initialize
 * must run first: it stores the streak and size and builds the row at once. UpdateUI then picks
 * among three coroutines. A win fills one slot in place, while a loss or tournament win empties
 * the row and refills it with delays.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinStreakUIManager : MonoBehaviour {

	[SerializeField] private GameObject StreakTemplate;
	[SerializeField] private GameObject StreakEmptyTemplate;
	[SerializeField] private GameObject StreakFinalTemplate;
	[SerializeField] private GameObject StreakFinalEmptyTemplate;

	[SerializeField] private GameObject StreakContainer;

	/// <summary>
	/// Both start at -1 and hold meaningful values only after Initialize.
	/// </summary>
	private int currentStreak = -1;
	private int maxStreaks = -1;

	private int slotWidth = 20;
	private int slotHeight = 18;

	private bool isInit = false;

	public void Initialize(int current, int max)
	{	
		this.currentStreak = current;
		this.maxStreaks = max;
		
		// The panel is exactly one slot wide per round, so max 5 gives 100 by 18.
		this.GetComponent<RectTransform> ().sizeDelta = new Vector2 (slotWidth * max, slotHeight);
		this.CreateStreaks (currentStreak, maxStreaks);
		this.isInit = true;
	}

	public IEnumerator UpdateUI(int current, int max, bool wonTournament)
	{
		if (!isInit)
		{
			yield break;
		}

		// When the stored streak is negative, no update happens at all.
		if (currentStreak < 0)
		{
			yield break;
		}

		if (wonTournament)
		{
			yield return StartCoroutine(this.TournamentWon(max));
		}
		else if (current <= this.currentStreak)
		{
			yield return StartCoroutine(this.RoundLost(current, max));
		}
		else
		{
			yield return StartCoroutine(this.RoundWon(current, max));
		}
	}

	IEnumerator TournamentWon(int max)
	{			
		this.maxStreaks = max;

		yield return StartCoroutine(this.ClearStreak());
		this.currentStreak = 0;

		yield return new WaitForSeconds(0.25f);
		// The refill count comes from the player's tournament round, not from the passed
		// arguments.
		yield return StartCoroutine(this.CreateStreaksAnimated(SingletonBase<GameManager>.Instance.PlayerData.tournamentRound, max, true));
	}

	IEnumerator RoundLost(int roundLost, int max)
	{
		this.maxStreaks = max;
		
		yield return StartCoroutine(this.ClearStreak());
		this.currentStreak = 0;
		
		yield return new WaitForSeconds(0.25f);
		yield return StartCoroutine(this.CreateStreaksAnimated(SingletonBase<GameManager>.Instance.PlayerData.tournamentRound, max, true));
	}

	IEnumerator RoundWon(int roundWon, int max)
	{
		this.currentStreak = roundWon;
		this.maxStreaks = max;

		for (int i = 0; i < this.StreakContainer.transform.childCount; i++) 
		{
			// Only the slot for the newest win is swapped, so roundWon 3 replaces index 2.
			if (roundWon-1 == i)
			{
				Destroy (this.StreakContainer.transform.GetChild (i).gameObject);
				CreateGainedSlot (i, maxStreaks);
			}
		}

		yield return null;
	}

	private void CreateStreaks(int current, int max)
	{
		for (int i = 0; i < current; i++) 
		{			
			CreateGainedSlot (i, max);
		}

		for (int i = 0; i < max-current; i++) 
		{		
			CreateEmptySlot (i+current, max);		
		}

	}

	private IEnumerator CreateStreaksAnimated(int current, int max, bool animate)
	{
		//Clear empty slots
		for (int i = 0; i < max; i++) 
		{	
			// Guard so GetChild is only called on an index that exists.
			if (this.StreakContainer.transform.childCount >= i + 1)
			{
				DestroyImmediate (this.StreakContainer.transform.GetChild (i).gameObject);
			}
			CreateEmptySlot (i, max);		
		}

		for (int i = 0; i < current; i++) 
		{	
			if (this.StreakContainer.transform.childCount >= i + 1)
			{
				DestroyImmediate (this.StreakContainer.transform.GetChild (i).gameObject);
			}
			CreateGainedSlot (i, max);

			if (animate)
			{
				// With animate set, filled slots appear one by one, 0.2 seconds apart.
				yield return new WaitForSeconds (0.2f);
			}
		}
	}


	private IEnumerator ClearStreak()
	{
		for (int i = this.StreakContainer.transform.childCount-1; i >= 0; i--) 
		{
			Destroy (this.StreakContainer.transform.GetChild (i).gameObject);
			CreateEmptySlot (i, maxStreaks);

			// The pause applies only to indices at or below the old streak, so slots beyond it
			// empty with no delay.
			if (i <= this.currentStreak)
			{
				yield return new WaitForSeconds (0.1f);
			}
		}
	}


	private GameObject CreateGainedSlot(int place, int max)
	{
		GameObject temp = null;	
		
		// The last position, for example place 4 when max is 5, uses the final template.
		if (place == max-1)
		{
			temp = Instantiate (this.StreakFinalTemplate);
		}
		else
		{
			temp = Instantiate (this.StreakTemplate);
		}

		temp.transform.SetParent(this.StreakContainer.transform);
		temp.transform.SetSiblingIndex (place);
		temp.transform.localScale = Vector3.one;
		// Each slot sits 20 units right of the previous one, so place 3 sits at x 60.
		temp.transform.localPosition = new Vector3 (this.slotWidth * place, 0,0);

		return temp;
	}

	private GameObject CreateEmptySlot(int place, int max)
	{
		GameObject temp = null;
		if (place == max-1)
		{
			temp = Instantiate (this.StreakFinalEmptyTemplate);
		}
		else
		{
			temp = Instantiate (this.StreakEmptyTemplate);
		}

		temp.transform.SetParent(this.StreakContainer.transform);
		temp.transform.SetSiblingIndex (place);
		temp.transform.localScale = Vector3.one;
		temp.transform.localPosition = new Vector3 (this.slotWidth * place, 0,0);

		return temp;
	}
}
