/*
 * Grants tickets over time. StartUp launches a coroutine that runs once per second. Once the
 * save's last-grant time is set, the coroutine adds up to three unclaimed tickets, one for each 8
 * hours elapsed, and stamps a new grant time. Players move tickets from the unclaimed pool into
 * their spendable count with ClaimTicket and spend them with UseTickets. All state lives in
 * GameManager.instance.PlayerData (tickets, UnclaimedTickets, MaxTickets, lastTicketGiven), and
 * every change is followed by SaveGame. Tickets only accrue while online or while gamePhase is
 * below 30.
 */
using UnityEngine;
using System.Collections;

public class TicketManager : SingletonBase<TicketManager>
{
    /// <summary>
    /// Set once TryStartUp has accepted the current online or phase state; until then CheckTime
    /// does nothing but retry TryStartUp.
    /// </summary>
    private bool hasStarted = false;
    /// <summary>
    /// Guards StartUp so that repeated calls never launch a second CheckTime coroutine.
    /// </summary>
    private bool triedToStart = false;


    public void StartUp()
    {
        if (!triedToStart)
        {
            StartCoroutine(CheckTime());
        }
        triedToStart = true;
    }

    /// <summary>
    /// Will start for you when you are online, if you are offline and you are at a certain level
    /// </summary>
    private void TryStartUp()
    {
        // Online play uses server time only, while offline play below phase 30 accepts device
        // time. If neither holds, hasStarted stays false and CheckTime tries again a second later.
        if (GameManager.instance.isOnline)
        {
            if (hasStarted)
                return;
            hasStarted = true;
            var lastCheck = GameManager.instance.PlayerData.lastTicketGiven;
            // The fixed default date marks a save that has never had a grant time. Stamping the
            // current time here means no tickets are granted for the time before the first start.
            if (lastCheck.Year == 2017 && lastCheck.Month == 1 && lastCheck.Day == 1)
            {
                //BUT first start of a last ticket, we dont want to reward anybody so we need the current time
                GameManager.instance.PlayerData.lastTicketGiven = GameManager.instance.GetServerTime();
                GameManager.instance.SaveGame();
            }

        }
        else if (GameManager.instance.PlayerData.gamePhase < 30)
        {
            if (hasStarted)
                return;
            hasStarted = true;
            var lastCheck = GameManager.instance.PlayerData.lastTicketGiven;
            if (lastCheck.Year == 2017 && lastCheck.Month == 1 && lastCheck.Day == 1)
            {
                //BUT first start of a last ticket, we dont want to reward anybody so we need the current time
                GameManager.instance.PlayerData.lastTicketGiven = GameManager.instance.GetServerOrDeviceTime();
                GameManager.instance.SaveGame();
            }
        }
    }

    private IEnumerator CheckTime()
    {
        while (true)
        {

            if (!hasStarted)
                TryStartUp();
            else
            {

                // Same condition as TryStartUp: offline players at phase 30 or above get no new
                // tickets until they are back online.
                if (GameManager.instance.isOnline || GameManager.instance.PlayerData.gamePhase < 30)
                {
                    var need = false;

                    // Checks each 8-hour step up to three. For example, 17 hours after
                    // lastTicketGiven passes i=1 (8h) and i=2 (16h), adding two tickets, and then
                    // fails i=3 (24h). The loop stops at the first add that is refused.
                    for (int i = 1; i <= 3; i++)
                    {
                        if (GameManager.instance.GetServerOrDeviceTime() > GameManager.instance.PlayerData.lastTicketGiven.AddHours(DriveAheadStoreAssets.HOURS_BETWEEN_TICKETS * i))
                        {
                            if (TryToAddUnclaimedTicket())
                                need = true;
                            else
                                break;
                        }
                    }

                    // Resetting lastTicketGiven to now drops any leftover time past the last full
                    // step. So 17 hours yields two tickets, and the next 8 hours count from this
                    // moment.
                    if (need)
                    {
                        GameManager.instance.PlayerData.lastTicketGiven = GameManager.instance.GetServerOrDeviceTime();
                        GameManager.instance.SaveGame();
                    }
                }
            }
            yield return new WaitForSecondsRealtime(1);

        }
    }


