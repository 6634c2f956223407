/*
 * Refills the player's float power to full on entering the trigger.
 */
using UnityEngine;

public class RechargeSphere : MonoBehaviour {

	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Player")
		{
			other.GetComponent<PlayerMovement>().InstantRecharge(1);
		}
	}
}
