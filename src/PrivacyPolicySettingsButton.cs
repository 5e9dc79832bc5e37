/*
 * Opens the data request dialog on click and removes itself in Start for users who are not EU
 * citizens. The handler is cached so OnDisable removes the same listener that OnEnable added.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Class used to open the DataRequestDialog and destroys the button if the user is not an EU citizen.
/// </summary>
public class PrivacyPolicySettingsButton : MonoBehaviour
{
    #region MonoBehaviour
    
    private void OnEnable()
    {
        if (_onClickAction == null)
        {
            _onClickAction = () => { OnPrivacyPolicySettingsButtonOnClick(); };
        }

        GetComponent<Button>().onClick.AddListener(_onClickAction);
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(_onClickAction);
    }
    
    private void Start()
    {
        if (!GameManager.IsUserEUCitizen())
        {
            // Destroy completes at the end of the frame, and OnDisable then detaches the click
            // listener.
            Destroy(gameObject);
        }
    }
    
    #endregion // MonoBehaviour
    
    #region Variables
    
    private UnityAction _onClickAction;
    
    #endregion // Variables

    #region Private Methods

    private void OnPrivacyPolicySettingsButtonOnClick()
    {
        DataRequestDialog dataRequestDialog = SingletonBase<DialogManager>.Instance.GetDialog<DataRequestDialog>();

        dataRequestDialog.Show();
    }

    #endregion // Private Methods
    
}
