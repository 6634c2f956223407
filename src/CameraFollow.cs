using UnityEngine;

/// <summary>
/// The level camera: follows the player smoothly at offset, the spirit during a soul search, and
/// frames the player with an NPC while they talk. It looks along -z, so +x shows on the left.
/// </summary>
public class CameraFollow : MonoBehaviour{

	public Vector3 offset = new Vector3(0, 3, 30);
	public float smoothTime = 0.3f;
	
	private GameObject player, target, character;
	private Vector3 velocity = Vector3.zero;
	
	void Start () {
		
		player = GameObject.FindGameObjectWithTag("Player");
		target = player;
		transform.rotation = Quaternion.LookRotation(-Vector3.forward, Vector3.up);
	}
	
	void LateUpdate () {
		
		if(target == null){
			target = player;
		}
		
		Vector3 focus = target.transform.position;
		if(character != null){
			focus = (focus + character.transform.position) / 2;//Halfway keeps both in view
		}
		
		transform.position = Vector3.SmoothDamp(transform.position, focus + offset, ref velocity, smoothTime);
	}
	
	public void SoulSearch(){//Follow the spirit
		
		target = GameObject.FindGameObjectWithTag("SoulSearch");
	}
	
	public void SoulSearchStop(){
		
		target = player;
	}
	
	public void FocusCharacter(GameObject npc){
		
		character = npc;
	}
	
	public void ClearCharacter(){
		
		character = null;
	}
}
