/*
 * Shows up to three stars on a menu button for the player's current daily challenge score. Update
 * fetches the challenge again whenever the player's current challenge id changes and converts the
 * score to a star count through getStars. When that count differs from the one last handled, it
 * sets one flag per star and fires the Animator's Animate trigger. The public ShowStar methods
 * only activate a star whose flag is set.
 */
using UnityEngine;

public class KothButton : MonoBehaviour {

    public GameObject Star1;
    public GameObject Star2;
    public GameObject Star3;
    bool star1Shown;
    bool star2Shown;
    bool star3Shown;
    DailyKothChallenge koth;
    /// <summary>
    /// Starts at -1 so the first Update differs from any star count of zero or more, which runs the
    /// animation once.
    /// </summary>
    int starsShown = -1;

	// Use this for initialization
	void Start () {
        koth = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge();
        Star1.SetActive(false);
        Star2.SetActive(false);
        Star3.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        if(koth == null || SingletonBase<GameManager>.Instance.PlayerData.currentKoth != koth.id) {
            koth = SingletonBase<GameManager>.Instance.kothChallengeManager.GetKothChallenge();
        }
        if(starsShown != koth.getStars(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore)) {
            starsShown = koth.getStars(SingletonBase<GameManager>.Instance.PlayerData.currentKothScore);
            if (starsShown > 0) {
                star1Shown = true;
            }
            else {
                star1Shown = false;
                Star1.SetActive(false);
            }
            if (starsShown > 1) {
                star2Shown = true;
            }
            else {
                star2Shown = false;
                Star2.SetActive(false);
            }
            if (starsShown > 2) {
                star3Shown = true;
            }
            else {
                star3Shown = false;
                Star3.SetActive(false);
            }
            Animate();
        }
    }

    void Animate() {
        GetComponent<Animator>().speed = 0.9f;
        GetComponent<Animator>().SetTrigger("Animate");
    }

    public void ShowStar1() {
        if (star1Shown) {
            Star1.SetActive(true);
        }
    }

    public void ShowStar2() {
        if (star2Shown) {
            Star2.SetActive(true);
        }
    }

    public void ShowStar3() {
        if (star3Shown) {
            Star3.SetActive(true);
        }
    }


}
