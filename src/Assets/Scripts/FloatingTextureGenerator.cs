using UnityEngine;
using System.Collections.Generic;

/*
 * class that manages floating textures.
 */
public class FloatingTextureGenerator : MonoBehaviour {
    /// <summary>
    /// The floating textures that can be shown.
    /// </summary>
    public enum textures {plusKillRed, plusKillBlue, plusKillYellow, plusKillGreen, minusKillRed, minusKillBlue, minusKillYellow, minusKillGreen };

    /// <summary>
    /// Reference to the materials for plus kill red.
    /// </summary>
    public Material plusKillRed;

    /// <summary>
    /// Reference to the materials for plus kill blue.
    /// </summary>
    public Material plusKillBlue;

    /// <summary>
    /// Reference to the materials for plus kill yellow.
    /// </summary>
    public Material plusKillYellow;

    /// <summary>
    /// Reference to the materials for plus kill green.
    /// </summary>
    public Material plusKillGreen;

    /// <summary>
    /// Reference to the materials for minus kill red.
    /// </summary>
    public Material minusKillRed;

    /// <summary>
    /// Reference to the materials for minus kill blue.
    /// </summary>
    public Material minusKillBlue;

    /// <summary>
    /// Reference to the materials for minus kill yellow.
    /// </summary>
    public Material minusKillYellow;

    /// <summary>
    /// Reference to the materials for minus kill green.
    /// </summary>
    public Material minusKillGreen;

    /// <summary>
    /// The texture plane that is used to generate the floating textures.
    /// </summary>
    public GameObject texturePlane;

    /// <summary>
    /// The dictionary that contains how often a floating texture was already shown.
    /// </summary>
    private static Dictionary<string, int> shownTextureCounts;

	void Start () {
	}
	
	void Update () {
	}

    /// <summary>
    /// Method that creates a floating texture on all peers and shows them.
    /// The method is called by the peer for the tank movements to prevent
    /// endless RPC loops.
    /// </summary>
    /// <param name="_position">The position where the texture should be shown.</param>
    /// <param name="_textures">The texture that is shown as string</param>
    public void CreateFloatingTextureForAll(Vector3 _position, textures _textures)
    {
        // The enum is sent as its name because legacy RPC parameters are limited to types such as
        // int, float, string, Vector3 and NetworkViewID. RPCMode.All also runs it on the sending
        // peer.
        networkView.RPC("CreateFloatingTexture", RPCMode.All, _position, _textures.ToString());
    }

    /// <summary>
    /// RPC method that creates a floating texture 
    /// and displays it.
    /// </summary>
    /// <param name="_position">The position where the texture should be shown.</param>
    /// <param name="_textures">The textures that is shown as string</param>
    [RPC]
    public void CreateFloatingTexture(Vector3 _position, string _textures)
    {
        // Shown 2 units above and 1 unit toward -z from the given point; for example (0,0,0)
        // becomes (0,2,-1).
        Vector3 position = new Vector3(_position.x, _position.y + 2, _position.z - 1);

        // Uses the plane prefab's rotation, so every texture faces the same way wherever it
        // appears.
        GameObject gORTexturePlane = (GameObject)Instantiate(texturePlane, position, texturePlane.transform.rotation);

        // Case labels must equal the enum names sent by CreateFloatingTextureForAll; any other
        // string falls through to default.
        switch (_textures)
        {
            #region CASE plusKillRed
            case "plusKillRed":
                gORTexturePlane.renderer.material = plusKillRed;
                break;
            #endregion
            #region CASE plusKillBlue
            case "plusKillBlue":
                gORTexturePlane.renderer.material = plusKillBlue;
                break;
            #endregion
            #region CASE plusKillYellow
            case "plusKillYellow":
                gORTexturePlane.renderer.material = plusKillYellow;
                break;
            #endregion
            #region CASE plusKillGreen
            case "plusKillGreen":
                gORTexturePlane.renderer.material = plusKillGreen;
                break;
            #endregion
            #region CASE minusKillRed
            case "minusKillRed":
                gORTexturePlane.renderer.material = minusKillRed;
                break;
            #endregion
            #region CASE minusKillBlue
            case "minusKillBlue":
                gORTexturePlane.renderer.material = minusKillBlue;
                break;
            #endregion
            #region CASE minusKillYellow
            case "minusKillYellow":
                gORTexturePlane.renderer.material = minusKillYellow;
                break;
            #endregion
            #region CASE minusKillGreen
            case "minusKillGreen":
                gORTexturePlane.renderer.material = minusKillGreen;
                break;
            #endregion

            default:
                // An unknown name shows plusKillGreen rather than failing.
                gORTexturePlane.renderer.material = plusKillGreen;
            break;
        }
    }
}
