using UnityEngine;

public class ShieldUvAnimation : MonoBehaviour {
	public GameObject iShield;
	public float iSpeed;

	private Material mMaterial;
	private float mTime;
	
	// Use this for initialization
	void Start () 
	{
		// Reading renderer.material gives this object its own material instance, so the offset
		// leaves other users untouched.
		mMaterial 	= iShield.renderer.material;
		mTime 		= 0;
	}
	
	// Update is called once per frame
	void Update () 
	{
		//increment material-offset based on speed
		mTime += Time.deltaTime * iSpeed;
		
		//call the material-function to move the UV
		mMaterial.SetFloat("_Offset",Mathf.Repeat(mTime,1));
	}
}
