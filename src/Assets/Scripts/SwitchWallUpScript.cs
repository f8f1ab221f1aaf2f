using UnityEngine;

public class SwitchWallUpScript : MonoBehaviour {

	void OnTriggerEnter(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank"))
		{
			LevelController.switchWallUpCanMoveUp = false;
		}
	}
	
	void OnTriggerExit(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank"))
		{
			LevelController.switchWallUpCanMoveUp = true;
		}
	}
	
	void OnCollisionEnter(Collision _collision){
		
	}
		
	void OnCollisionExit(Collision _collision){
		
	}
}
