/*
 * The picture of one player on the tournament bracket: the player's icon with its background and
 * border sprites as children. TournamentController finds these by player id and dims the ones whose
 * player has been knocked out.
 */
using UnityEngine;

public class TournamentPlayerIcon : MonoBehaviour
{
	[SerializeField] private int _tournamentPlayerID = -1;

	/// <summary>
	/// Grey used for knocked-out players, the same as BracketPath uses for a dead match icon.
	/// </summary>
	private static readonly Color DimmedColor = new Color(0.4f, 0.4f, 0.4f);

	public int TournamentPlayerID
	{
		get { return _tournamentPlayerID; }
		set { _tournamentPlayerID = value; }
	}

	/// <summary>
	/// Greys every sprite of the icon, its background and border included.
	/// </summary>
	public void DimIcon()
	{
		SpriteRenderer[] renderers = GetComponentsInChildren<SpriteRenderer>(true);
		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].color = DimmedColor;
		}
	}
}
