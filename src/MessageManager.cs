/*
 * Turns the player's queued notice keys into dialogs, then empties the queue and saves the game.
 * Init has nothing to prepare; it yields one frame so the boot chain can await it like any other
 * manager.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MessageManager : SingletonBase<MessageManager>
{
	public IEnumerator Init()
	{
		yield return null;
	}

	public void CheckNotices()
	{
        // A null or empty list does nothing, and the game is not saved.
        if(SingletonBase<GameManager>.instance.PlayerData.pendingNotices != null && SingletonBase<GameManager>.instance.PlayerData.pendingNotices.Count > 0)
        {
			// Each key is also the localization key for the dialog body. Two keys get a
			// SeasonChangedDialog, the first of them with a callback that fires a Navigate event
			// to the 1P tournament menu; every other key gets an OkWithDescDialog.
			foreach (string pendingNotice in SingletonBase<GameManager>.instance.PlayerData.pendingNotices)
			{
				if (pendingNotice == "supersoccer_tournament_info_2")
				{
					SeasonChangedDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<SeasonChangedDialog>();
					dialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("notice"),
						SingletonBase<LocalizationManager>.Instance.GetString(pendingNotice),
						delegate
						{
							DDSportsEventManager.AddSportsEvent(DDSportsEvents.Navigate, Utils.Menus.SuperSoccer1PTournament);
						},
						false
					);
				}
				else if (pendingNotice == "new_season_started_winter")
				{
					SeasonChangedDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<SeasonChangedDialog>();
					dialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("notice"),
						SingletonBase<LocalizationManager>.Instance.GetString(pendingNotice),
						null,
						true
					);
				}
				else
				{
					OkWithDescDialog dialog = SingletonBase<DialogManager>.Instance.GetDialog<OkWithDescDialog>();
					dialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("notice"),
						SingletonBase<LocalizationManager>.Instance.GetString(pendingNotice),
						null,
						false
					);
				}
			}
            // Cleared after the loop, because removing items inside the foreach would throw. The
            // clear is saved right away, without waiting for any dialog to close, so the same
            // notices are not queued again.
            SingletonBase<GameManager>.instance.PlayerData.pendingNotices.Clear();
            SingletonBase<GameManager>.instance.SaveGame();
        }
    }
}
