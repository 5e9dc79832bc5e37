/*
 * Draws one bracket match, with the home player's path on the left LineRenderer and the away
 * player's on the right. UpdateVisuals looks the match up by id in the parent
 * TournamentController, colours both paths from the winner and then calls UpdateMatchIcon.
 * UpdateMatchIcon creates the icon sprite on first use, midway between both lines' end points, and
 * picks the active or inactive sprite. DimPath later overrides path materials for knocked-out
 * players. Every update method needs a TournamentController among the parents.
 */
using UnityEngine;

public class BracketPath : MonoBehaviour
{
    /// <summary>
    /// UpdateMatchIcon and DimPath read player ids and the winner from this serialized match;
    /// UpdateVisuals uses the match fetched by _matchID instead.
    /// </summary>
    [SerializeField]
    private TournamentMatch _match;
    [SerializeField]
    private int _matchID;

    [SerializeField]
    private LineRenderer _leftPath;
    [SerializeField]
    private LineRenderer _rightPath;

    [SerializeField]
    private string _homePlayer;
    [SerializeField]
    private string _awayPlayer;

    [SerializeField]
    private GameObject _matchIconGO;

    [SerializeField]
    private Sprite _activeIcon;
    [SerializeField]
    private Sprite _inactiveIcon;

    public TournamentMatch Match
    {
        get { return _match; }
        set { _match = value; }
    }

    public int MatchID
    {
        get { return _matchID; }
        set { _matchID = value; }
    }

    public LineRenderer LeftPath
    {
        get { return _leftPath; }
        set { _leftPath = value; }
    }

    public LineRenderer RightPath
    {
        get { return _rightPath; }
        set { _rightPath = value; }
    }

    public Sprite ActiveIcon
    {
        get { return _activeIcon; }
        set { _activeIcon = value; }
    }

    public Sprite InactiveIcon
    {
        get { return _inactiveIcon; }
        set { _inactiveIcon = value; }
    }

    // Uses match data to set colors according to players colors.
    public void UpdateMatchIcon()
    {
        TournamentController tournament = GetComponentInParent<TournamentController>();

        TournamentPlayer homePlayer = tournament.GetTournamentPlayer(_match.HomePlayer);
        TournamentPlayer awayPlayer = tournament.GetTournamentPlayer(_match.AwayPlayer);

        // The icon sits halfway between the last points of both lines, e.g. ends (0,2,0) and
        // (4,2,0) give (2,2,0).
        Vector3 matchIconPos = (_leftPath.GetPosition(_leftPath.positionCount - 1) + _rightPath.GetPosition(_rightPath.positionCount - 1)) / 2;

        TournamentMatch match = tournament.GetMatch(_matchID);

        SpriteRenderer matchIcon = null;

        // This is initial tournament creation, no icon available currently
        if (_matchIconGO == null)
        {
            // On the first call this builds the icon object under this transform, on the
            // Tournament layer and drawn on the UIEffects sorting layer; later calls reuse its
            // SpriteRenderer.
            _matchIconGO = new GameObject("matchIcon");
            _matchIconGO.transform.parent = transform;
            _matchIconGO.transform.position = matchIconPos;

            _matchIconGO.layer = LayerMask.NameToLayer("Tournament");
            matchIcon = _matchIconGO.AddComponent<SpriteRenderer>();

            matchIcon.sortingLayerName = "UIEffects";
            matchIcon.sortingOrder = 1;
        }
        else // This is update
        {
            matchIcon = _matchIconGO.GetComponent<SpriteRenderer>();
        }

        // A match is active when both slots are filled (ids above -1) and no winner is recorded
        // yet; an active match involving a human also gets an IdleScalingAnimation.
        if (match.HomePlayer > -1 && match.AwayPlayer > -1 && _match.Winner < 0)
        {
            matchIcon.sprite = _activeIcon; 

            if (homePlayer.PlayerType == TournamentPlayerType.Human || awayPlayer.PlayerType == TournamentPlayerType.Human)
                _matchIconGO.AddComponent<IdleScalingAnimation>();
        }
        else
        {
            matchIcon.sprite = _inactiveIcon;
        }
    }

    // Uses match data to set the path to a color depending on player ids.
    public void UpdateVisuals()
    {
        TournamentController tournament = GetComponentInParent<TournamentController>();

        TournamentMatch match = tournament.GetMatch(MatchID);
        int winner = match.GetWinner();

        TournamentPlayer homePlayer = tournament.GetTournamentPlayer(match.HomePlayer);
        TournamentPlayer awayPlayer = tournament.GetTournamentPlayer(match.AwayPlayer);

        // make sure these are not null
        if (homePlayer != null && awayPlayer != null)
        {
            _homePlayer = homePlayer.PlayerName;
            _awayPlayer = awayPlayer.PlayerName;

            // The winner keeps the active colour and the loser gets the inactive one; with no
            // winner yet, both stay active. If either player is missing, the materials are left as
            // they were, but the icon is still updated.
            if (winner == homePlayer.TournamentPlayerID)
            {
                _leftPath.material = homePlayer.PlayerColors.PlayerActiveColor;
                _rightPath.material = awayPlayer.PlayerColors.PlayerInactiveColor;
            }
            else if (winner == awayPlayer.TournamentPlayerID)
            {
                _leftPath.material = homePlayer.PlayerColors.PlayerInactiveColor;
                _rightPath.material = awayPlayer.PlayerColors.PlayerActiveColor;
            }
            else
            {
                _leftPath.material = homePlayer.PlayerColors.PlayerActiveColor;
                _rightPath.material = awayPlayer.PlayerColors.PlayerActiveColor;
            }
        }

        UpdateMatchIcon();
    }

    // Used for dimming paths of eliminated players.
    public void DimPath(int[] eliminatedPlayers)
    {
        bool homePlayerDimmed = false;
        bool awayPlayerDimmed = false;

        // Both sides are checked against every id, e.g. eliminated {3, 7} with home 3 and away 5
        // dims only the left path.
        for (int i = 0; i < eliminatedPlayers.Length; ++i)
        {
            if(_match.HomePlayer == eliminatedPlayers[i])
            {
                homePlayerDimmed = true;
            }
            if(_match.AwayPlayer == eliminatedPlayers[i])
            {
                awayPlayerDimmed = true;
            }
        }

        if (homePlayerDimmed)
        {
            TournamentController tournament = GetComponentInParent<TournamentController>();
            TournamentPlayer homePlayer = tournament.GetTournamentPlayer(_match.HomePlayer);

            _leftPath.material = homePlayer.PlayerColors.PlayerInactiveColor;
        }

        if (awayPlayerDimmed)
        {
            TournamentController tournament = GetComponentInParent<TournamentController>();
            TournamentPlayer awayPlayer = tournament.GetTournamentPlayer(_match.AwayPlayer);

            _rightPath.material = awayPlayer.PlayerColors.PlayerInactiveColor;
        }

        // The icon is greyed to 0.4 only when both players are out, and only if it has already
        // been created.
        if (homePlayerDimmed && awayPlayerDimmed && _matchIconGO != null)
        {
            _matchIconGO.GetComponent<SpriteRenderer>().color = new Color(0.4f, 0.4f, 0.4f);
        }
    }
}
