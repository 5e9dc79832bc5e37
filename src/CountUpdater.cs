/*
 * Base of the counters on the menu bar (coins, tickets). Init waits until the count can be read,
 * takes it as currentCount and runs StartUp. Each frame after that the subclass's count is read
 * again; a change updates currentCount and goes to GainedItems or LostItems, which show it, for a
 * gain often as items flying to itemImage. itemBuffer holds the gained items still in flight;
 * ItemAdded takes them off as they land. The static Halt freezes every counter (the casino holds
 * the shown coins while the reels spin) until Continue.
 */
using System.Collections;
using UnityEngine;

public abstract class CountUpdater : MonoBehaviour
{
	private static bool _halted;

	[SerializeField]
	protected GameObject itemImage;

	/// <summary>
	/// Scale pulse played on the count when it rises.
	/// </summary>
	[SerializeField]
	protected AnimationCurve CurveOnChangeMore;

	/// <summary>
	/// Scale pulse played on the count when it falls.
	/// </summary>
	[SerializeField]
	protected AnimationCurve CurveOnChangeLess;

	protected int currentCount;
	protected int itemBuffer;

	private bool _started;

	public static void Halt()
	{
		_halted = true;
	}

	public static void Continue()
	{
		_halted = false;
	}

	public IEnumerator Init()
	{
		_started = false;
		while (!CanStartUp())
		{
			yield return null;
		}

		currentCount = GetCurrentCount();
		itemBuffer = 0;
		StartUp();
		_started = true;
	}

	private void Update()
	{
		if (!_started || _halted)
		{
			return;
		}

		int count = GetCurrentCount();
		if (count != currentCount)
		{
			int oldCount = currentCount;
			currentCount = count;
			CountChanged(oldCount, count);
			if (count > oldCount)
			{
				GainedItems(count - oldCount);
			}
			else
			{
				LostItems(oldCount - count);
			}
		}

		OnUpdate();
	}

	protected abstract int GetCurrentCount();

	protected abstract bool CanStartUp();

	protected abstract void StartUp();

	protected abstract void CountChanged(int OldCount, int NewCount);

	protected abstract void GainedItems(int diff);

	protected abstract void LostItems(int diff);

	protected virtual void OnUpdate()
	{
	}

	/// <summary>
	/// One gained item has landed.
	/// </summary>
	protected virtual void ItemAdded(int amount)
	{
		itemBuffer -= amount;
		if (itemBuffer < 0)
		{
			itemBuffer = 0;
		}
	}

	protected virtual void ResetBuffer()
	{
		itemBuffer = 0;
	}
}
