/*
 * Scrolls the texture vertically, one full offset every 20 seconds.
 */
using UnityEngine;

public class ShiftingBackground : MonoBehaviour
{
	
	void Update ()
	{
		float offsetY = -Time.time / 20f;
		renderer.material.mainTextureOffset = new Vector2(0.0f, offsetY);
	}
}