    private bool TryToAddUnclaimedTicket()
    {
        // Refuses when tickets plus unclaimed already reach MaxTickets, or when the unclaimed pool
        // already holds three.
        if (!HasMaxTickets() && GameManager.instance.PlayerData.UnclaimedTickets < DriveAheadStoreAssets.MAX_UNCLAIMED_TICKETS)
        {
            GameManager.instance.PlayerData.UnclaimedTickets += 1;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a how many tickets can be claimed
    /// </summary>
    public int GetUnclaimedTicketAmount()
    {
        var save = false;
        // Removes unclaimed tickets one at a time until tickets plus unclaimed no longer exceed
        // MaxTickets; claimed tickets are never touched. For example, 9 tickets, 3 unclaimed and a
        // max of 10 go 12, then 11, then 10, dropping two.
        while (GameManager.instance.PlayerData.UnclaimedTickets > 0)
        {
            if (GetAllTickets() > GameManager.Instance.PlayerData.MaxTickets)
            {
                //too many tickets  need to remove
                GameManager.instance.PlayerData.UnclaimedTickets -= 1;
                save = true;
            }
            else
                break;
        }

        if (save)
        {
            GameManager.instance.SaveGame();
        }
        return GameManager.instance.PlayerData.UnclaimedTickets;
    }

    /// <summary>
    /// Tries to claim a ticket the oldest unclaimed ticket
    /// </summary>
    public bool ClaimTicket()
    {
        if (GetUnclaimedTicketAmount() > 0)
        {
            // With the pool full, CheckTime had stopped adding, so restarting the clock here makes
            // the next 8-hour wait begin at this claim.
            if (GetUnclaimedTicketAmount() == DriveAheadStoreAssets.MAX_UNCLAIMED_TICKETS)
            {
                //if full, we should always start fresh
                GameManager.instance.PlayerData.lastTicketGiven = GameManager.instance.GetServerOrDeviceTime();
            }

            GameManager.instance.PlayerData.UnclaimedTickets -= 1;
            GameManager.instance.PlayerData.tickets += 1;
            GameManager.instance.SaveGame();

            return true;
        }

        return false;
    }

   /// <summary>
   /// Returns how long the until next Ticket is as a string
   /// </summary>
    public string TimeUntilNextTicketAsString()
    {
        // An empty string tells the caller that no countdown is running because the pool is full.
        if (GetUnclaimedTicketAmount() >= DriveAheadStoreAssets.MAX_UNCLAIMED_TICKETS)
            return string.Empty;

        // Counts down to 8 hours after lastTicketGiven, formatted as hh:mm:ss from the span's
        // hour, minute and second parts.
        var timeSpan = GameManager.instance.PlayerData.lastTicketGiven.AddHours(DriveAheadStoreAssets.HOURS_BETWEEN_TICKETS) - GameManager.instance.GetServerOrDeviceTime();
        if (timeSpan < System.TimeSpan.Zero)
            timeSpan = System.TimeSpan.Zero;

        return timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
    }


    /// <summary>
    /// Tries to use Tickets
    /// </summary>
    public bool UseTickets(int ticketAmount)
    {
        if (GameManager.instance.PlayerData.tickets >= ticketAmount)
        {
            // While tickets plus unclaimed sat at the cap, no tickets accrued. Restarting the
            // clock here when online makes the next grant come a full 8 hours after spending.
            if (GameManager.instance.isOnline && HasMaxTickets())
            {
                GameManager.instance.PlayerData.lastTicketGiven = GameManager.instance.GetServerOrDeviceTime();
            }

            GameManager.instance.PlayerData.tickets -= ticketAmount;
            GameManager.instance.SaveGame();
            return true;
        }

        return false;
    }

    private int GetTickets()
    {
        return GameManager.instance.PlayerData.tickets;
    }

    private int GetAllTickets()
    {
        return GameManager.instance.PlayerData.tickets + GameManager.instance.PlayerData.UnclaimedTickets;
    }

    public bool HasMaxTickets()
    {
        // Unclaimed tickets count against MaxTickets as well as claimed ones.
        return GetAllTickets() >= GameManager.Instance.PlayerData.MaxTickets;
    }

    /// <summary>
    /// -1 if there are no tickets to claim, else how many Minutes for all tickets
    /// </summary>
    public int GetMinutesForAllTickets()
    {
        if (!HasMaxTickets())
        {
            // Minutes needed to refill the unclaimed pool to three, at 480 minutes each, without
            // subtracting time already elapsed. For example, one unclaimed ticket gives 2 × 480 =
            // 960. Returns -1 when at the cap or when the pool is full.
            var need = DriveAheadStoreAssets.MAX_UNCLAIMED_TICKETS - GameManager.instance.PlayerData.UnclaimedTickets;
            if (need > 0)
            {
                return need * 60 * DriveAheadStoreAssets.HOURS_BETWEEN_TICKETS;
            }
        }

        return -1;
    }
}
