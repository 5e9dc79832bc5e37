/*
 * Shows tickets as current/max on top of a CountUpdater base, and animates gains as particles
 * flying in from recorded positions. Callers register one source with TicketsAddedFrom, or several
 * with TicketsAddedFromMultiple, before the count rises. GainedItems then buffers the gain and
 * launches particles. Each particle that arrives calls ItemAdded, which shows currentCount minus
 * itemBuffer and clears the sources once the buffer reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TicketCountUpdater : CountUpdater
{
	[SerializeField]
	Text TicketText;
	[SerializeField]
	Transform position;

	/// <summary>
	/// A NaN x means no single source is set. The fields are static so any caller can register a
	/// source without a reference to this counter.
	/// </summary>
	static Vector3 PositionTicketsAreComingFrom = new Vector3(float.NaN, float.NaN, float.NaN);
	static List<Vector3> PositionListWhereTicketsAreComingFrom = new List<Vector3>();

	int lastMaxTicket = -1;

	public static void TicketsAddedFrom(Vector3 position)
	{
		PositionTicketsAreComingFrom = position;
		PositionListWhereTicketsAreComingFrom.Clear();
	}

	public static void TicketsAddedFromMultiple(Vector3 position)
	{

		PositionListWhereTicketsAreComingFrom.Add(position);
	}

	protected override void CountChanged(int OldCount, int NewCount)
	{
	}
    protected override int GetCurrentCount()
	{
        return SingletonBase<GameManager>.Instance.PlayerData.tickets;
	}
	protected override void StartUp()
	{

		SetText(currentCount);
	}

	private void SetText(int amount)
	{
		this.TicketText.text = amount.ToString() + "/" + SingletonBase<GameManager>.Instance.PlayerData.MaxTickets.ToString();
	}

	protected override bool CanStartUp()
	{
		GameManager GM = SingletonBase<GameManager>.Instance;
		if (GM != null && GM.PlayerData != null)
		{
			return true;
		}
		else
		{
			return false;
		}
	}

	public void OnClickTickets()
	{
        // The ticket pack dialog opens only from gamePhase 5 onward, and never in the scene named
        // "Game".
        if (SingletonBase<GameManager>.Instance.PlayerData.gamePhase < 5 ||
            SceneManager.GetActiveScene().name == "Game") return;
		TicketPackDialog package = SingletonBase<DialogManager>.Instance.GetDialog<TicketPackDialog>();
		package.Show();
    }

	protected override void OnUpdate()
	{
        // Refreshes the text when MaxTickets changes, even if the ticket count stayed the same.
        if (lastMaxTicket != SingletonBase<GameManager>.Instance.PlayerData.MaxTickets)
        {
            lastMaxTicket = SingletonBase<GameManager>.Instance.PlayerData.MaxTickets;
            SetText(currentCount);
        }
    }

	protected override void GainedItems(int diff)
	{

		DDBasicAnimations.SimpleTransformScaling(TicketText.transform, 0.5f, CurveOnChangeMore);

        // With no source recorded, the new count is shown at once and no particles fly.
        if (float.IsNaN(PositionTicketsAreComingFrom.x) && PositionListWhereTicketsAreComingFrom.Count <= 0)
        {
            SetText(currentCount);
            DDBasicAnimations.SimpleTransformScaling(TicketText.transform, 0.5f, CurveOnChangeMore);
            return;
        }

        itemBuffer += diff;

        if (PositionListWhereTicketsAreComingFrom.Count <= 0)
        {
            ParticleGenerator.CreateParticleAttraction(itemImage.transform, PositionTicketsAreComingFrom, diff, () => { ItemAdded(1); });
        }
        else
        {
            int sourceCount = PositionListWhereTicketsAreComingFrom.Count;
            int remainder = diff % sourceCount;
            foreach (Vector3 vec in PositionListWhereTicketsAreComingFrom)
            {
                // The gain is split between the sources, with the remainder going one each to the
                // first sources, so 7 tickets from 3 sources sends 3, 2 and 2 particles.
                int share = diff / sourceCount + (remainder-- > 0 ? 1 : 0);
                ParticleGenerator.CreateParticleAttraction(itemImage.transform, vec, share, () => { ItemAdded(1); });
            }
            PositionListWhereTicketsAreComingFrom.Clear();
        }
    }

	protected override void LostItems(int diff)
	{
		DDBasicAnimations.SimpleTransformScaling(TicketText.transform, 0.5f, CurveOnChangeLess);

		SetText(currentCount);

		ResetBuffer();

	}

	protected override void ResetBuffer()
	{
		base.ResetBuffer();
        // Resetting also forgets every source, so the next gain without a new source updates the
        // text directly.
        PositionTicketsAreComingFrom = new Vector3(float.NaN, float.NaN, float.NaN);
        PositionListWhereTicketsAreComingFrom.Clear();
	}

	protected override void ItemAdded(int amount)
	{
		base.ItemAdded(amount);

		// Shows the count minus the tickets still in flight, so 10 tickets with 3 buffered shows
		// 7.
		SetText(currentCount - itemBuffer);
		DDBasicAnimations.SimpleTransformScaling(itemImage.transform, 0.2f, CurveOnChangeMore);

		if (itemBuffer <= 0)
		{
			ResetBuffer();
		}
	}
}
