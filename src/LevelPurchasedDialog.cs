/*
 * Announces a purchased level. Show fills in the localized name and the thumbnail sprite for the
 * level id, then queues the dialog. When shown, every part starts hidden, the dialog's own
 * in-animation runs first, and the child elements then animate in with staggered delays. The close
 * button becomes usable only after all of them report completion.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class LevelPurchasedDialog : Dialog<LevelPurchasedDialog>
{
    // level name
    [SerializeField] protected Text LevelName = null;
    [SerializeField] protected Image LevelThumbnail = null;
    
    // Exit button
    [SerializeField] private Button _closeButton = null;

    public void Show(int levelId)
    {
        Arena level = GameManager.Instance.GetLevel(levelId);
        LevelName.text = LocalizationManager.Instance.GetString(level.nameKey);
        LevelThumbnail.sprite = AssetManager.Instance.GetSprite("level" + levelId, false);
        DialogManager.Instance.QueueDialog(this);
    }

    private void OnEnable()
    {
        // Runs each time the object is enabled, so the image matches the size of whatever sprite
        // it holds at that point.
        LevelThumbnail.SetNativeSize();
    }

    protected override IEnumerator ShowRoutine()
    {
        if(!gameObject.activeInHierarchy)
        {
            gameObject.SetActive(true);
        }
        LevelName.gameObject.SetActive(false);
        LevelThumbnail.gameObject.SetActive(false);
        _closeButton.gameObject.SetActive(false);
        _closeButton.interactable = false;

        AnimatedElement[] animatedElements = GetComponentsInChildren<AnimatedElement>(true);
        int completedAnimations = 0;
        
        for (int i = 0; i < animatedElements.Length; i++)
        {
            animatedElements[i].gameObject.SetActive(false);
        }
        if(_inAnimation != null)
        {
            yield return StartCoroutine(_inAnimation.AnimationRoutine(
                GetComponentInChildren<DialogElement>().transform
                ));
        }
        for(int i = 0; i < animatedElements.Length; i++)
        {
            // Started together with delay arguments 0, 0.15, 0.30 s and so on. The callbacks share
            // one counter, so with three elements the button unlocks on the third completion. With
            // no elements it stays locked.
            StartCoroutine(animatedElements[i].GetInAnimation(i * 0.15f, OnAnimationComplete: () => {
                completedAnimations++;
                if(completedAnimations >= animatedElements.Length)
                {
                    _closeButton.interactable = true;
                }
            }));
        }
    }
}
