using UnityEngine;

public class PlayerSpawnpoint : MonoBehaviour {
	public bool isBlocked = false;
	
	void OnDrawGizmos(){
		Gizmos.DrawIcon(transform.position, "Spawn.tif");
	}

	void OnTriggerEnter(Collider _collider){
		if(_collider.CompareTag("Tank")){
			isBlocked = true;
		}
	}
	
	void OnTriggerExit(Collider _collider){
		if(_collider.CompareTag("Tank")){
			isBlocked = false;
		}
	}

	void Start () {
	}
	
	void Update () {
	}
}
