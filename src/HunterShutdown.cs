/*
 * A trigger that ends the hunter chase. Half a second after Start it disables the HUD's
 * soul-search button. When the player enters, it stops the object tagged hunter, fades the camera
 * to full black over 8 seconds and, 10 seconds after entry, loads StoryTunnel_10.
 */
using UnityEngine;
using System.Collections;

public class HunterShutdown : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		StartCoroutine("DelayedStart");
	}

	IEnumerator DelayedStart()
	{
		yield return new WaitForSeconds(0.5f);

		HUD.Instance.EnableSoulSearchButton(false);
	}

	void OnTriggerEnter(Collider other) 
	{
		if(other.tag == "Player")
		{
			HunterAI huntScript = GameObject.FindGameObjectWithTag("hunter").GetComponent<HunterAI>();

			huntScript.StopHunt();

			FadeOut();
		}
	}

	void FadeOut()
	{
		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(iTween.Hash("amount", 1.0f, "time", 8.0f, "easetype", "linear"));

		StartCoroutine("LoadNextLevel");
	}
	
	IEnumerator LoadNextLevel()
	{
		yield return new WaitForSeconds(10.0f);
		
		Application.LoadLevel("StoryTunnel_10");
	}
}
