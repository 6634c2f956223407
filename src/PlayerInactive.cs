/*
 * Moves a character freely with the input axes. Start fake-collects as many HauntMemory objects as
 * the story progression value and locks rotation and Z. Each frame Update sets velocity straight
 * from the axes, turns the body and eyes toward motion, tilts the shoulders with vertical speed
 * and eases titleObject to the side opposite the vertical movement.
 */
using UnityEngine;

public class PlayerInactive : MonoBehaviour {

	private bool left, right;
	private int fallChargeUnlocked;
	
	private bool overrideControls;
	private bool disableInput;
	
	private bool controlsHidden;
	private bool soulSearching;
	
	private bool zeroVelSet;
	
	public HauntMemory[] memories;
	
	public GameObject titleObject;
	Vector3 titleObjectPos;
	Vector3 targetPos;
	
	private bool falling;
	
	private RaycastHit hit;
	
	private float floatPower;
	
	private float rechargeTimer;
	
	private int SoulDrainActive;
	
	private bool flying = true;
	
	private bool wallTouch, ceilingTouch;
	
	private Vector3 teleportDirection;
	
	public GameObject listener;
	
	private float maxFloatPower = 3, speedLimit = 15, playerZDistance;
	
	private Vector3 smoothVelocity = Vector3.zero, velocity = Vector3.zero;
	private float smoothTime = 0.5f;
	
	public GameObject eyeRight, eyeLeft, lookAt;
	private float fallingSpeedLimit = 30;
	public GameObject rotCenter, rightShoulder, leftShoulder;
	
	public AudioClip soulSearchStartClip, soulSearchStopClip;
	private AudioSource soulSearchAudio;
	
	private float startY, startX;
	
	private float dist = 5.0f;
	
	void Start () {
		// memories must hold at least the story progression count; a progression of 3
		// fake-collects memories 0 to 2.
		for(int value = GameData.Instance.GetStoryProgression(), i = 0; i < value; i++){
			memories[i].FakeCollect();
		}
		
		startY = transform.position.y;
		startX = transform.position.x;
		// Freezing rotation keeps physics from spinning the body, and freezing Z keeps it in the
		// 2D plane.
		rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		
		titleObjectPos = titleObject.transform.position;
	}
	
	void Update () {
		
		// The threshold avoids LookRotation on a near-zero vector when the character is still.
		if(rigidbody.velocity.magnitude > 0.01f){
		
		rotCenter.transform.rotation = Quaternion.LookRotation( transform.rigidbody.velocity ); 
		
		Vector3 lookVector = lookAt.transform.position;
		eyeRight.transform.LookAt(lookVector, Vector3.forward);
		eyeLeft.transform.LookAt(lookVector, Vector3.forward);
		
		// Vertical speed 5 tilts each shoulder 15 degrees about Z, in opposite directions.
		rightShoulder.transform.rotation = Quaternion.Euler(Vector3.forward * rigidbody.velocity.y * 3);
		leftShoulder.transform.rotation = Quaternion.Euler(Vector3.forward * -rigidbody.velocity.y * 3);
		} 
		
		Vector3 mvmtVect = new Vector3(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"), 0f );
			// Axis values lie from -1 to 1, so speed stays within 5 per axis; diagonal input (1,1)
			// gives (5,5). The clamp also zeroes z.
			rigidbody.velocity = mvmtVect * 5;
			rigidbody.velocity = new Vector3(Mathf.Clamp(rigidbody.velocity.x, -5, 5), Mathf.Clamp(rigidbody.velocity.y, -5, 5), 0);
			
			// Moving up puts the target 7.5 units below; moving down or standing still puts it
			// above. Its z stays at titleObject's starting depth.
			if(rigidbody.velocity.y > 0){
			targetPos = new Vector3(transform.position.x, transform.position.y - 7.5f, titleObjectPos.z);
			}else{
			targetPos = new Vector3(transform.position.x, transform.position.y + 7.5f, titleObjectPos.z);
			}
		
			// velocity carries SmoothDamp's state between frames, so the title trails its target
			// by about smoothTime.
			titleObject.transform.position = Vector3.SmoothDamp(titleObject.transform.position, targetPos, ref velocity, smoothTime);
	}
	
	void AnimateCharacterUp () {
		
			// Bobs 1 unit each 1.5 seconds, each tween's oncomplete calling the opposite method.
			iTween.MoveTo(gameObject, iTween.Hash("position",new Vector3(transform.position.x, transform.position.y + 1.0f, transform.position.z),"easetype","linear","oncomplete","AnimateCharacterDown", "time", 1.5f));
	}
	
	void AnimateCharacterDown () {
		
			iTween.MoveTo(gameObject, iTween.Hash("position",new Vector3(transform.position.x, transform.position.y - 1f, transform.position.z),"easetype","linear","oncomplete","AnimateCharacterUp", "time", 1.5f));
	}
}
