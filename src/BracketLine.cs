/*
 * Tags a bracket line with a tournament player id, which stays -1 until assigned.
 */
using UnityEngine;

public class BracketLine : MonoBehaviour
{
    private int _playerID = -1;

    public int TournamentPlayerID
    {
        get { return _playerID; }
        set { _playerID = value; }
    }
}
