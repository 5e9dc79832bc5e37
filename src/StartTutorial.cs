/*
 * Triggers a named tutorial once per player. After one frame it raises a generic event with the
 * tutorial name and records it as completed.
 */
using System.Collections;
using UnityEngine;

public class StartTutorial : MonoBehaviour
{

    [SerializeField] private string _tutorialName;
    
    private IEnumerator Start()
    {
        yield return null;
        
        if (!SingletonBase<GameManager>.Instance.PlayerData.CompletedTutorials.Contains(_tutorialName))
        {
            DDSportsEventManager.AddGenericEvent(_tutorialName);
            SingletonBase<GameManager>.Instance.PlayerData.CompletedTutorials.Add(_tutorialName);
        }
    }
}
