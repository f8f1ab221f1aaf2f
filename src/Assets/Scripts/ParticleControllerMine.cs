using UnityEngine;

/// <summary>
/// A mine has no trail, only one-shot bursts. It needs Explode/InnerCore, Explode/OuterCore and
/// Explode/smoke children.
/// </summary>
public class ParticleControllerMine : MonoBehaviour
{
	Transform explosionInnerCore;
	Transform explosionOuterCore;
	Transform explosionSmoke;
	
	// Use this for initialization
	void Awake()
	{
		explosionInnerCore = transform.Find("Explode").Find("InnerCore");
		explosionOuterCore = transform.Find("Explode").Find("OuterCore");
		explosionSmoke = transform.Find("Explode").Find("smoke");
	}
	
	// Use this for initialization
	void Start()
	{
		
	}
		
	// Update is called once per frame
	void Update()
	{
	
	}
	
	public void Explode()
	{
		explosionInnerCore.particleEmitter.Emit();
		explosionOuterCore.particleEmitter.Emit();
		explosionSmoke.particleEmitter.Emit();
	}
}
