using UnityEngine;

/// <summary>
/// Fires its cannonball prefab along its forward every fireInterval seconds until a mission's end
/// stops it. The balls fade any SpiritBarrier they hit.
/// </summary>
public class DarknessCannon : MonoBehaviour{

	public GameObject cannonball;//Tagged "cannonball", with a rigidbody and a solid collider
	public float fireInterval = 2.0f, ballSpeed = 20.0f;
	
	private bool active = true;
	
	void Start () {
		
		InvokeRepeating("Fire", fireInterval, fireInterval);
	}
	
	void Fire () {
		
		if(!active){
			return;
		}
		
		GameObject ball = Instantiate(cannonball, transform.position, transform.rotation) as GameObject;
		ball.rigidbody.useGravity = false;
		ball.rigidbody.velocity = transform.forward * ballSpeed;
	}
	
	public void SetActive(bool on){
		
		active = on;
	}
}
