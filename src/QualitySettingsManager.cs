/*
 * Measures the frame rate for testTime seconds in a coroutine and flags the device as low powered
 * when the average sampled FPS is under 30; GetQualityLevel maps that flag to 0 or 1.
 * DetermineDevicePower starts the test and reads isLowPowered in the same call, before the new
 * test can finish, so it acts on the result of an earlier completed test or on the default false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class QualitySettingsManager : SingletonBase<QualitySettingsManager> {
    public float testTime = 5;
    public int fpsThreshold = 60;
    public int thresholdDelta = 5;
    public float measureInterval;
    public bool called;

    private bool _testIsRunning;
    private float _testTime;
    private int downGradingZero;
    private bool isLowPowered;

    // Use this for initialization
    protected override void OnAwake() {
        // A non-positive interval is replaced by half a second.
        if (measureInterval <= 0) {
            measureInterval = 0.5f;
        }
    }

    public void DetermineDevicePower() {
        RunFrameRateTest();
        // For a low-powered device in gamePhase 0 or 1, the EveryplayEnabled preference is stored
        // as 0.
        if (isLowPowered && SingletonBase<GameManager>.instance.PlayerData.gamePhase <= 1) {
            PlayerPrefs.SetInt("EveryplayEnabled", 0);
        }
    }

    public void RunFrameRateTest() {
        // A second call while a test is running only logs an error.
        if (!_testIsRunning) {
            StartCoroutine(TestFrameRate());
        } else {
            Debug.LogError("ERROR! Framerate test already running!");
        }
    }

    private IEnumerator TestFrameRate() {
        _testIsRunning = true;

        Debug.Log("Testing Frames...");

        var frames = 0;
        float accumulatedTime = 0.0f;
        float previousMeasureTime = Time.realtimeSinceStartup;
        var fpsRecords = new List<int>();

        _testTime = testTime;

        while (_testTime > 0) {
            frames++;

            accumulatedTime += Time.realtimeSinceStartup - previousMeasureTime;

            previousMeasureTime = Time.realtimeSinceStartup;

            if (accumulatedTime >= measureInterval) {
                // Frames counted over elapsed real seconds, truncated to an int: 31 frames in 0.52
                // s give 59.
                var fps = (int) (frames / accumulatedTime);

                fpsRecords.Add(fps);

                accumulatedTime = 0.0f;
                frames = 0;
            }

            // The countdown uses scaled Time.deltaTime, so it doesn't advance while Time.timeScale
            // is 0.
            _testTime -= Time.deltaTime;

            // Each loop step corresponds to one rendered frame.
            yield return new WaitForEndOfFrame();
        }

        _testIsRunning = false;

        float fpsAVG = 0f;
        foreach (int fpsRecord in fpsRecords) {
            fpsAVG += fpsRecord;
        }

        fpsAVG /= fpsRecords.Count;

        // The cut-off is a fixed 30 FPS, not fpsThreshold.
        if (fpsAVG < 30) {
            isLowPowered = true;
        } else {
            isLowPowered = false;
        }

        Debug.Log("IsLowPowerDevice: " + isLowPowered);
    }

    private void DowngradeQuality() {
        Debug.Log("Downgrading Quality...");
        QualitySettings.DecreaseLevel();

        Debug.Log(QualitySettings.GetQualityLevel().ToString());
    }

    private void UpgradeQuality() {
        Debug.Log("Upgrading Quality...");
        QualitySettings.IncreaseLevel();
        Debug.Log(QualitySettings.GetQualityLevel().ToString());
    }

    public int GetQualityLevel() {
        if (isLowPowered) {
            return 0;
        }

        return 1;
    }
}
