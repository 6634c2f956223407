/*
 * A cannonball hit fades this barrier to transparent over 2 seconds; below 0.9 alpha its collider
 * turns off.
 */
using UnityEngine;

public class SpiritBarrier : MonoBehaviour
{
	bool makeDisappear;
	float alphaLevel = 1;

	void Update ()
	{
		if (gameObject.renderer.material.color.a < 0.9f)
			gameObject.collider.enabled = false;
	}

	void OnCollisionEnter (Collision collision)
	{
		if (collision.gameObject.tag == "cannonball")
		{
			iTween.ColorTo(gameObject, new Color(1f, 1f, 1f, 0f), 2);		
		}
	}
}
