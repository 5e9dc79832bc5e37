/*
 * Scales a Text label in and out with one coroutine at a time, tracked in _routine, so starting a
 * new animation stops the running one. Becoming enabled plays the in animation, and after its
 * delay InitLabel writes the localized "next" text followed by the name set for the player's
 * current tournament round. The out animation scales from the current size along its own curve,
 * and disabling the object stops whatever is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// I created this class to make it easier to change texts between next opponent and next round.
/// MatchLabels component has OnEnable method that will init it when MatchOverWindow gets enabled.
/// </summary>

[RequireComponent(typeof(Text))]
public class MatchLabel : MonoBehaviour
{
    [SerializeField]
    private AnimationCurve _inAnimationEasing = AnimationCurve.EaseInOut(0, 0, 1, 1);
    [SerializeField]
    private float _inAnimationDuration = 0.5f;

    [SerializeField]
    private AnimationCurve _outAnimationEasing = AnimationCurve.EaseInOut(0, 1, 1, 0);
    [SerializeField]
    private float _outAnimationDuration = 0.5f;

    [SerializeField, Header("Animation Variables")]
    private float _inDelay;
    [SerializeField]
    private float _outDelay;

    private IEnumerator _routine;

    [System.Serializable]
    private struct RoundNames
    {
        public int Round;
        public string RoundName;
    }

    /// <summary>
    /// Maps a tournament round number to a localization key; the first entry whose Round matches is
    /// used.
    /// </summary>
    [SerializeField]
    private RoundNames[] _roundNames;

    #region Unity Methods
    private void OnEnable()
    {
        AnimateIN();
    }

    private void OnDisable()
    {
        if(_routine != null)
        {
            StopCoroutine(_routine);
        }
    }
    #endregion

    public void ShowLabel()
    {
        AnimateIN();
    }

    public void HideLabel()
    {
        AnimateOUT();
    }

    // Called before scaling in, this will set the text component according to the round data.
    private void InitLabel()
    {
        int currentRound = SingletonBase<GameManager>.Instance.PlayerData.tournamentRound;
        string roundName = string.Empty; 

        for(int i = 0; i < _roundNames.Length; ++i)
        {
            if (currentRound == _roundNames[i].Round)
            {
                // Special case, we have LocalizationKey match_x

                if (_roundNames[i].RoundName == "match")
                {
                    // The key "match" becomes "match_x", formatted with the round number, e.g.
                    // round 2 reads match_x with "2".
                    roundName = SingletonBase<LocalizationManager>.Instance.GetFormattedString(_roundNames[i].RoundName + "_x",
                        currentRound.ToString());
                }
                else
                {
                    roundName = SingletonBase<LocalizationManager>.Instance.GetString(_roundNames[i].RoundName);
                }
                break;
            }
        }

        // If no entry matches, roundName stays empty and the label shows only the "next" text and
        // a trailing space.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append(SingletonBase<LocalizationManager>.Instance.GetString("next"));
        sb.Append(" ");
        sb.Append(roundName);

        Text label = GetComponent<Text>();
        label.text = sb.ToString();
    }

    private void AnimateIN()
    {
        if(_routine != null)
        {
            StopCoroutine(_routine);
        }

        _routine = AnimationRoutine(1);

        StartCoroutine(_routine);     
    }

    private void AnimateOUT()
    {
        if (_routine != null)
        {
            StopCoroutine(_routine);
        }

        _routine = AnimationRoutine(-1);

        StartCoroutine(_routine);
    }

    private IEnumerator AnimationRoutine(int direction)
    {
        Transform myTransform = transform;

        // Scaling in always starts from zero; scaling out starts from the current scale.
        myTransform.localScale = direction > 0 ? Vector3.zero : myTransform.localScale;

        // Values not depending on in/out
        float t = 0;
        float p = 0;
        float A = 0;

        // Depending on direction
        float delay = direction > 0 ? _inDelay : _outDelay;
        float duration = direction > 0 ? _inAnimationDuration : _outAnimationDuration;
        AnimationCurve easing = direction > 0 ? _inAnimationEasing : _outAnimationEasing;

        // Animation delay
        yield return new WaitForSeconds(delay);

        // Need to initialize before scaling in
        if (direction > 0) InitLabel();

        while (p < 1f)
        {
            t += Time.deltaTime;
            p = t / duration;

            // Clamping makes the final frame evaluate the curve at exactly 1 before the loop ends;
            // a 0.5 s duration at 60 frames per second takes about 30 frames.
            p = Mathf.Clamp01(p); // making sure we don't go out of bounds

            A = easing.Evaluate(p);

            myTransform.localScale = new Vector3(A, A, 1f);

            yield return null;
        }

        // Clearing the handle marks that no animation is running.
        _routine = null;
    }
}
