/*
 * Plays the opening splash. It forces a 1280x720 full-screen mode, fades in from black over one
 * second and grows the logo to 1.2 times its scale over four seconds. It fades back to black from
 * second three to four, when introTimer runs out and FrontEnd loads.
 */
using UnityEngine;
using System.Collections;

public class IntroFlow : MonoBehaviour 
{
	private float introTimer = 4.0f;

	public GameObject logo;
	private Vector3 logoScale;

	// Use this for initialization
	void Start () 
	{
		Screen.SetResolution(1280, 720, true, 30);

		logoScale = logo.transform.localScale;

		iTween.CameraFadeAdd();
		iTween.CameraFadeFrom(iTween.Hash("amount", 1.0f, "time", 1.0f, "easetype", "linear"));

		StartCoroutine("AnimateLogo");
	}
	
	// Update is called once per frame
	void Update () 
	{
		introTimer -= Time.deltaTime;

		if(introTimer < 0.0f)
		{
			Application.LoadLevel("FrontEnd");
		}
	}

	IEnumerator AnimateLogo()
	{
		yield return new WaitForSeconds(0.0f);

		iTween.ScaleTo(logo, iTween.Hash("time", 4.0f, "scale", logoScale * 1.2f, "easetype", "linear"));

		iTween.CameraFadeTo(iTween.Hash("delay", 3.0f, "amount", 1.0f, "time", 1.0f, "easetype", "linear"));
	}
}
