/*
 * Shows a tournament-won dialog by filling its title and description texts and queuing it with
 * DialogManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class TournamentWonDialog : Dialog<TournamentWonDialog>
{
    [SerializeField]
    private Text _title;
    [SerializeField]
    private Text _desc;

    [SerializeField]
    private Image _trophy;

    public void Show(string message , string desc)
    {
        _title.text = message;
        _desc.text = desc;
        SingletonBase<DialogManager>.Instance.QueueDialog(this);
    }
}
