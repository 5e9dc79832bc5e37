/*
 * Store dialog whose Show only queues it with the dialog manager.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class IAPDialog : Dialog<IAPDialog>
{
    public void Show()
    {
        DialogManager.Instance.QueueDialog (this);
    }
}
