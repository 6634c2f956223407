using UnityEngine;

/// <summary>
/// FrontEnd's camera: follows the title-screen character smoothly and, once the menu shows, shifts
/// by menuOffset to make room for it. It looks along -z, so +x shows on the left.
/// </summary>
public class TitleScreenFollowCamera : MonoBehaviour{

	public Vector3 offset = new Vector3(0, 0, 30);
	public Vector3 menuOffset = new Vector3(8, 0, 0);
	public float smoothTime = 0.5f;
	
	private GameObject player;
	private Vector3 velocity = Vector3.zero;
	private bool menuShown;
	
	void Start () {
		
		player = GameObject.FindGameObjectWithTag("Player");
		transform.rotation = Quaternion.LookRotation(-Vector3.forward, Vector3.up);
	}
	
	void LateUpdate () {
		
		Vector3 goal = player.transform.position + offset;
		if(menuShown){
			goal += menuOffset;
		}
		
		transform.position = Vector3.SmoothDamp(transform.position, goal, ref velocity, smoothTime);
	}
	
	public void DisplayMenu(){
		
		menuShown = true;
	}
}
