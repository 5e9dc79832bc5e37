/*
 * Runs a single-elimination tournament of one human against CPU players. It builds a binary tree
 * of matches from the final down to round one, fills round one with players, and stores the round,
 * matches and players in the GameManager player data. ShowTournament is the entry point. On its
 * first call it either restores the saved bracket and applies the pending match result, or it
 * starts a fresh tournament. Applying a result awards wins, trophies, rank points and prize points
 * and shows the points dialog. ShowTournament then sets CPU difficulty from the round and season
 * trophies. StartRound records a loss as the pending result, saves, fills in the match settings
 * and loads the game scene, so the result is applied the next time the screen is shown. Matches
 * and players refer to each other only by integer IDs, which are resolved through two
 * dictionaries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DDExtensionMethods;

/// <summary>
/// Also serves match and player lookups by ID for the TournamentMatch objects, which receive this
/// controller in their constructors.
/// </summary>
public class TournamentController : MonoBehaviour
{
    [Header("Bracket Variables")]
    [SerializeField] private float _bracketHeight;
    [SerializeField] private float _bottomBracketStartHeight;
    [SerializeField] private float _upperBracketStartHeight;
    [SerializeField] private float _bracketWidth;
    [SerializeField] private Material _bracketMaterial;
    [SerializeField] private Material _winMaterial;
    [SerializeField] private Material _loseMaterial;
    [SerializeField] private Camera _bracketCamera;
    [Header("Tournament Player Variables")]
    [SerializeField] private Sprite[] _playerIcons;
    [SerializeField] private PlayerIconEntry[] _playerIconEntries;
    [SerializeField] private Sprite _backgroundIcon;
    [SerializeField] private Sprite _border;
    [SerializeField]
    [Header("Bracket Line Colors")] private Material _defaultLineColor;
    [SerializeField] private TournamentPlayerColors[] _tournamentPlayerColorsSets;
    private int _totalPlayers;
    private float _totalMatches;
    [Header("Tournament Variables")]

    [SerializeField] private int _rounds = 5;
    /// <summary>
    /// 1-based round counter. It is restored from saved data and set back to 1 by
    /// CreateNewTournament.
    /// </summary>
    private int _currentRound = 1;
    /// <summary>
    /// Human slots still to be placed by CreateTournamentPlayers. Each placement decrements it, so
    /// with the starting value of 1 the home slot of the first round-one match becomes the human.
    /// </summary>
    private int _humanPlayers = 1;
    private List<TournamentPlayer> _tournamentPlayers = new List<TournamentPlayer>();
    private string[] _playerNames = { "Player" };
    private string[] _cpuNames = { "Ace Bot", "Blaze Bot", "Comet Bot", "Dash Bot", "Echo Bot", "Flash Bot", "Gizmo Bot", "Hyper Bot", "Ion Bot", "Jet Bot", "Kilo Bot", "Laser Bot", "Mega Bot", "Nitro Bot", "Orbit Bot", "Pixel Bot" };
    private List<TournamentMatch> _matches = new List<TournamentMatch>();
    /// <summary>
    /// ID lookups behind GetMatch and GetTournamentPlayer, filled alongside _matches when building
    /// or loading. A duplicate ID makes Add throw.
    /// </summary>
    private Dictionary<int, TournamentMatch> _matchesDict = new Dictionary<int, TournamentMatch>();
    private Dictionary<int, TournamentPlayer> _playersDict = new Dictionary<int, TournamentPlayer>();
    [Header("Tournament Graphics")]
    [SerializeField] private Sprite _trophyGraphic;
    [SerializeField]
    public GameObject IconParticleGlow;
    [SerializeField]
    public GameObject IconParticleEffect;

    [Header("Components")]
    [SerializeField]
    private TournamentCamera _tournamentCamera;
    [SerializeField] private Sprite _activeMatchIcon;
    [SerializeField] private Sprite _inactiveMatchIcon;
    /// <summary>
    /// Set after the first ShowTournament, so loading, result handling and bracket building happen
    /// once per instance. Later calls only resume the counters.
    /// </summary>
    private bool _isInitialized = false;
    /// <summary>
    /// Prize point multiplier: the ad-data PointBoosterMultiplier while the Points booster is
    /// active, otherwise 1. Callers cast the product to int, so fractions are truncated; for
    /// example, 210 points with a 1.5 multiplier gives 315.
    /// </summary>
    private float PointBoosterBonusMultiplier
    {
        get
        {
            if (SingletonBase<BoosterManager>.Instance.GetActiveBooster() == Boosters.Points)
            {
                return SingletonBase<DDDatabase>.Instance.AdData.PointBoosterMultiplier;

            }
            else
            {
                return 1.0f;
            }
        }
    }

    public void ShowTournament()
    {
        Dictionary<string, int> _possibleBonusPointsMap = null;

        // Hold the "Sports" effects / counters when coming in to Tournament Page
        DDSportsEventManager.AddSportsEvent(DDSportsEvents.HoldCounters);
        if (_isInitialized == false)
        {
           var _playerDataObject = SingletonBase<GameManager>.Instance.PlayerData;
            _currentRound = _playerDataObject.tournamentRound;
            // A save counts only when the round is positive and both arrays hold more than one
            // entry; anything else starts a fresh tournament.
            if (_playerDataObject.tournamentRound > 0 && _playerDataObject.tournamentMatchData.Length > 1 && _playerDataObject.tournamentPlayerData.Length > 1)
            {
                LoadTournamentData(_playerDataObject.tournamentRound, _playerDataObject.tournamentMatchData, _playerDataObject.tournamentPlayerData);
                // StartRound stores P2Won before loading the game scene, so the pending value
                // reads as a loss unless it is changed before this screen returns. None means no
                // match result is waiting.
                switch ((TournamentMatchResult)_playerDataObject.pendingTournamentMatchResult)
                {
                    case TournamentMatchResult.None:
                        // Nothing to apply: rebuild the saved bracket and let the info counters
                        // animate again.
                        CreateTournamentBrackets();
                        DDSportsEventManager.AddSportsEvent(DDSportsEvents.ResumeCounters);
                        break;

                    case TournamentMatchResult.P1Won:
                        // Every won match adds one win, whether it was the final or an earlier
                        // round.
                        SingletonBase<TournamentRankManager>.Instance.UpdateWins(1);
                        TournamentPointsGainedDialog _pointsDialog = null;
                        // Winning round _rounds, the final, completes the tournament.
                        if (_currentRound >= _rounds)
                        {
                            DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RoundWon, _currentRound);
                            SingletonBase<TournamentRankManager>.Instance.UpdateTrophies(1);
                            SingletonBase<TournamentRankManager>.Instance.UpdateRankPoints(200);
                            SingletonBase<TournamentPrizeManager>.Instance.UpdatePoints((int)(1000 * PointBoosterBonusMultiplier));

                            TournamentWonDialog _wonDialog = SingletonBase<DialogManager>.Instance.GetDialog<TournamentWonDialog>();
                            _wonDialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("tournament_won_1"), SingletonBase<LocalizationManager>.Instance.GetString("tournament_won_2"));

                            _pointsDialog = SingletonBase<DialogManager>.Instance.GetDialog<TournamentPointsGainedDialog>();
                            _possibleBonusPointsMap = new Dictionary<string, int>();
                            int _tourName = 1000;
                            // The tournament_cleared line is whatever remains of 1000 after the
                            // other three lines, so the dialog lines add up to the 1000 points
                            // granted above. For round 5: 1000 - 10 - 50 - 450 = 490, and 10 + 50
                            // + 450 + 490 = 1000.
                            _tourName = _tourName - 10 - _currentRound * 10 - (((_currentRound * 100) - (_currentRound * 10)));
                            _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("base_points") , 10);
                            _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("round_bonus"), _currentRound * 10);
                            _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("victory_bonus"), (_currentRound * 100) - (_currentRound * 10));
                            _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("tournament_cleared"), _tourName);

                            // The booster line shows only the extra points above the unboosted
                            // total, for example 1500 - 1000 = 500 with a 1.5 multiplier.
                            if (PointBoosterBonusMultiplier > 1.0f)
                            {
                                _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("booster_bonus"), (int)(1000 * PointBoosterBonusMultiplier) - 1000);
                            }

                            _pointsDialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("star_points_gained"), _possibleBonusPointsMap, 200);

                            DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.TournamentWon, SingletonBase<TournamentRankManager>.Instance.GetLifetimeTrophies());

                            // Cleared before CreateNewTournament saves, so the win is not applied
                            // a second time when the screen is opened again.
                            _playerDataObject.pendingTournamentMatchResult = (int)TournamentMatchResult.None;
                            CreateNewTournament();
                        }
                        else
                        {
                            // Earlier round won. Winners for this round must be resolved while
                            // _currentRound still names it, before the counter moves on.
                            DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RoundWon, _currentRound);
                            ResolveWinnersForRound(_currentRound);
                            // Rank points are round * 20, e.g. 40 in round 2.
                            SingletonBase<TournamentRankManager>.Instance.UpdateRankPoints(_currentRound * 10 * 2);
                            // Prize points are 10 + round * 100. In round 2 that is 210, which
                            // matches the dialog's 10 base + 20 round + 180 victory lines.
                            SingletonBase<TournamentPrizeManager>.Instance.UpdatePoints((int)((10 + _currentRound * 100) * PointBoosterBonusMultiplier));
                            _pointsDialog = SingletonBase<DialogManager>.Instance.GetDialog<TournamentPointsGainedDialog>();

                            _possibleBonusPointsMap = new Dictionary<string, int>();
                            _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("base_points"), 10);
                            _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("round_bonus"), _currentRound * 10);
                            _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("victory_bonus"), (_currentRound * 100) - (_currentRound * 10));
                            if (PointBoosterBonusMultiplier > 1.0f)
                            {                                
                                 _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("booster_bonus"), (int)((10 + _currentRound * 100) * PointBoosterBonusMultiplier) - (10 + _currentRound * 100));
                             }
                            _pointsDialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("star_points_gained"), _possibleBonusPointsMap, (_currentRound * 10 * 2));
                            DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RoundStarted, _currentRound + 1);

                            // Incremented only after winners are resolved and the win event carries the
                            // finished round's number. The save then stores the new round with the
                            // pending result cleared.
                            _currentRound = _currentRound + 1;
                            _playerDataObject.pendingTournamentMatchResult = (int)TournamentMatchResult.None;
                            SaveTournament();
                            // Adds a new bracket object built from the updated matches.
                            CreateTournamentBrackets();
                        }
                        break;

                    // Loss: no rank points, and prize points of 10 + round * 10 (40 in round 3,
                    // shown as 10 base + 30 round). A new tournament then replaces the old one.
                    case TournamentMatchResult.P2Won:
                        DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RoundLost, _currentRound);

                        SingletonBase<TournamentRankManager>.Instance.UpdateRankPoints(0);
                        SingletonBase<TournamentPrizeManager>.Instance.UpdatePoints((int)((10 + _currentRound * 10) * PointBoosterBonusMultiplier));

                        _pointsDialog = SingletonBase<DialogManager>.Instance.GetDialog<TournamentPointsGainedDialog>();

                        _possibleBonusPointsMap = new Dictionary<string, int>();
                        _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("base_points"), 10);
                        _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("round_bonus"), _currentRound * 10);
                        if (PointBoosterBonusMultiplier > 1.0f)
                        {
                            _possibleBonusPointsMap.Add(SingletonBase<LocalizationManager>.Instance.GetString("booster_bonus"), (int)((10 + _currentRound * 10) * PointBoosterBonusMultiplier) - (10 + _currentRound * 10));
                        }
                        _pointsDialog.Show(SingletonBase<LocalizationManager>.Instance.GetString("star_points_gained"), _possibleBonusPointsMap, 0);

                        CreateNewTournament();
                        break;
                }

                // Every restore branch ends here: path visuals are refreshed, then every player
                // who lost a match is dimmed. The P1Won and P2Won branches leave the counters
                // held.
                UpdateVisuals();
                DimLosingPlayers();
            }
            else
            {
                // No usable save, so start fresh.
                CreateNewTournament();
                UpdateVisuals();
                DDSportsEventManager.AddSportsEvent(DDSportsEvents.ResumeCounters);
            }
            // Persists the result handling, including the cleared pending result, before the
            // screen is marked initialized.
            SingletonBase<GameManager>.Instance.SaveGame();
            _isInitialized = true;
        }
        else
        {
            DDSportsEventManager.AddSportsEvent(DDSportsEvents.ResumeCounters);
        }
            
        _tournamentCamera.AnimateTournamentCameraIN();
        
        // CPU difficulty falls as rounds advance and season trophies grow: 2000 - round / 5 * 1000
        // - trophies * 25, floored at 0. Round 1 with 2 trophies gives 2000 - 200 - 50 = 1750, and
        // round 5 with none gives 1000. The division is done in float, so round 2 subtracts 400
        // rather than 0.
        SingletonBase<GameManager>.Instance.PlayerData.AIDifficultyTournament = (int)(2000f - _currentRound / 5.0f * 1000f) - SingletonBase<TournamentRankManager>.Instance.GetSeasonTrophies() * 25;
        if (SingletonBase<GameManager>.Instance.PlayerData.AIDifficultyTournament < 0) SingletonBase<GameManager>.Instance.PlayerData.AIDifficultyTournament = 0;
    }

    public void HideTournament()
    {
        _tournamentCamera.AnimateTournamentCameraOUT();
    }

    /// <summary>
    /// Sets up and launches the human's next match. Player one is the human and player two is the
    /// AI, wearing skins that match the current opponent's icon entry. The level is fixed per
    /// round.
    /// </summary>
    public void StartRound()
    {
        var _levelIDArray = new LevelID[] { LevelID.soccerfield, LevelID.gap, LevelID.playfield, LevelID.pinball,
                LevelID.bumperfields, LevelID.goggles, LevelID.tunnel, LevelID.infinity, LevelID.platform};
        //level and view is randomized at this point
        SingletonBase<GameManager>.Instance.selectedGameMode = Utils.GameMode.Tournament;
        var _matchSettings = SingletonBase<GameManager>.Instance.matchSettings;
        _matchSettings.gameMode = Utils.GameMode.Tournament;
        _matchSettings.level = (int)_levelIDArray[UnityEngine.Random.Range(0, _levelIDArray.Length -1)];
        _matchSettings.p1Car = 5; //formula car 
        _matchSettings.p2Car = 5;
        _matchSettings.ballScale = 1.0f; 
        _matchSettings.p1AIOn = false;
        _matchSettings.p2AIOn = true;
        // All three skin names are the opponent's SkinID plus the formula car name plus "Skin"; a
        // prefix of "Red" gives "RedformulaSkin".
        var _aiBodyPrefix = GetAISkin();
        _matchSettings.aiSkinBody = _aiBodyPrefix + CarID.formula.ToString() + "Skin";
        _matchSettings.aiSkinHelmet = _aiBodyPrefix + CarID.formula.ToString() + "Skin";
        _matchSettings.aiSkinTyre = _aiBodyPrefix + CarID.formula.ToString() + "Skin"; 

        // Rounds 1 to 5 each have a fixed level, and any other round falls back to tunnel.
        switch (_currentRound)
        {
            case 1: _matchSettings.level = (int)LevelID.tunnel; break;
            case 2: _matchSettings.level = (int)LevelID.sinewave; break;
            case 3: _matchSettings.level = (int)LevelID.halfpipe; break;
            case 4: _matchSettings.level = (int)LevelID.ramps; break;
            case 5: _matchSettings.level = (int)LevelID.blackhole; break;
            default: _matchSettings.level = (int)LevelID.tunnel; break;
        }

        // Ensure no other settings are on
        if (PlayerPrefs.GetInt("RandomObjectsEnabled") > 0) PlayerPrefs.SetInt("RandomObjectsEnabled", MiscBoolean.False);
        // Continuous matches are switched on only when the stored value is negative. The other two
        // options are turned off whenever their stored value is positive.
        if (PlayerPrefs.GetInt("ContinousMatchesEnabled") < 0) PlayerPrefs.SetInt("ContinousMatchesEnabled", MiscBoolean.True);
        if (PlayerPrefs.GetInt("SpecialBallsEnabled") > 0) PlayerPrefs.SetInt("SpecialBallsEnabled", MiscBoolean.False);

        // Log analytic Event
        SingletonBase<AnalyticsManager>.Instance.LogEventCustom(AnalyticsManager.SportsCustomEventType.StartSuperSoccerTournament1P, new Dictionary<string, string> { { "level", "Random" } });

        SingletonBase<GameManager>.Instance.PlayerData.pendingTournamentMatchResult = (int)TournamentMatchResult.P2Won; //In the beginning player LOSES
        // Saving here keeps the stored result a loss unless it is changed before the screen is
        // shown again.
        SaveTournament();
        SingletonBase<SceneController>.Instance.LoadScene("Game");
    }

    /// <summary>
    /// Returns the skin prefix for the human's current opponent. It finds the first human in
    /// _playersDict, then the first match containing that human with no winner, and reads the other
    /// player's icon entry SkinID. It returns "Red" when there is no human.
    /// </summary>
    private string GetAISkin()
    {
        string s = "Red";
        TournamentPlayer _player = null;
        foreach (var p in _playersDict)
        {
            if (p.Value.PlayerType == TournamentPlayerType.Human)
            {
                _player = p.Value;
                break;
            }
        }
        if (_player == null) return s;

        TournamentPlayer _opponent = null;

        for (int i = 0; i < _matches.Count; i++)
        {
            if (_matches[i].HomePlayer == _player.TournamentPlayerID || _matches[i].AwayPlayer == _player.TournamentPlayerID)
            {
                // Matches the human already won have a winner set, so Winner -1 picks out the
                // pending one.
                if (_matches[i].Winner == -1)
                {                   
                    TournamentPlayer _hp = _playersDict[_matches[i].HomePlayer];
                    TournamentPlayer _hp2 = _playersDict[_matches[i].AwayPlayer];
                    if (_hp.PlayerType == TournamentPlayerType.Human)
                        _opponent = _hp2;
                    else _opponent = _hp;

                    break;                    
                }
               
            }

        }
        s = _playerIconEntries[_opponent.PlayerIconID].SkinID;
        return s;
    }
    /// <summary>
    /// Resets all tournament state and builds a new run. Matches must exist before players, because
    /// CreateTournamentPlayers fills round-one matches, and both must exist before the bracket is
    /// drawn and saved. It also resets LastChanceUsed and hides booster popups.
    /// </summary>
    private void CreateNewTournament()
    {
        SingletonBase<GameManager>.Instance.PlayerData.pendingTournamentMatchResult = (int)TournamentMatchResult.None;
        _tournamentPlayers.Clear();
        _playersDict.Clear();
        _matches.Clear();
        _matchesDict.Clear();
        _currentRound = 1;
        SingletonBase<GameManager>.Instance.PlayerData.LastChanceUsed = 0;
        SingletonBase<BoosterManager>.Instance.ShowBoosterPopups(false);
        CreateMatches();
        CreateTournamentPlayers();
        CreateTournamentBrackets();
        SaveTournament();
        DDSportsEventManager.AddSportsEvent(DDSportsTournamentEvents.RoundStarted, _currentRound);
    }

    /// <summary>
    /// Asks every BracketPath under this object to refresh itself.
    /// </summary>
    private void UpdateVisuals()
    {
        var _paths = GetComponentsInChildren<BracketPath>();
        for (int i = 0; i < _paths.Length; i++)
        {
            _paths[i].UpdateVisuals();
        }
    }

    /// <summary>
    /// Rebuilds matches and players from the saved arrays. It appends to the lists and dictionaries
    /// without clearing them, so it relies on running before anything has filled them. Icons,
    /// background, border and colour set are looked up again from the saved IDs.
    /// </summary>
    private void LoadTournamentData(int round, TournamentMatchData[] matchData, TournamentPlayerData[] playerData)
    {

        _currentRound = round;

        //Load Match Data
        for (int i = 0; i < matchData.Length; i++)
        {
            TournamentMatchData _matchData = matchData[i];           
            TournamentMatch _match = new TournamentMatch(_matchData.MatchID, _matchData.Round, _matchData.NextMatch, _matchData.LeftQualifyingMatch, _matchData.RightQualifyingMatch, _matchData.HomePlayer, _matchData.AwayPlayer, _matchData.Winner, this);
            _matches.Add(_match);
            _matchesDict.Add(_match.MatchID, _match);
        }

        //Load Player Data
        for (int i = 0; i < playerData.Length; i++)
        {
            TournamentPlayerData _playerData = playerData[i];       
            Sprite _icon = GetPlayerIcon((TournamentPlayerType)_playerData.TournamentPlayerType, _playerData.PlayerIconID);
            Sprite _bgIcon = GetBackgroundIcon();
            Sprite _border = GetBorder();
            TournamentPlayer _player = new TournamentPlayer(_playerData.TournamentPlayerID, _playerData.TournamentPlayerName, (TournamentPlayerType)_playerData.TournamentPlayerType, _icon, _playerData.PlayerIconID, _bgIcon, _border, GetTournamentPlayerColorSet(_playerData.PlayerColorID), _playerData.PlayerColorID);
            _playersDict.Add(_player.TournamentPlayerID, _player);
        }
    }

    /// <summary>
    /// Builds the bracket top-down. The final (ID 0, round _rounds, no next match) goes first, then
    /// CreateMatch adds its qualifiers recursively, and only after that are all matches indexed by
    /// ID.
    /// </summary>
    private void CreateMatches()
    {
        TournamentMatch _finalMatch = new TournamentMatch(0, _rounds, -1, -1, -1, -1, -1, -1, this);
        _matches.Add(_finalMatch);
        CreateMatch(new TournamentMatch[] { _finalMatch }, 1, _rounds - 1);

        for (int i = 0; i < _matches.Count; i++)
        {
            _matchesDict.Add(_matches[i].MatchID, _matches[i]);
        }
    }

    /// <summary>
    /// Creates two qualifying matches per parent, linking them through the parent's Left and Right
    /// qualifying IDs and their NextMatch, then recurses one round lower until round 1. IDs run
    /// breadth-first: with _rounds 5, round 4 gets 1–2, round 3 gets 3–6, round 2 gets 7–14 and
    /// round 1 gets 15–30, and each parent's children are consecutive.
    /// </summary>
    private void CreateMatch(TournamentMatch[] parentMatches, int matchID, int round)
    {
        List<TournamentMatch> _parentMatches = new List<TournamentMatch>();

        for (int i = 0; i < parentMatches.Length; i++)
        {
            TournamentMatch _parentMatch = parentMatches[i];
            TournamentMatch _match1 = new TournamentMatch(matchID, round, _parentMatch.MatchID, -1, -1, -1, -1, -1, this);
            TournamentMatch _match2 = new TournamentMatch(matchID + 1, round, _parentMatch.MatchID, -1, -1, -1, -1, -1, this);          
            _parentMatch.LeftQualifyingMatch = _match1.MatchID;
            _parentMatch.RightQualifyingMatch = _match2.MatchID;
            _parentMatches.Add(_match1);
            _parentMatches.Add(_match2);
            _matches.Add(_match1);
            _matches.Add(_match2);
            // matchID is a local copy. Passing its advanced value to the next level keeps IDs from
            // repeating.
            matchID = matchID + 2;
        }

        if (round > 1)
        {
            CreateMatch(_parentMatches.ToArray(), matchID, round - 1);
        }
    }

    /// <summary>
    /// Fills each round-one match with a home and an away player, numbering players 0, 1, 2… in
    /// match order, so round-one match i holds players 2i and 2i+1. Humans use icon 0 and colour
    /// set 0. CPUs get a random icon entry, an independently drawn name (so names can repeat) and
    /// colour set 1.
    /// </summary>
    private void CreateTournamentPlayers()
    {
        // This local shadows the _matches field and holds only the round-one matches.
        TournamentMatch[] _matches = GetMatchesForTheRound(1);
        int _playerID = 0;

        for (int i = 0; i < _matches.Length; i++)
        {
            TournamentMatch _match = _matches[i];

            TournamentPlayer _player1;
            if (_humanPlayers > 0) 
            {
                int _iconID = 0;
                int _colorSetID = 0;
                _player1 = new TournamentPlayer(_playerID, _playerNames[0], TournamentPlayerType.Human, _playerIcons[_iconID], _iconID, GetBackgroundIcon(), GetBorder(), _tournamentPlayerColorsSets[_colorSetID], _colorSetID);
                _humanPlayers = _humanPlayers - 1;
                _playerID = _playerID + 1;                
            }
            else
            {
                int _icon = UnityEngine.Random.Range(0, _playerIconEntries.Length);
                int _colorSet = 1;

                _player1 = new TournamentPlayer(_playerID, _cpuNames[UnityEngine.Random.Range(0, _cpuNames.Length)], TournamentPlayerType.CPU, _playerIconEntries[_icon].PlayerIcon, _icon, GetBackgroundIcon(), GetBorder(), _tournamentPlayerColorsSets[_colorSet], _colorSet);
                _playerID = _playerID + 1;
            }

            TournamentPlayer _player2;

            if (_humanPlayers > 0)
            {
                int _iconID = 0;
                int _colorSetID = 0;
                _player2 = new TournamentPlayer(_playerID, _playerNames[0], TournamentPlayerType.Human, _playerIcons[_iconID], _iconID, GetBackgroundIcon(), GetBorder(), _tournamentPlayerColorsSets[_colorSetID], _colorSetID);
                _humanPlayers = _humanPlayers - 1;
                _playerID = _playerID + 1;
            }
            else
            {
                int _icon = UnityEngine.Random.Range(0, _playerIconEntries.Length);
                int _colorSet = 1;

                _player2 = new TournamentPlayer(_playerID, _cpuNames[UnityEngine.Random.Range(0, _cpuNames.Length)], TournamentPlayerType.CPU, _playerIconEntries[_icon].PlayerIcon, _icon, GetBackgroundIcon(), GetBorder(), _tournamentPlayerColorsSets[_colorSet], _colorSet);
                _playerID = _playerID + 1;
            }

            _match.HomePlayer = _player1.TournamentPlayerID;
            _match.AwayPlayer = _player2.TournamentPlayerID;
            _playersDict.Add(_player1.TournamentPlayerID, _player1);
            _playersDict.Add(_player2.TournamentPlayerID, _player2);
        }
    }

    /// <summary>
    /// Creates a new "bracket" child object with a TournamentBracket built from the current
    /// matches. The particle effect fields are handed to the bracket and then replaced by what
    /// GetEffect1 and GetEffect2 return, so later brackets receive those objects.
    /// </summary>
    private void CreateTournamentBrackets()
    {
        GameObject _bracketContainer = new GameObject("bracket");
        _bracketContainer.transform.parent = transform;
        TournamentBracket _bracket = _bracketContainer.AddComponent<TournamentBracket>();
        _bracket.SetPlayerEffects(IconParticleGlow, IconParticleEffect);
        _bracket.InitBracket(_matches.ToArray(), _bracketMaterial, _activeMatchIcon, _inactiveMatchIcon, _bracketCamera, _trophyGraphic);
        IconParticleEffect = _bracket.GetEffect1();
        IconParticleGlow = _bracket.GetEffect2();
    }

    /// <summary>
    /// Sets a winner for each match of the given round. A match with a human is always won by the
    /// human, and a CPU pair is decided by a 50/50 draw. Matches missing a player get no winner.
    /// Each match's next match is then asked to update its players; the final's NextMatch is -1, so
    /// GetMatch returns null and that step is skipped.
    /// </summary>
    private void ResolveWinnersForRound(int round)
    {

        // Local list shadows the field; this._matches is the full match list.
        List<TournamentMatch> _matches = new List<TournamentMatch>();

        for (int i = 0; i < this._matches.Count; i++)
        {
            if (this._matches[i].Round == round)
            {
                _matches.Add(this._matches[i]);
            }
        }

        for (int i = 0; i < _matches.Count; i++)
        {
            TournamentMatch _match = _matches[i];
            TournamentPlayer _player1 = GetTournamentPlayer(_match.HomePlayer);
            TournamentPlayer _player2 = GetTournamentPlayer(_match.AwayPlayer);
            TournamentMatch _nextMatch = GetMatch(_match.NextMatch);

            if (_player1 != null && _player2 != null)
            {
                if (_player1.PlayerType == TournamentPlayerType.Human)
                {
                    _match.Winner = _player1.TournamentPlayerID;
                }
                else if (_player2.PlayerType == TournamentPlayerType.Human)
                {
                    _match.Winner = _player2.TournamentPlayerID;
                }
                else
                {
                    float _random = UnityEngine.Random.Range(0f, 1f);
                    _match.Winner = _random < 0.5f ? _player1.TournamentPlayerID : _player2.TournamentPlayerID;
                }
            }

            if (_nextMatch != null)
            {
                _nextMatch.UpdateMatchPlayers();
            }
        }
    }

    /// <summary>
    /// Collects every loser ID, ignoring -1 from matches that have no loser, and the set drops
    /// duplicates. Each icon whose player lost is dimmed, and every path receives the full list of
    /// losers.
    /// </summary>
    private void DimLosingPlayers()
    {
        HashSet<int> _playerIDs = new HashSet<int>();

        for (int i = 0; i < _matches.Count; i++)
        {
            int _playerID = _matches[i].GetLoser();
            if (_playerID > -1)
            {
                _playerIDs.Add(_playerID);
            }
        }

        int[] _playerIDarr = new int[_playerIDs.Count];
        _playerIDs.CopyTo(_playerIDarr);

        TournamentPlayerIcon[] _icons = GetComponentsInChildren<TournamentPlayerIcon>();
        for (int i = 0; i < _icons.Length; i++)
        {          
            for (int j = 0; j < _playerIDarr.Length; j++)
            {
                if (_icons[i].TournamentPlayerID == _playerIDarr[j])
                {
                    _icons[i].DimIcon();
                    break;
                }
            }
        }

        BracketPath[] _paths = GetComponentsInChildren<BracketPath>();
        for (int i = 0; i < _paths.Length; i++)
        {        
            _paths[i].DimPath(_playerIDarr);
        }
    }

    /// <summary>
    /// Debug helper that logs every match in orange through the ToColored extension. The overload
    /// below logs only one round and ends with an empty line.
    /// </summary>
    private void PrintMatchesToConsole()
    {
        for (int i = 0; i < _matches.Count; i++)
        {
            Debug.Log(_matches[i].ToString().ToColored("orange"));
        }
    }

    private void PrintMatchesToConsole(int round)
    {
        List<TournamentMatch> _matches = new List<TournamentMatch>();

        for (int i = 0; i < this._matches.Count; i++)
        {
            if (round == this._matches[i].Round)
            {
                _matches.Add(this._matches[i]);
            }
        }

        for (int i = 0; i < _matches.Count; i++)
        {
            Debug.Log(_matches[i].ToString().ToColored("orange"));
        }

        Debug.Log(string.Empty);
    }

    /// <summary>
    /// Returns one round's matches in list order, or an empty array when the round has none.
    /// </summary>
    private TournamentMatch[] GetMatchesForTheRound(int round)
    {
        List<TournamentMatch> _matches = new List<TournamentMatch>();

        for (int i = 0; i < this._matches.Count; i++)
        {
            if (round == this._matches[i].Round)
            {
                _matches.Add(this._matches[i]);
            }
        }

        return _matches.ToArray();
    }

    /// <summary>
    /// Returns null for unknown IDs, including the -1 of an empty slot, so callers must check.
    /// </summary>
    public TournamentPlayer GetTournamentPlayer(int playerID)
    {
        if (_playersDict.ContainsKey(playerID))
        {
            return _playersDict[playerID];
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// Returns null for unknown IDs, such as the final's NextMatch of -1.
    /// </summary>
    public TournamentMatch GetMatch(int matchID)
    {
        if (_matchesDict.ContainsKey(matchID))
        {
            return _matchesDict[matchID];
        }
        else
        {
            return null;
        }
    }

    public Sprite GetBorder()
    {
        return _border;
    }

    public Sprite GetBackgroundIcon()
    {
        return _backgroundIcon;
    }

    /// <summary>
    /// Humans always get the first sprite in _playerIcons. CPUs index _playerIconEntries by their
    /// stored icon ID, which CreateTournamentPlayers draws from that array's range.
    /// </summary>
    public Sprite GetPlayerIcon(TournamentPlayerType playerType, int iconID)
    {      
           if (playerType == TournamentPlayerType.Human)
           {
               return _playerIcons[0];
           }
           return _playerIconEntries[iconID].PlayerIcon;       
    }

    public int GetRandomPlayerIconID()
    {
        return UnityEngine.Random.Range(0, _playerIcons.Length - 1);
    }

    /// <summary>
    /// Indexes the colour sets directly, so an ID outside the array throws. The IDs assigned in
    /// this class are 0 and 1.
    /// </summary>
    public TournamentPlayerColors GetTournamentPlayerColorSet(int colorSetID)
    {
        return _tournamentPlayerColorsSets[colorSetID];
    }

    public delegate void DoOnTournamentBracketsUpdate(TournamentMatch[] matches);
    /// <summary>
    /// Starts with an empty handler so the event can be raised without a null check.
    /// </summary>
    public static event DoOnTournamentBracketsUpdate OnTournamentBracketsUpdated = delegate (TournamentMatch[] matches) { };

    /// <summary>
    /// Converts each live match into a TournamentMatchData for saving; LoadTournamentData turns
    /// these back into matches.
    /// </summary>
    public TournamentMatchData[] GetTournamentMatchData()
    {
        List<TournamentMatchData> _tournamentMatchData = new List<TournamentMatchData>(_matches.Count);
        
        for (int i = 0; i < _matches.Count; i++)
        {
            TournamentMatch _match = _matches[i];
            TournamentMatchData _matchData = new TournamentMatchData(_match.MatchID, _match.NextMatch, _match.LeftQualifyingMatch, _match.RightQualifyingMatch, _match.Round, _match.HomePlayer, _match.AwayPlayer, _match.Winner);
            _tournamentMatchData.Add(_matchData);
        }

        return _tournamentMatchData.ToArray();
    }

    /// <summary>
    /// Players are written in the dictionary's enumeration order. The loader keys them by ID, so
    /// the order does not matter there.
    /// </summary>
    public TournamentPlayerData[] GetTournamentPlayerData()
    {
        List<TournamentPlayerData> _tournamentPlayerData = new List<TournamentPlayerData>(_playersDict.Count);

        var enumerator = _playersDict.Keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
            TournamentPlayer _player = _playersDict[enumerator.Current];
            TournamentPlayerData _playerData = new TournamentPlayerData(_player.TournamentPlayerID, _player.PlayerName, (int)_player.PlayerType, _player.PlayerIconID, _player.PlayerColorSetID);
            _tournamentPlayerData.Add(_playerData);
        }

        return _tournamentPlayerData.ToArray();
    }

    /// <summary>
    /// Writes the round, matches and players into the GameManager player data and persists it. It
    /// runs after every change that must survive a scene load.
    /// </summary>
    public void SaveTournament()
    {
        var _playerDataObject = SingletonBase<GameManager>.Instance.PlayerData;
        _playerDataObject.tournamentRound = _currentRound;
        _playerDataObject.tournamentMatchData = GetTournamentMatchData();
        _playerDataObject.tournamentPlayerData = GetTournamentPlayerData();
        SingletonBase<GameManager>.Instance.SaveGame();
    }

    public int RoundNumber()
    {
        return _currentRound;
    }
}
