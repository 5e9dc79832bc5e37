/*
 * Blocking notice shown while the store works. Show sets the three texts, queues the dialog and
 * registers for the store-answered event, which closes it. Disabling the object unregisters, and
 * the back button does nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class LoadingDialog : Dialog<LoadingDialog>, IDDEventObserver
{
    [SerializeField] private Text _title = null;
    [SerializeField] private  Text _desc = null;
    [SerializeField] private Text _smallPrint = null;

    public void Show(string title, string desc, string smallPrint)
    {
        _title.text = title;
        _desc.text = desc;
        _smallPrint.text = smallPrint;
        DialogManager.Instance.QueueDialog(this);

        DDSportsEventManager.AddObserver(this, DDSportsEvents.Store_Answered);
    }

    public void EventHappened(DDEvent se)
    {
        // Events are matched by name against the enum value's string form.
        if(se.EventName == DDSportsEvents.Store_Answered.ToString())
        {
            DialogManager.Instance.CloseDialog();
        }
    }

    public string ObserverId()
    {
        return "LoadingDialog";
    }

    public void OnDisable()
    {
        DDSportsEventManager.RemoveObserver(this, DDSportsEvents.Store_Answered);
    }

    public override void CloseDialogWithBackButton()
    {   
        // Always prevent player from closing dialog via back button.
    }
}
