using UnityEngine;

/// <summary>
/// Menu settings carried into the game scene.
/// </summary>
public class Options : CartoonTanksBaseClass
{
	public bool isTeamsOn = false;
	public bool isServer = false;
	public bool isSoundFXOn = false;
	public bool isMusicOn = false;
	
	public string currentLevelName = "level01";
	public string gameType = "dm";
	public string gameName = "newGame";
	public string playerName = "newplayer";
	public string tankName = "p_Tank_01";
	public string connectToIP = "127.0.0.1";
	public int connectPort = Constants.gamePort;
	
	public float soundVolume = 1.0f;
	
	void Awake()
	{
		// Keeps the object when levels load, so values chosen in the menu reach the game.
		// ResetOptions is the only way back to the defaults.
		DontDestroyOnLoad(gameObject);
	}
	
	// Use this for initialization
	void Start ()
	{
		gameType = "dm";
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
		
	/// <summary>
	/// Method to start a server
	/// </summary>
	/// <param name='_gameName'>
	/// _game name.
	/// </param>
	public void StartServer(string _gameName)
	{
		// Does nothing unless this peer is disconnected.
		if(Network.peerType == NetworkPeerType.Disconnected)
		// ... start a server and register this host if we want it to show in the external server list
		{
			Debug.Log("UseNat: " + Connection.useNat);
			
			isServer = true;
			
			if(currentLevelName == "level01")
			{
				Network.InitializeServer((int)Constants.connection.playerLimit, (int)Constants.connection.defaultPort, Connection.useNat);
				MasterServer.RegisterHost("CartoonTanks_v1.0", _gameName, "Jungle Trouble");
			}
			else if(currentLevelName == "level02")
			{
				Network.InitializeServer((int)Constants.connection.playerLimit, (int)Constants.connection.defaultPort, Connection.useNat);
				MasterServer.RegisterHost("CartoonTanks_v1.0", _gameName, "Jungle Bungle");
			}
			else if(currentLevelName == "level03")
			{
				// Level03 starts with playerLimit_servermode instead of playerLimit.
				Network.InitializeServer((int)Constants.connection.playerLimit_servermode, (int)Constants.connection.defaultPort, Connection.useNat);
				MasterServer.RegisterHost("CartoonTanks_v1.0", _gameName, "Desert Storm");
			}
			
			// AllBuffered stores the call, so clients that join later also load the level. Prefix
			// 1 tags this level's network traffic.
			networkView.RPC("LoadLevel", RPCMode.AllBuffered, currentLevelName, 1);			
		}
	}
	/// <summary>
	/// RPC to load a level
	/// </summary>
	/// <param name='_level'>
	/// _level.
	/// </param>
	/// <param name='_levelPrefix'>
	/// Level prefix.
	/// </param>
	[RPC]
	public void LoadLevel(string _level, int _levelPrefix)
	{
		// Sending and the message queue are paused so messages are not delivered while scenes
		// change. The prefix lets messages from another level be told apart.
		Network.SetSendingEnabled(0, false);
		Network.isMessageQueueRunning = false;
		Network.SetLevelPrefix(_levelPrefix);
		
		Application.LoadLevel(_level);
		
		GlobalScripts = GameObject.Find("GlobalScripts");
		constants = GlobalScripts.GetComponent<Constants>();
		networking = GlobalScripts.GetComponent<Networking>();
		networkBuffer = GlobalScripts.GetComponent<NetworkBuffer>();
		
		// The options object is expected to be an instantiated clone, found by its "(Clone)" name.
		options = GameObject.Find("Options(Clone)").gameObject.GetComponent<Options>();
		playerController = GlobalScripts.GetComponent<PlayerController>();
		
		Network.isMessageQueueRunning = true;
		Network.SetSendingEnabled(0, true);
	}
	/**
	 * Method to reset the options
	 */
	public void ResetOptions()
	{
		// Sound, volume, names and connection settings are kept.
		isTeamsOn = false;
		isServer = false;
		currentLevelName = "level01";
		gameType = "dm";
	}
}
