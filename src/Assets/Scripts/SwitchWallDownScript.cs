using UnityEngine;

//child of switchwallDown
//provides trigger handling

public class SwitchWallDownScript : MonoBehaviour {
	
	void OnTriggerEnter(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank"))
		{
			LevelController.switchWallDownCanMoveUp = false;
		}
	}
	
	void OnTriggerExit(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank"))
		{
			LevelController.switchWallDownCanMoveUp = true;
		}
	}
	
	void OnCollisionEnter(Collision _collision){
		
	}
		
	void OnCollisionExit(Collision _collision){
		
	}
}
