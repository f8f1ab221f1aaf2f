using UnityEngine;

/*
 * class for flaoting textures
 */

public class FloatingTexture : MonoBehaviour {
    /// <summary>
    /// The base value how fast the floating texture fades out
    /// </summary>
    public float fadeOutTimeFactor = 100f;

    /// <summary>
    /// The base value how fast the floating texture moves up
    /// </summary>
    public float moveUpFactor = 1f;

	void Start () {
	}
	
	/// <summary>
	/// At the default fadeOutTimeFactor of 100, alpha falls by 100 per second, so an alpha of 1 is
	/// gone after about 0.01 s. Reading renderer.material gives this object its own material copy,
	/// so other objects do not fade with it.
	/// </summary>
	void Update () {
        // lower the alpha value of the texture
        renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, renderer.material.color.a - this.fadeOutTimeFactor * Time.deltaTime);
        // move the floating texture upwards
        this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + moveUpFactor * Time.deltaTime, this.transform.position.z);

        // destroy texture once its invisible
        if (renderer.material.color.a <= 0)
        {
            DestroyImmediate(this.gameObject);
        }
	}
}
