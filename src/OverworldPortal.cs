/*
 * An empty MonoBehaviour: Start and Update have no body.
 */
using UnityEngine;

public class OverworldPortal : MonoBehaviour {
	
	void Start () {
	
	}
	
	void Update () {
		
	}
	
	
}
