/*
 * Moves the arena background with the main camera for a parallax effect and brightens the crowd
 * after a score. Awake builds a table of points around a shared centre, and Start dims the crowd
 * and finds the camera. Each frame then places the layers from the camera position and counts down
 * the cheer timer. BaseScene's score and game-state events, subscribed while enabled, raise the
 * crowd to full opacity and dim it again when a round starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Utils;

/// <summary>
/// This contains all behavior for the background in an arena (background parallax, flashes, etc.)
/// </summary>

public partial class ArenaBackground : MonoBehaviour {
    public GameObject cameraFlash;
    public GameObject crowd;
    public GameObject screenPlaceHolder;
    public GameObject parallaxChild;
    public GameObject skyBoxChild;
    public ChildOpacity crowdOpacity;
    public GameObject flyingScreen;

    private Animator crowdAnimator;
    private SpriteRenderer crowdRenderer;

    private readonly float cheerDuration = 4f;

    private List<Animator> flashes;

    private DynamicGameObjectPool flashPool;

    private bool flashCameras = false;

    private float cheerTimer;
    private float defaultCheerAnimationSpeed;

    private Camera _camera;
    
    void Awake()
    {
        centerPositions = new Vector2[]{
            new Vector2(25, 130),
            new Vector2(120, 130),
            new Vector2(227, 130),
            new Vector2(340, 130),
            new Vector2(435, 130),
            new Vector2(25, 205),
            new Vector2(120, 195),
            new Vector2(227, 190),
            new Vector2(340, 195),
            new Vector2(435, 205),
            new Vector2(25, 60),
            new Vector2(120, 60),
            new Vector2(227, 60),
            new Vector2(340, 60),
            new Vector2(435, 60),
        };
        
        for (var i = 0; i < centerPositions.Length; i++)
        {
            // Shifting every point by (227, 153.5) makes that point the origin: (25, 130) becomes
            // (-202, -23.5).
            centerPositions[i].x -= 227f;
            centerPositions[i].y -= 153.5f;
        }
    }

    void Start () {
        SetCrowdAlpha(0.3f);        
        _camera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
    }

    void Update () {

        var parallaxDivider = 2f;
        var skyboxDivider = 1.2f;
        // Dividing the camera position makes layers trail it: with the camera at x 120 the
        // background sits at 60 and the skybox at 100, while the flying screen stays 120 units
        // above the camera.
        transform.position = new Vector3(_camera.transform.position.x / parallaxDivider, _camera.transform.position.y / parallaxDivider, 0f);
        if (skyBoxChild != null)
            skyBoxChild.transform.position = new Vector3(_camera.transform.position.x / skyboxDivider, _camera.transform.position.y / skyboxDivider, 0f);
        if(flyingScreen != null)
            flyingScreen.transform.position = new Vector3(_camera.transform.position.x, _camera.transform.position.y + 120f, 0f);

        if (cheerTimer > 0)
        {
            // Dividing by Time.timeScale turns the scaled frame time back into real seconds, so
            // slow motion does not stretch the four-second cheer.
            cheerTimer -= Time.deltaTime / Time.timeScale;
            Vector2 emitPosition = centerPositions[UnityEngine.Random.Range(0, centerPositions.Length)];
        }
    }
    
    void OnEnable() {
        // Handlers are attached and removed in pairs so a disabled background stops reacting to
        // BaseScene's static events.
        BaseScene.GameStateChanged += GameStateChanged;
        BaseScene.PlayerScored += PlayerScored;
    }
	
    void OnDisable() {
        BaseScene.GameStateChanged -= GameStateChanged;
        BaseScene.PlayerScored -= PlayerScored;
    }

    public Vector3 GetScreenPosition()
    {
        return screenPlaceHolder.transform.position;
    }

    private void PlayerScored(int player, int score, bool playerWon)
    {
        // Each score restarts the four-second timer and raises the crowd to full opacity;
        // RoundStarted clears the timer and sets the opacity back to 0.3.
        cheerTimer = cheerDuration;
        SetCrowdAlpha(1f);        
    }

    private void SetCrowdAlpha(float newAlpha)
    {
        if (crowdOpacity != null)
        {
            crowdOpacity.SetOpacity(newAlpha);
        }
    }

    private void GameStateChanged(GameStateEvent gameStateEvent)
    {
        switch (gameStateEvent)
        {
            case GameStateEvent.RoundStarted:
                cheerTimer = 0f;
                SetCrowdAlpha(0.3f);
                break;
            case GameStateEvent.RoundEnded:
                break;
            case GameStateEvent.GameStarted:
                break;
            case GameStateEvent.GameEnded:
                break;
        }
    }
}
