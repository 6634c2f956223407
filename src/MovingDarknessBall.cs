/*
 * Moves this object back and forth between point1 and point2 with iTween, each tween's oncomplete
 * naming the method that starts the leg to the other point, so the loop runs without Update.
 * useTime picks whether a leg lasts time seconds or moves at moveSpeed, and pauseDuration delays
 * each leg. Touching the player fails the mission.
 */
using UnityEngine;

public class MovingDarknessBall : MonoBehaviour {
	
	public float moveSpeed = 10.0f, time = 10.0f;
	public GameObject point1, point2;
	
	public float pauseDuration;
	public bool useTime;
	
	void Start () {
		
		MoveToPointOne();
		
	}
	
	void MoveToPointOne () {
		if(!useTime){
			
			iTween.MoveTo(gameObject, iTween.Hash("position",point1.transform.position,"easetype","linear","oncomplete","MoveToPointTwo","speed",moveSpeed,"delay", pauseDuration));

		}else{
			
			iTween.MoveTo(gameObject, iTween.Hash("position",point1.transform.position,"easetype","linear","oncomplete","MoveToPointTwo","time",time, "delay", pauseDuration));
		
		}
	}
	
	void MoveToPointTwo () {
		if(!useTime){
			
			iTween.MoveTo(gameObject, iTween.Hash("position",point2.transform.position,"easetype","linear","oncomplete","MoveToPointOne","speed",moveSpeed, "delay", pauseDuration));

		}else{
			
			iTween.MoveTo(gameObject, iTween.Hash("position",point2.transform.position,"easetype","linear","oncomplete","MoveToPointOne","time",time, "delay", pauseDuration));
		
		}
	}
	
	void OnTriggerEnter(Collider other) {//Kills the player if touched
	
		if(other.tag == "Player"){
			MissionManager.Instance.MissionFailed();
		}
		
	
	
	}
	
	void Update () {
		
		// 15 degrees per second about X, scaled by frame time so the spin does not depend on frame
		// rate.
		transform.Rotate(Vector3.right * Time.deltaTime * 15);
	
	}
}
