/*
 * Marks a spawn point as blocked while any collider tagged Tank is inside its trigger. Entries are
 * counted, so the point frees only when the last tank leaves.
 */
using UnityEngine;

public class PlayerSpawnpoint : MonoBehaviour {
	public bool isBlocked = false;
	private int tanksInside = 0;
	
	void OnDrawGizmos(){
		Gizmos.DrawIcon(transform.position, "Spawn.tif");
	}

	void OnTriggerEnter(Collider _collider){
		if(_collider.CompareTag("Tank")){
			tanksInside++;
			isBlocked = true;
		}
	}
	
	void OnTriggerExit(Collider _collider){
		if(_collider.CompareTag("Tank")){
			isBlocked = --tanksInside > 0;
		}
	}

	void Start () {
	}
	
	void Update () {
	}
}
