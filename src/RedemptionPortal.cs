using UnityEngine;

public class RedemptionPortal : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Once this story level is complete the portal is removed.
		if (PlayerPrefs.GetInt("StoryTunnel_10Complete") == 1)
		{
			Destroy(gameObject);
		}
	}
}
