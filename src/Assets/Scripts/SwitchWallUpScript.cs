/*
 * Counts tanks inside the raised wall's trigger and keeps LevelController.switchWallUpCanMoveUp
 * false until the count returns to zero.
 */
using UnityEngine;

public class SwitchWallUpScript : MonoBehaviour {
	private int tanksInside = 0;

	void OnTriggerEnter(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank"))
		{
			tanksInside++;
			LevelController.switchWallUpCanMoveUp = false;
		}
	}
	
	void OnTriggerExit(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank"))
		{
			LevelController.switchWallUpCanMoveUp = --tanksInside == 0;
		}
	}
	
	void OnCollisionEnter(Collision _collision){
		
	}
		
	void OnCollisionExit(Collision _collision){
		
	}
}
