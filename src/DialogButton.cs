/*
 * Opens a dialog from the dialog manager when the button on the same object is clicked, with the
 * serialized dialog type choosing which dialog to open and which arguments to pass. The click
 * handler is created once and reused, so the listener added in OnEnable is the same one removed in
 * OnDisable.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Class used to assign an available dialog from dialog manager to a button and gives a type to easy identify it.
/// </summary>
public class DialogButton : MonoBehaviour
{
    #region MonoBehaviour
    
    private void OnEnable()
    {
        // RemoveListener matches by delegate instance, so a new lambda on each enable would leave
        // the old listener attached.
        if (_onClickAction == null)
        {
            _onClickAction = () => { GetDialog(); };
        }

        // Requires a Button component on this object.
        GetComponent<Button>().onClick.AddListener(_onClickAction);
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(_onClickAction);
    }
    
    #endregion // MonoBehaviour
    
    #region Variables
    
    [SerializeField]
    private DialogType _dialogType;
    
    private UnityAction _onClickAction;
    
    #endregion // Variables

    #region Private Methods

    private void GetDialog()
    {
        // Types without a case fall to default and open nothing.
        switch (_dialogType)
        {
            case DialogType.EnergyIAP:
                EnergyIAPDialog energyIAPDialog = SingletonBase<DialogManager>.Instance.GetDialog<EnergyIAPDialog>();
                // The energy dialog is given a fixed source string; the other dialogs get their
                // own Show arguments.
                energyIAPDialog.Show("ResourceBar");
                break;

            case DialogType.CoinIAP:
                CoinPackDialog coinPackDialog = SingletonBase<DialogManager>.Instance.GetDialog<CoinPackDialog>();
                coinPackDialog.Show();
                break;
            
            case DialogType.Player1Customization:
                CustomizeSkinDialog player1SelectionDialog = SingletonBase<DialogManager>.Instance.GetDialog<CustomizeSkinDialog>();
                // Opens skin customization for CarID.formula with the arguments true and null.
                player1SelectionDialog.Show(CarID.formula, true, null);
                break;
            
            case DialogType.GeneralSettings:
                GeneralSettingsDialog generalSettingsDialog = SingletonBase<DialogManager>.Instance.GetDialog<GeneralSettingsDialog>();
                generalSettingsDialog.Show();
                break;
            
            case DialogType.LanguageSettings:
                LanguageSettingsDialog languageSettingsDialog = SingletonBase<DialogManager>.Instance.GetDialog<LanguageSettingsDialog>();
                languageSettingsDialog.Show();
                break;

            default:
                break;
        }
    }

    #endregion // Private Methods
    
}
