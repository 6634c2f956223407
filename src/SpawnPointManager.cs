using UnityEngine;

/// <summary>
/// Holds the overworld's spawn points, one per portal, where the player comes back in.
/// </summary>
public class SpawnPointManager : MonoBehaviour{

	private static SpawnPointManager instance;
	
	public GameObject[] spawnPoints;
	
	public static SpawnPointManager Instance {
		get {
			// Null in levels without one.
			if ( instance == null ) {
				instance = FindObjectOfType(typeof( SpawnPointManager )) as SpawnPointManager;
			}
			
			return instance;
		}
	}
	
	public GameObject GetSpawnPoint(int point){
		
		return spawnPoints[point];
	}
}
