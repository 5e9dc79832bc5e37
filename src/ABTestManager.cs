/*
 * Assigns the player to an onboarding experiment group and turns it into
 * GameManager.Instance.TestGroup. SetABTest runs the 201903 experiment. On the first run only, it
 * reads the group from remote settings under ABTestGroup, falling back to unknown, then stores
 * persisted flags and a string, applies onboarding changes and reports the group to analytics. On
 * every run, TestGroup is then derived from those persisted flags, so the first-run choice keeps
 * applying even if the remote value changes later.
 */
using Firebase.Analytics;
using UnityEngine;

public class ABTestManager : SingletonBase<ABTestManager> {
    [SerializeField]
    private TestGroup _debugTestGroup;
    
    public void SetABTest (){
        FTUEExperiment201903();
    }

    private void FTUEExperiment201903 (){
        // If the remote value is missing when this runs, the default unknown is used, and the
        // player is set up as control and reported as outside the experiment.
        if (GameManager.Instance.FirstRun) {
            bool isPartOfExperiment = true;
            string testGroup = PribevikRemoteSettingsManager.Instance.GetString("ABTestGroup", "unknown");

            // Group a skips the old onboarding, sets the SuperSoccerOnly flag, opens on the
            // Practice menu and fills tickets up to PlayerData.MaxTickets before storing and
            // reporting its group.
            if (testGroup == "a") {
                //"Practice_FTUE", "FTUE" and "FTUE_Soccer_Start" should not be shown:
                GameManager.Instance.SkipOldOnboarding();
                //Next Menu should be SS
                GameManager.Instance.SetFlag("show_new_ftue", true);
                GameManager.Instance.SetFlag(DatabaseVariables.VariableFlag.SuperSoccerOnly, true);
                ManagerLoader.Instance.SetInitialMenu("Practice");
                GameManager.Instance.PlayerData.tickets = GameManager.Instance.PlayerData.MaxTickets;
                GameManager.Instance.SetString("ABTestGroup", "a");
                GameManager.Instance.SetFlag("interstitials_after_FTUE", true);
                AnalyticsManagerV2.Instance.SetABTestGroup("201903_InterstitalAfterFTUEAndSSFTUE", "a", isPartOfExperiment);
            } else if (testGroup == "b") {
                //"Practice_FTUE", "FTUE" and "FTUE_Soccer_Start" should be shown;
                GameManager.Instance.SetString("ABTestGroup", "b");
                GameManager.Instance.SetFlag("show_new_ftue", false);
                GameManager.Instance.SetFlag("interstitials_after_FTUE", true);
                AnalyticsManagerV2.Instance.SetABTestGroup("201903_InterstitalAfterFTUEAndSSFTUE", "b", isPartOfExperiment);
            } else {// unknown or control
                // Any value other than a or b lands here. Only the default unknown marks the
                // player as outside the experiment; an explicit control value still counts as a
                // participant.
                if (testGroup == "unknown") {
                    isPartOfExperiment = false;
                }
                //"Practice_FTUE", "FTUE" and "FTUE_Soccer_Start" should be shown;
                GameManager.Instance.SetFlag("show_new_ftue", false);
                GameManager.Instance.SetString("ABTestGroup", "control");
                AnalyticsManagerV2.Instance.SetABTestGroup("201903_InterstitalAfterFTUEAndSSFTUE", "control", isPartOfExperiment);
            }
        }

        if (GameManager.Instance.GetString("ABTestGroup") != null && GameManager.Instance.GetString("ABTestGroup") == string.Empty) {
        }
        
        // Order matters. Group a sets both show_new_ftue and interstitials_after_FTUE, so
        // show_new_ftue is checked first to map it to A. Group b has only the interstitial flag
        // and maps to B. Control does not set interstitials_after_FTUE here and falls through to C
        // when that flag reads false.
        if (GameManager.Instance.GetFlag("show_new_ftue")) {
            GameManager.Instance.TestGroup = TestGroup.A;
        } else if (GameManager.Instance.GetFlag("interstitials_after_FTUE")) {
            GameManager.Instance.TestGroup = TestGroup.B;
        } else {
            GameManager.Instance.TestGroup = TestGroup.C;
        }
    }

    /// <summary>
    /// Two-group variant of the method above: a gets the new onboarding and maps to TestGroup A,
    /// and any other value becomes control and maps to B. It reports under the 201902_SSFTUE name.
    /// </summary>
    private void FTUEExperiment201902 (){
        if (GameManager.Instance.FirstRun) {
            bool isPartOfExperiment = true;
            string testGroup = PribevikRemoteSettingsManager.Instance.GetString("ABTestGroup", "unknown");

            if (testGroup == "a") {
                //"Practice_FTUE", "FTUE" and "FTUE_Soccer_Start" should not be shown:
                GameManager.Instance.SkipOldOnboarding();
                //Next Menu should be SS
                GameManager.Instance.SetFlag("show_new_ftue", true);
                 ManagerLoader.Instance.SetInitialMenu("Practice");
                GameManager.Instance.PlayerData.tickets = GameManager.Instance.PlayerData.MaxTickets;
                GameManager.Instance.SetString("ABTestGroup", "a");
                AnalyticsManagerV2.Instance.SetABTestGroup("201902_SSFTUE", "a", isPartOfExperiment);
            } else {// unknown or control
                if (testGroup == "unknown") {
                    isPartOfExperiment = false;
                }
                //"Practice_FTUE", "FTUE" and "FTUE_Soccer_Start" should be shown;
                GameManager.Instance.SetFlag("show_new_ftue", false);
                GameManager.Instance.SetString("ABTestGroup", "control");
                AnalyticsManagerV2.Instance.SetABTestGroup("201902_SSFTUE", "control", isPartOfExperiment);
            }
        }

        if (GameManager.Instance.GetFlag("show_new_ftue")) {
            GameManager.Instance.TestGroup = TestGroup.A;
        } else {
            GameManager.Instance.TestGroup = TestGroup.B;
        }
    }
}
