/*
 * Switches the game language on click: stores the serialized language in player data, saves, loads
 * that language by its enum name and reloads the scene so the UI picks it up. The cached handler
 * lets OnDisable remove the exact listener that OnEnable added.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Class used to set the language of the game and re-load the scene.
/// </summary>
public class LanguageButton : MonoBehaviour
{
    #region MonoBehaviour
    
    private void OnEnable()
    {
        if (_onClickAction == null)
        {
            _onClickAction = () => { OnLanguageButtonOnClick(); };
        }

        GetComponent<Button>().onClick.AddListener(_onClickAction);
    }

    private void OnDisable()
    {
        GetComponent<Button>().onClick.RemoveListener(_onClickAction);
    }
    
    #endregion // MonoBehaviour
    
    #region Variables
    
    [SerializeField]
    private LocalizationManager.Languages _language;
    
    private UnityAction _onClickAction;
    
    #endregion // Variables

    #region Private Methods

    private void OnLanguageButtonOnClick()
    {
        // Values outside Undefined..Hindi are logged and replaced by English, which also
        // overwrites the serialized field; Undefined itself passes the check.
        if (_language < LocalizationManager.Languages.Undefined || _language > LocalizationManager.Languages.Hindi)
        {
            Debug.LogError("Unsupported language index given.");
            _language = LocalizationManager.Languages.English;
        }
        
        // Saved before the reload so the choice persists.
        SingletonBase<GameManager>.Instance.PlayerData.currentLanguage = (int)_language;
        SingletonBase<GameManager>.Instance.SaveGame();
        
        SingletonBase<LocalizationManager>.Instance.LoadLanguage(_language.ToString());
        SingletonBase<SceneController>.Instance.ReloadScene();
    }

    #endregion // Private Methods
}
