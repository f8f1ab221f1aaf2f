/*
 * Gives derived game scripts shared references to global scene components, looked up by object
 * name when Awake runs. Subclasses such as the bullet and dummy target read these fields in later
 * callbacks, which depend on this lookup having run first.
 */
using UnityEngine;


public class CartoonTanksBaseClass : MonoBehaviour
{
    protected GameObject GlobalScripts;
    protected Constants constants;
    protected Networking networking;
    protected Options options;
    protected LevelController levelController;
    protected NetworkBuffer networkBuffer;
    protected PlayerController playerController;
    protected FloatingTextureGenerator floatingTextureGenerator;

    // Use this for initialization
    void Awake()
    {
        InitializeScripts();
    }

    protected void InitializeScripts()
    {
        GlobalScripts = GameObject.Find("GlobalScripts");
        constants = GlobalScripts.GetComponent<Constants>();
        networking = GlobalScripts.GetComponent<Networking>();
        networkBuffer = GlobalScripts.GetComponent<NetworkBuffer>();
        // Options lives on its own spawned clone object rather than on GlobalScripts, so it is
        // found separately by that clone's name.
        options = GameObject.Find("Options(Clone)").gameObject.GetComponent<Options>();
        playerController = GlobalScripts.GetComponent<PlayerController>();
        floatingTextureGenerator = GlobalScripts.GetComponent<FloatingTextureGenerator>();
    }
}
