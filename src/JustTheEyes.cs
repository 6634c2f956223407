/*
 * Makes two eye objects track the player while the player is within 50 units. CheckDistance
 * refreshes that flag every two seconds from Start, so tracking can start or stop up to two
 * seconds late.
 */
using UnityEngine;

public class JustTheEyes : MonoBehaviour 
{
	public GameObject eyeRight;
	public GameObject eyeLeft;

	private GameObject player;

	private bool inDistance;
	private float distance = 49.0f;

	// Use this for initialization
	void Start () 
	{
		player = GameObject.FindGameObjectWithTag("Player");

		InvokeRepeating("CheckDistance", 0.0f, 2.0f);
	}

	void CheckDistance()
	{
		distance = Vector3.Distance(transform.position, player.transform.position);

		if(distance < 50.0f)
		{
			inDistance = true;
		}
		else
		{
			inDistance = false;
		}
	}
	
	// Update is called once per frame
	void FixedUpdate () 
	{
		if(inDistance)
		{
			Vector3 playerPos = player.transform.position;

			// Flattening the target onto the eyes' z plane, with Vector3.forward as up, keeps both
			// eyes turning within the screen plane.
			playerPos.z = eyeLeft.transform.position.z;

			eyeRight.transform.LookAt(playerPos, Vector3.forward);
			eyeLeft.transform.LookAt(playerPos, Vector3.forward);
		}
	}
}
