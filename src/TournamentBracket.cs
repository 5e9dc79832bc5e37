/*
 * Draws one tournament bracket under the TournamentController it is created for. InitBracket lays
 * the matches out left to right by round: round-one players stand in a column on the left, each
 * match sits to the right of its two feeders, halfway between them in height, and the trophy stands
 * right of the final. Every match gets a child with a BracketPath whose left and right
 * LineRenderers run from the home and away feeders to the match; every round-one player gets a
 * TournamentPlayerIcon. The player effects handed in through SetPlayerEffects are copied onto the
 * human player's current spot, and GetEffect1/GetEffect2 return those copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class TournamentBracket : MonoBehaviour
{
	[SerializeField] private float _columnWidth = 3f;
	[SerializeField] private float _rowHeight = 1.5f;

	private GameObject _playerGlow;
	private GameObject _playerEffect;
	private GameObject _effect1;
	private GameObject _effect2;

	private TournamentController _tournament;
	private Dictionary<int, TournamentMatch> _matchesByID = new Dictionary<int, TournamentMatch>();
	private Dictionary<int, Vector3> _matchPositions = new Dictionary<int, Vector3>();
	private Dictionary<int, Vector3> _playerPositions = new Dictionary<int, Vector3>();

	public void SetPlayerEffects(GameObject glow, GameObject effect)
	{
		_playerGlow = glow;
		_playerEffect = effect;
	}

	/// <summary>
	/// The copy of the effect object (second argument of SetPlayerEffects), or null without one.
	/// </summary>
	public GameObject GetEffect1()
	{
		return _effect1;
	}

	/// <summary>
	/// The copy of the glow object (first argument of SetPlayerEffects), or null without one.
	/// </summary>
	public GameObject GetEffect2()
	{
		return _effect2;
	}

	public void InitBracket(TournamentMatch[] matches, Material bracketMaterial, Sprite activeIcon, Sprite inactiveIcon, Camera bracketCamera, Sprite trophy)
	{
		_tournament = GetComponentInParent<TournamentController>();
		_matchesByID.Clear();
		_matchPositions.Clear();
		_playerPositions.Clear();

		int rounds = 0;
		TournamentMatch final = null;
		for (int i = 0; i < matches.Length; i++)
		{
			_matchesByID[matches[i].MatchID] = matches[i];
			if (matches[i].Round > rounds)
			{
				rounds = matches[i].Round;
			}
			if (matches[i].NextMatch < 0)
			{
				final = matches[i];
			}
		}

		if (final == null)
		{
			return;
		}

		// Round-one slots are numbered top to bottom in bracket order, so walking the tree from the
		// final visits them in the order they are drawn.
		int slot = 0;
		PlaceMatch(final, ref slot);
		float halfHeight = (slot - 1) * _rowHeight * 0.5f;

		// Centre the bracket vertically on this object.
		List<int> ids = new List<int>(_matchPositions.Keys);
		foreach (int id in ids)
		{
			_matchPositions[id] = _matchPositions[id] + new Vector3(0f, halfHeight, 0f);
		}
		List<int> playerIDs = new List<int>(_playerPositions.Keys);
		foreach (int id in playerIDs)
		{
			_playerPositions[id] = _playerPositions[id] + new Vector3(0f, halfHeight, 0f);
		}

		for (int i = 0; i < matches.Length; i++)
		{
			CreatePath(matches[i], bracketMaterial, activeIcon, inactiveIcon);
		}

		foreach (KeyValuePair<int, Vector3> player in _playerPositions)
		{
			CreatePlayerIcon(player.Key, player.Value);
		}

		if (trophy != null)
		{
			GameObject trophyGO = new GameObject("trophy");
			trophyGO.transform.SetParent(transform, false);
			trophyGO.transform.localPosition = _matchPositions[final.MatchID] + new Vector3(_columnWidth, 0f, 0f);
			trophyGO.layer = LayerMask.NameToLayer("Tournament");
			SpriteRenderer trophyRenderer = trophyGO.AddComponent<SpriteRenderer>();
			trophyRenderer.sprite = trophy;
			trophyRenderer.sortingLayerName = "UIEffects";
		}

		if (bracketCamera != null)
		{
			// Fits the whole bracket, player column to trophy, into the camera's view height.
			bracketCamera.orthographicSize = Mathf.Max(halfHeight + _rowHeight, 1f);
		}

		PlaceEffects();
	}

	/// <summary>
	/// Gives the match and its feeders their local positions, recursing down to round one.
	/// </summary>
	private Vector3 PlaceMatch(TournamentMatch match, ref int slot)
	{
		Vector3 home;
		Vector3 away;
		TournamentMatch left = GetMatch(match.LeftQualifyingMatch);
		TournamentMatch right = GetMatch(match.RightQualifyingMatch);

		if (left != null)
		{
			home = PlaceMatch(left, ref slot);
		}
		else
		{
			home = SlotPosition(slot++);
			if (match.HomePlayer > -1)
			{
				_playerPositions[match.HomePlayer] = home;
			}
		}

		if (right != null)
		{
			away = PlaceMatch(right, ref slot);
		}
		else
		{
			away = SlotPosition(slot++);
			if (match.AwayPlayer > -1)
			{
				_playerPositions[match.AwayPlayer] = away;
			}
		}

		Vector3 position = new Vector3(match.Round * _columnWidth, (home.y + away.y) * 0.5f, 0f);
		_matchPositions[match.MatchID] = position;
		return position;
	}

	private Vector3 SlotPosition(int slot)
	{
		return new Vector3(0f, -slot * _rowHeight, 0f);
	}

	private TournamentMatch GetMatch(int matchID)
	{
		TournamentMatch match;
		if (_matchesByID.TryGetValue(matchID, out match))
		{
			return match;
		}
		return null;
	}

	private Vector3 FeederPosition(int qualifyingMatch, int player, Vector3 fallback)
	{
		if (_matchPositions.ContainsKey(qualifyingMatch))
		{
			return _matchPositions[qualifyingMatch];
		}
		if (_playerPositions.ContainsKey(player))
		{
			return _playerPositions[player];
		}
		return fallback;
	}

	private void CreatePath(TournamentMatch match, Material bracketMaterial, Sprite activeIcon, Sprite inactiveIcon)
	{
		Vector3 end = _matchPositions[match.MatchID];
		Vector3 home = FeederPosition(match.LeftQualifyingMatch, match.HomePlayer, end + new Vector3(-_columnWidth, _rowHeight, 0f));
		Vector3 away = FeederPosition(match.RightQualifyingMatch, match.AwayPlayer, end + new Vector3(-_columnWidth, -_rowHeight, 0f));

		GameObject pathGO = new GameObject("match" + match.MatchID);
		pathGO.transform.SetParent(transform, false);
		pathGO.layer = LayerMask.NameToLayer("Tournament");

		BracketPath path = pathGO.AddComponent<BracketPath>();
		path.MatchID = match.MatchID;
		path.Match = match;
		path.ActiveIcon = activeIcon;
		path.InactiveIcon = inactiveIcon;
		path.LeftPath = CreateLine(pathGO.transform, "left", home, end, bracketMaterial);
		path.RightPath = CreateLine(pathGO.transform, "right", away, end, bracketMaterial);
	}

	/// <summary>
	/// A three-point elbow: across from the feeder to the match's column, then up or down to it.
	/// </summary>
	private LineRenderer CreateLine(Transform parent, string name, Vector3 from, Vector3 to, Material material)
	{
		GameObject lineGO = new GameObject(name);
		lineGO.transform.SetParent(parent, false);
		lineGO.layer = LayerMask.NameToLayer("Tournament");

		LineRenderer line = lineGO.AddComponent<LineRenderer>();
		line.positionCount = 3;
		line.SetPositions(new Vector3[] { from, new Vector3(to.x, from.y, 0f), to });
		line.material = material;
		return line;
	}

	private void CreatePlayerIcon(int playerID, Vector3 position)
	{
		TournamentPlayer player = _tournament != null ? _tournament.GetTournamentPlayer(playerID) : null;

		GameObject iconGO = new GameObject("player" + playerID);
		iconGO.transform.SetParent(transform, false);
		iconGO.transform.localPosition = position;
		iconGO.layer = LayerMask.NameToLayer("Tournament");

		TournamentPlayerIcon icon = iconGO.AddComponent<TournamentPlayerIcon>();
		icon.TournamentPlayerID = playerID;

		if (player != null)
		{
			AddSprite(iconGO.transform, "background", player.BackgroundIcon, 0);
			AddSprite(iconGO.transform, "icon", player.PlayerIcon, 1);
			AddSprite(iconGO.transform, "border", player.Border, 2);
		}
	}

	private void AddSprite(Transform parent, string name, Sprite sprite, int order)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.layer = LayerMask.NameToLayer("Tournament");
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		renderer.sprite = sprite;
		renderer.sortingLayerName = "UIEffects";
		renderer.sortingOrder = order;
	}

	/// <summary>
	/// The human stands where they have got to: the latest match they play in, or their round-one
	/// slot when they have played none.
	/// </summary>
	private void PlaceEffects()
	{
		if (_tournament == null)
		{
			return;
		}

		int human = -1;
		foreach (int playerID in _playerPositions.Keys)
		{
			TournamentPlayer player = _tournament.GetTournamentPlayer(playerID);
			if (player != null && player.PlayerType == TournamentPlayerType.Human)
			{
				human = playerID;
				break;
			}
		}
		if (human < 0)
		{
			return;
		}

		Vector3 position = _playerPositions[human];
		int latestRound = 0;
		foreach (TournamentMatch match in _matchesByID.Values)
		{
			if ((match.HomePlayer == human || match.AwayPlayer == human) && match.Round > latestRound && match.Round > 1)
			{
				latestRound = match.Round;
				position = _matchPositions[match.MatchID];
			}
		}

		if (_playerEffect != null)
		{
			_effect1 = Instantiate(_playerEffect, transform);
			_effect1.transform.localPosition = position;
		}
		if (_playerGlow != null)
		{
			_effect2 = Instantiate(_playerGlow, transform);
			_effect2.transform.localPosition = position;
		}
	}
}
