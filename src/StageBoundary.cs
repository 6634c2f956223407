/*
 * Ends a soul search when the soul leaves this trigger volume.
 */
using UnityEngine;

public class StageBoundary : MonoBehaviour
{
	void OnTriggerExit (Collider other)
	{
		if (other.tag == "SoulSearch")
		{
			other.GetComponent<SoulSearchController>().SoulSearchStop();
		}
	}
}
