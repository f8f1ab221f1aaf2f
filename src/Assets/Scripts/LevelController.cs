using UnityEngine;

//this class handles stuff like switching walls etc.
//has to be prepared for multiple levels

//collider/mesh etc are in reference to the switchwalls
public class LevelController : CartoonTanksBaseClass
{
	//
	//Member variables
	//

	//variables for better access
	private Transform wallsetOne_collider;
	private Transform wallsetOne_mesh;
	private Transform wallsetOne_color;
	private Transform wallsetTwo_collider;
	private Transform wallsetTwo_mesh;
	private Transform wallsetTwo_color;

	/// <summary>
	/// In state up, set one rises to originPosY and turns solid, while set two sinks
	/// translationHeight below and becomes a trigger. State down swaps their roles.
	/// </summary>
	public enum WallState{up, down};
	/// <summary>
	/// Static, so SwitchWalls and setCurrentLevel affect every LevelController.
	/// </summary>
	public static WallState wallState;
	
	//differ bettween destinct levels
	public static string currentLevel;
	
	//velocity for the walls
	private float wallVelocity = 2F;
	/// <summary>
	/// At 2 units per second over 1 unit of height, a switch takes about 0.5 s. Walls stop only
	/// after passing the bound, so they can overshoot by one frame's step.
	/// </summary>
	private float translationHeight = 1;
	
	//origin y-Pos (set by editor)
	private float originPosY;
	
	//indicate when a tank is blocking the walls
	public static bool switchWallUpCanMoveUp = true;
	/// <summary>
	/// Cleared by the switch-wall trigger scripts while a tank is inside. A rising wall pauses
	/// until the space is free.
	/// </summary>
	public static bool switchWallDownCanMoveUp = true;
	
	
		
	// Use this for initialization
	void Start () {
		//fill variables for faster accessibility
		wallsetOne_collider = transform.Find("collider_switch-wall_up");
		wallsetOne_mesh = transform.Find("MESH_switch-wall_up");
		// Color meshes are optional, and Update null-checks them.
		wallsetOne_color = transform.Find("MESH_switch-wall_up_color");

		wallsetTwo_collider = transform.Find("collider_switch-wall_down");
		wallsetTwo_mesh = transform.Find("MESH_switch-wall_down");
		wallsetTwo_color = transform.Find("MESH_switch-wall_down_color");
		
		// The reference height comes from this controller's transform, not from the wall meshes.
		originPosY = transform.position.y;
	}
	
	// Update is called once per frame
	void Update () {
			
		//handle wall up
		if(wallState == WallState.up){
			//go up
			if(wallsetOne_mesh.transform.position.y < originPosY && LevelController.switchWallUpCanMoveUp){
				//activate walls
				wallsetOne_collider.collider.isTrigger = false;
				
				//mesh
				wallsetOne_mesh.Translate(0,wallVelocity*Time.deltaTime,0);
				
				//color - only handles x and z, therefore no rotation update is needed
				if(wallsetOne_color != null)
					wallsetOne_color.Translate(0,wallVelocity*Time.deltaTime,0);
			}
			//go down
			if(wallsetTwo_mesh.transform.position.y >  originPosY - translationHeight   ){
				//deactivate wall
				wallsetTwo_collider.collider.isTrigger = true;
				
				//mesh
				wallsetTwo_mesh.Translate (0,-wallVelocity*Time.deltaTime,0);

				//color - only handles x and z, therefore no rotation update is needed
				if(wallsetTwo_color != null)
					wallsetTwo_color.Translate(0,-wallVelocity*Time.deltaTime,0);
			}
		}
		
		//wall-state is down
		if(wallState == WallState.down){
			//go down
			if(wallsetOne_mesh.transform.position.y > originPosY - translationHeight){
				//activate walls
				wallsetOne_collider.collider.isTrigger = true;
				
				//mesh
				wallsetOne_mesh.Translate(0,-wallVelocity*Time.deltaTime,0);
				
				//color - only handles x and z, therefore no rotation update is needed
				if(wallsetOne_color != null)
					wallsetOne_color.Translate(0,-wallVelocity*Time.deltaTime,0);
			}
			//go up
			if(wallsetTwo_mesh.transform.position.y < originPosY && LevelController.switchWallDownCanMoveUp){
				//deactivate wall
				wallsetTwo_collider.collider.isTrigger = false;
				
				//mess
				wallsetTwo_mesh.Translate (0,wallVelocity*Time.deltaTime,0);
				
				//color - only handles x and z, therefore no rotation update is needed
				if(wallsetTwo_color != null)
					wallsetTwo_color.Translate(0,wallVelocity*Time.deltaTime,0);
			}
		}
		
	}
	
	/// <summary>
	/// Only toggles the state. Update moves the walls over the following frames.
	/// </summary>
	public static void SwitchWalls(){
		//up to down
		if(wallState == WallState.up){
			wallState = WallState.down;
		}
		//down to up
		else if (wallState == WallState.down){
			wallState = WallState.up;
		}
	}
	
	/// <summary>
	/// _wallState must be "up" or "down". Anything else logs an error and keeps the previous state.
	/// </summary>
	public static void setCurrentLevel(string _currentLevel, string _wallState){
		currentLevel = _currentLevel;
		
		//set wallState
		if(_wallState == "up")
			wallState = WallState.up;
		else if(_wallState == "down")
			wallState = WallState.down;
		else
			Debug.LogError("No valid Wallstate");
	}
}
