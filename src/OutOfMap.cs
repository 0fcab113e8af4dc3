/*
 * Restarts the taxi at spawnPoint when a collider tagged Player, or whose direct parent is,
 * enters.
 */
using UnityEngine;

public class OutOfMap : MonoBehaviour
{

	private void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") || (other.transform.parent != null && other.transform.parent.CompareTag("Player")))
		{
			GameController.Instance.ButtonRestart();
		}



	}
}
