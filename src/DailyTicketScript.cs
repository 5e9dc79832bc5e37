/*
 * The daily tickets button of the main menu. StartTicketSpawning starts the TicketManager clock
 * (tickets accrue as unclaimed, one per 8 hours, at most 3) and from then on keeps one ticket
 * object under the button for each unclaimed ticket and the countdown to the next one in the
 * timer text. A click on the button claims one unclaimed ticket into the player's tickets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DailyTicketScript : MonoBehaviour
{
	/// <summary>
	/// One copy is shown per unclaimed ticket; without a prefab only the timer is kept.
	/// </summary>
	[SerializeField] private GameObject _ticketPrefab;
	[SerializeField] private Transform _ticketParent;
	[SerializeField] private Text _timerText;
	/// <summary>
	/// Seconds between two checks of the unclaimed ticket count.
	/// </summary>
	[SerializeField] private float _refreshInterval = 0.5f;

	private readonly List<GameObject> _spawnedTickets = new List<GameObject>();
	private Coroutine _spawnRoutine;
	private bool _listening;

	/// <summary>
	/// Safe to call again: the refresh loop and the click listener are only started once while
	/// the object stays enabled.
	/// </summary>
	public void StartTicketSpawning()
	{
		SingletonBase<TicketManager>.Instance.StartUp();

		if (!_listening)
		{
			Button button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.AddListener(OnClickClaimTicket);
				_listening = true;
			}
		}

		if (_spawnRoutine == null)
		{
			_spawnRoutine = StartCoroutine(SpawnTickets());
		}
	}

	private void OnDisable()
	{
		// Coroutines stop with the object, so the loop has to be started again after it returns.
		_spawnRoutine = null;
	}

	private void OnDestroy()
	{
		if (_listening)
		{
			Button button = GetComponent<Button>();
			if (button != null)
			{
				button.onClick.RemoveListener(OnClickClaimTicket);
			}
		}
	}

	private IEnumerator SpawnTickets()
	{
		while (true)
		{
			Refresh();
			yield return new WaitForSecondsRealtime(_refreshInterval);
		}
	}

	private void OnClickClaimTicket()
	{
		if (SingletonBase<TicketManager>.Instance.ClaimTicket())
		{
			Refresh();
		}
	}

	/// <summary>
	/// Spawns or removes ticket objects until they match the unclaimed count, newest removed
	/// first, and updates the countdown (empty while the pool is full).
	/// </summary>
	private void Refresh()
	{
		int unclaimed = SingletonBase<TicketManager>.Instance.GetUnclaimedTicketAmount();

		if (_ticketPrefab != null)
		{
			Transform parent = _ticketParent != null ? _ticketParent : transform;
			while (_spawnedTickets.Count < unclaimed)
			{
				GameObject ticket = Instantiate(_ticketPrefab, parent);
				ticket.SetActive(true);
				_spawnedTickets.Add(ticket);
			}
			while (_spawnedTickets.Count > unclaimed)
			{
				GameObject ticket = _spawnedTickets[_spawnedTickets.Count - 1];
				_spawnedTickets.RemoveAt(_spawnedTickets.Count - 1);
				Destroy(ticket);
			}
		}

		if (_timerText != null)
		{
			_timerText.text = SingletonBase<TicketManager>.Instance.TimeUntilNextTicketAsString();
		}
	}
}
