/*
 * A spinning hazard that drains the player's float power while they are inside and flickers its
 * texture.
 */
using UnityEngine;

public class SoulDrainZone : MonoBehaviour {

	bool isActive;
	float RandomDir;
	// Use this for initialization
	void Start () {
		// Gives a spin rate between 1 and 2 in either sign: 0.4 becomes 1.4, and -0.7 becomes
		// -1.7.
		RandomDir = Random.Range(-1.0f, 1.0f);
		if(RandomDir > 0) RandomDir ++;
		else RandomDir --;
	}
	
	void OnTriggerEnter (Collider other)
	{
		if (other.tag == "Player")
		{
			other.GetComponent<PlayerMovement>().DrainSoulPower(true);
			// Every 0.1 seconds the texture is stretched vertically by 1 to 4 times; exit cancels
			// this and resets the scale.
			InvokeRepeating("ZapAnim", 0, 0.1f);
		}
	}
	
	void OnTriggerExit (Collider other)
	{
		if (other.tag == "Player")
		{
			other.GetComponent<PlayerMovement>().DrainSoulPower(false);
			CancelInvoke("ZapAnim");
			gameObject.renderer.material.mainTextureScale = new Vector2(1, 1);
		}
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(new Vector3 (RandomDir, RandomDir, RandomDir) * Time.deltaTime * 5);
	}

	void ZapAnim ()
	{
		gameObject.renderer.material.mainTextureScale = new Vector2(1, Random.Range(1.0f, 4f));
	}
}
