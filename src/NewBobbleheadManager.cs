/*
 * Chooses which pop-up message to show next and carries out its button action. Regular messages
 * rotate through Messages, starting after the index saved in player data. The rotation skips
 * messages that have reached their show limit and both cross-promotion types, and allows a short
 * burst followed by one message per five minutes. First-time-flow messages are looked up by game
 * phase instead. Show counts live in a player-data dictionary that TimesShown reads and
 * UpdateShownMessage increments.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NewBobbleheadManager : SingletonBase<NewBobbleheadManager>
{

	public enum BobbleheadMessageType
	{
		TitleDescriptionWith1Button,
		TitleDescriptionAndImageWith1Button,
		Unique,
		FirstTimeFlow,
		Conversation
	}

	[SerializeField]
	private List<BobbleheadMessage> Messages;
	[SerializeField]
	private List<BobbleheadMessage> FirstTimeFlowMessages;
	private bool readyToShow;
	private DateTime lastShownMessage;
	[DllImport ("__Internal")]
	public static extern bool CanOpenFbURL();

    private int messageIndx = -1;
    /// <summary>
    /// Number of quick shows left before the five-minute limit applies; it starts at 2.
    /// </summary>
    private int messagesToShow = 2;

    /// <summary>
    /// Only clears readyToShow, so the next request reloads the saved index; it yields once so it
    /// can run inside a startup coroutine.
    /// </summary>
    public IEnumerator Init()
    {
        Debug.Log("Bobblehead Manager Init");


        readyToShow = false;

        yield return null;
    }

    protected override void OnAwake()
    {
        base.OnAwake();
    }

    /// <summary>
    /// MinValue makes the first limit check see a huge gap, so the first request after this is
    /// never held back by the five-minute wait.
    /// </summary>
    private void MakeReadyToShow()
    {
        readyToShow = true;

        messageIndx = GameManager.instance.PlayerData.CurrentBobbleheadIndex;
        lastShownMessage = DateTime.MinValue;
    }

    /// <summary>
    /// Returns the next showable regular message, or null when limited or when nothing qualifies.
    /// Example: two requests in a row each get a message, and a third within five minutes of the
    /// last one returns null. After five minutes the counter goes 0 to 1 and back to 0, which
    /// allows exactly one more.
    /// </summary>
    public BobbleheadMessage GetBobbleMessage()
    {
        if (!this.readyToShow)
        {
            this.MakeReadyToShow();
        }

        if(this.messagesToShow <= 0)
        {
            if ((GameManager.instance.GetServerOrDeviceTime() - lastShownMessage).TotalMinutes > 5)
            {
                messagesToShow++;
            }
            else
            {
                return null;
            }
        }
        this.messagesToShow--;

        bool found = false;

        int origIndx = messageIndx;

        BobbleheadMessage msg = null;
        // Moves on first, so the scan starts at the message after the last one shown and wraps to
        // 0 past the end.
        messageIndx++;
        if (messageIndx >= Messages.Count)
        {
            messageIndx = 0;
        }
        if (origIndx < 0 || origIndx >= Messages.Count)
        {
            origIndx = messageIndx;
        }

        while (!found)
        {
            msg = Messages[messageIndx];
            if (this.CanShowMessage(msg))
            {
                found = true;
            }
            else
            {
                messageIndx++;
                if (messageIndx >= Messages.Count)
                {
                    messageIndx = 0;
                }
                // Coming back to the start index means every other entry was rejected, so the scan
                // ends with null.
                if (origIndx == messageIndx)
                {
                    found = true;
                    msg = null;
                }
            }
        }

        // Saved even when nothing was found, so the next call continues from this position.
        GameManager.instance.PlayerData.CurrentBobbleheadIndex = messageIndx;


        if(msg != null)
        {
            lastShownMessage = GameManager.instance.GetServerOrDeviceTime();
        }

        return msg;
    }

    /// <summary>
    /// Returns the first entry whose Id equals the phase, or null; no limit or show count applies.
    /// </summary>
    public BobbleheadMessage GetFTFBobbleMessage(int gamePhase)
    {
        if (!this.readyToShow)
        {
            this.MakeReadyToShow();
        }

        BobbleheadMessage msg = null;

        foreach (BobbleheadMessage b in this.FirstTimeFlowMessages)
        {
            if (b.Id == gamePhase)
            {
                msg = b;
                break;
            }

        }

        return msg;
    }

    /// <summary>
    /// A positive ShowNTimes caps appearances: with a cap of 3 and 3 recorded shows, the message is
    /// rejected. Zero or less means no cap.
    /// </summary>
    private bool CanShowMessage(BobbleheadMessage msg)
	{

        if (msg.ShowNTimes > 0 && msg.ShowNTimes <= this.TimesShown(msg.Id))
		{
			return false;
		}

        if(msg.ParameterType == BobbleheadParameterType.ARCrosspromo)
		{
			return false;
		}

        if (msg.ParameterType == BobbleheadParameterType.DACrosspromo)
        {
            return false;
        }


        return true;
	}

    public void UpdateShownMessage(int id)
    {
        if (GameManager.instance.PlayerData.ShownBobbleheadMessages == null)
        {
            GameManager.instance.PlayerData.ShownBobbleheadMessages = new Utils.SerializableDictionary<int, int>();
        }

        if (!GameManager.Instance.PlayerData.ShownBobbleheadMessages.ContainsKey(id))
        {
            GameManager.Instance.PlayerData.ShownBobbleheadMessages.Add(id, 1);
        }
        else
        {
            GameManager.Instance.PlayerData.ShownBobbleheadMessages[id] = GameManager.Instance.PlayerData.ShownBobbleheadMessages[id] + 1;
        }
    }

    /// <summary>
    /// Reading also writes: an unseen id gets a 0 entry.
    /// </summary>
    public int TimesShown(int id)
    {
        if (GameManager.instance.PlayerData.ShownBobbleheadMessages == null)
        {
            GameManager.instance.PlayerData.ShownBobbleheadMessages = new Utils.SerializableDictionary<int, int>();
        }

        if (!GameManager.Instance.PlayerData.ShownBobbleheadMessages.ContainsKey(id))
        {
            GameManager.Instance.PlayerData.ShownBobbleheadMessages.Add(id, 0);
            return 0;
        }

        return GameManager.Instance.PlayerData.ShownBobbleheadMessages[id];
    }

	//--------- event handlers --------------------------------


	public void DoButtonStuff(BobbleheadMessage msg)
	{

        // Each parameter type maps to one action; a type with no case throws
        // ArgumentOutOfRangeException.
        switch (msg.ParameterType)
        {
            case BobbleheadParameterType.none:
                break;
            case BobbleheadParameterType.url:
                Application.OpenURL(msg.ParameterData1);
                break;
            case BobbleheadParameterType.urlPlatformSpecific:
                Application.OpenURL(msg.ParameterData2);
                break;
            case BobbleheadParameterType.DACrosspromo:
                Application.OpenURL("https://play.google.com/store/apps/details?id=com.pribevik.driveahead");
                break;
            case BobbleheadParameterType.ARCrosspromo:
                Application.OpenURL(GameManager.Instance.CrossPromoLinks["AR"]);
                break;
            case BobbleheadParameterType.Facebook:
                this.OnClickFacebook();
                break;
            case BobbleheadParameterType.WhatsNew:
                this.OnClickWhatsNew();
                break;
            case BobbleheadParameterType.Navigate:
                this.OnClickNavigate(msg.ParameterData1);
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

    }

    /// <summary>
    /// Only these two strings navigate; any other value does nothing.
    /// </summary>
    private void OnClickNavigate(string param)
    {
        if(param == "supersoccer")
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Navigate, Utils.Menus.SuperSoccerMenu);
        }else if(param == "upgrade")
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.Navigate, Utils.Menus.CharacterUpgrade);
        }
    }

    private void OnClickWhatsNew()
    {
        string vid = string.Empty;

        // Keeps the last key visited and stops early at the key whose value matches the title.
        // With no match the last key is used, and an empty dictionary leaves vid empty.
        foreach(var k in GameManager.Instance.PlayfabManager.youtubeContent.Keys)
        {
            vid = k;
            if (GameManager.Instance.PlayfabManager.youtubeContent[k].Equals("Drive Ahead! Sports"))
                break;
        }
        Application.OpenURL("https://www.youtube.com/watch?v="+vid);
    }

	private void OnClickFacebook()
	{
		Debug.Log("Facebook selected");
		// Opens the page through the installed app's URL scheme when its package exists, and
		// otherwise in the browser.
		if (Utils.AndroidSpecific.IsAndroidPackageInstalled("com.facebook.katana"))
		{
			Application.OpenURL("fb://facewebmodal/f?href=https://www.facebook.com/DriveAheadSports/");
		}
		else
		{
			Application.OpenURL("https://www.facebook.com/page/251580915244851/");

		}
	}
}

/// <summary>
/// Pairs a scene object with the message type it renders; the UI picks the first template whose
/// type matches.
/// </summary>
[Serializable ()]
public class BobbleheadMessageUI
{
	public GameObject MessageObject;
	public NewBobbleheadManager.BobbleheadMessageType MessageType;
}
