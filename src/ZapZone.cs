using UnityEngine;

/// <summary>
/// Zaps the player inside it every zapInterval seconds, emptying the soul meter, until StopZaps.
/// </summary>
public class ZapZone : MonoBehaviour{

	public float zapInterval = 1.0f;
	
	private PlayerMovement player;
	private bool stopped;
	
	void OnTriggerEnter(Collider other){
		
		if(other.tag == "Player" && !stopped){
			player = other.GetComponent<PlayerMovement>();
			InvokeRepeating("Zap", 0, zapInterval);
		}
	}
	
	void OnTriggerExit(Collider other){
		
		if(other.tag == "Player"){
			CancelInvoke("Zap");
		}
	}
	
	void Zap(){
		
		player.ZapSoulPower();
		// Being zapped breaks the combo, as falling does.
		if(MissionManager.Instance != null){
			MissionManager.Instance.ClearComboScore();
		}
	}
	
	public void StopZaps(){//For good
		
		stopped = true;
		CancelInvoke("Zap");
	}
}
