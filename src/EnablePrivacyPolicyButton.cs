/*
 * Keeps this object only for the chosen region: the EU setting destroys it for non-EU users, and
 * the Other setting destroys it for EU users.
 */
using UnityEngine;

public class EnablePrivacyPolicyButton : MonoBehaviour {

    private enum Region
    {
        EU, Other
    }

    [SerializeField]
    private Region _regionToShowButton;

    private void Start()
    {
        bool isEUCitizen = GameManager.IsUserEUCitizen();
        if (_regionToShowButton == Region.EU && isEUCitizen == false ||
            _regionToShowButton == Region.Other && isEUCitizen == true)
        {
            Destroy(gameObject);
        }
    }
}
