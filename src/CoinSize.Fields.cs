/*
 * The coin's original size.
 */
using UnityEngine;

public partial class CoinSize
{
	private Vector2 _origSize;
}
