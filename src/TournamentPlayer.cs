/*
 * One player of the bracket tournament as the screen knows it: id, name, human or CPU, the icon
 * sprites and the colour set. The ids of the icon and the colour set are kept too, since only those
 * are saved (TournamentPlayerData) and the sprites are looked up again on load.
 */
using UnityEngine;

public class TournamentPlayer
{
	private int _tournamentPlayerID;
	private string _playerName;
	private TournamentPlayerType _playerType;
	private Sprite _playerIcon;
	private int _playerIconID;
	private Sprite _backgroundIcon;
	private Sprite _border;
	private TournamentPlayerColors _playerColors;
	private int _playerColorSetID;

	public TournamentPlayer(int tournamentPlayerID, string playerName, TournamentPlayerType playerType, Sprite playerIcon, int playerIconID, Sprite backgroundIcon, Sprite border, TournamentPlayerColors playerColors, int playerColorSetID)
	{
		_tournamentPlayerID = tournamentPlayerID;
		_playerName = playerName;
		_playerType = playerType;
		_playerIcon = playerIcon;
		_playerIconID = playerIconID;
		_backgroundIcon = backgroundIcon;
		_border = border;
		_playerColors = playerColors;
		_playerColorSetID = playerColorSetID;
	}

	public int TournamentPlayerID
	{
		get { return _tournamentPlayerID; }
	}

	public string PlayerName
	{
		get { return _playerName; }
	}

	public TournamentPlayerType PlayerType
	{
		get { return _playerType; }
	}

	public Sprite PlayerIcon
	{
		get { return _playerIcon; }
	}

	public int PlayerIconID
	{
		get { return _playerIconID; }
	}

	public Sprite BackgroundIcon
	{
		get { return _backgroundIcon; }
	}

	public Sprite Border
	{
		get { return _border; }
	}

	public TournamentPlayerColors PlayerColors
	{
		get { return _playerColors; }
	}

	public int PlayerColorSetID
	{
		get { return _playerColorSetID; }
	}
}
