/*
 * Counts tanks inside the lowered wall's trigger and keeps LevelController.switchWallDownCanMoveUp
 * false while any are inside.
 */
using UnityEngine;

//child of switchwallDown
//provides trigger handling

public class SwitchWallDownScript : MonoBehaviour {
	private int tanksInside = 0;
	
	void OnTriggerEnter(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank"))
		{
			tanksInside++;
			LevelController.switchWallDownCanMoveUp = false;
		}
	}
	
	void OnTriggerExit(Collider _collider){
		if(_collider.gameObject.CompareTag("Tank"))
		{
			// With two tanks inside, the first exit leaves the count at 1, so the flag stays
			// false.
			LevelController.switchWallDownCanMoveUp = --tanksInside == 0;
		}
	}
	
	void OnCollisionEnter(Collision _collision){
		
	}
		
	void OnCollisionExit(Collision _collision){
		
	}
}
