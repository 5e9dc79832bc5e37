/*
 * Sends collisions on the head collider to the cow ball's handler.
 */
using UnityEngine;

public class Cowballhead : MonoBehaviour

{

	public Cowball CowballScript;

	private void OnCollisionEnter2D(Collision2D collision)

	{

		CowballScript.HeadCollision(collision);

	}

}
