/*
 * Probes the machine's network reachability and records whether games should use NAT punchthrough.
 * TestConnection is meant to be polled. Each call reads the current test status, updates the
 * messages and sets the static flags useNat and doneTesting. When the public port looks blocked,
 * it starts a NAT test and waits ten seconds before settling. The other Unity network callbacks
 * only log events, and the GUI draws a label only while a connection is in progress.
 */
using UnityEngine; 
public class Connection : MonoBehaviour
{ 
    /// <summary>
    /// True while a NAT test started after a blocked-port result is still inside its ten-second
    /// window.
    /// </summary>
    public bool probingPublicIP = false; 
    /// <summary>
    /// Static so other scripts can read the outcome when they host or join; most results set it to
    /// true.
    /// </summary>
    public static bool useNat = false;
    /// <summary>
    /// Time.time after which a running blocked-port probe gives up.
    /// </summary>
    private float timer;
    public string testStatus = "Testing network connection capabilities.";
    public string testMessage = "Test in progress"; 
    public string errorMessage = "error";
    public string shouldEnableNatMessage = string.Empty; 
    public int serverPort = Constants.gamePort; 
    public ConnectionTesterStatus connectionTestResult = ConnectionTesterStatus.Undetermined; 
    /// <summary>
    /// Stays false while the result is Undetermined, so callers keep polling TestConnection until a
    /// settled status sets it.
    /// </summary>
    public static bool doneTesting = false; 
    
    void OnGUI() 
    { 
        switch (Network.peerType) 
        { 
        case NetworkPeerType.Disconnected: 
            break; 
        case NetworkPeerType.Connecting: 
            GUILayout.Label("Connection status: Connecting"); 
            break; 
        case NetworkPeerType.Client: 
        case NetworkPeerType.Server: 
            break; 
        default: 
            break; 
        } 
    } 
    
    public void TestConnection() 
    { 
        // Network.TestConnection can return Undetermined for several calls before a result is
        // known, which is why this method is called repeatedly.
        ConnectionTesterStatus testResult = Network.TestConnection(); 
        switch (testResult) 
        { 
        case ConnectionTesterStatus.Error: 
            testMessage = "Problem determining NAT capabilities"; 
            errorMessage = "Test complete.  Couldn't determine NAT punchthrough ability.";
            doneTesting = true; 
            useNat = true; 
            break; 
            
        case ConnectionTesterStatus.Undetermined: 
            testMessage = "Undetermined NAT capabilities"; 
            errorMessage = "Testing connection...";
            doneTesting = false; 
            useNat = true; 
            break; 

        case ConnectionTesterStatus.PublicIPIsConnectable: 
            testMessage = "Directly connectable public IP address."; 
            errorMessage = string.Empty; 
            doneTesting = true; 
            useNat = false; 
            break;
            
        case ConnectionTesterStatus.PublicIPPortBlocked: 
            testMessage = "Non-connectble public IP address (port " + serverPort + " blocked), running a server is impossible."; 
            errorMessage = "Test complete.  Port " + serverPort + " is blocked.  A server can't be started."; 
            // The first blocked result starts the NAT test and the timer. For example, a call at
            // Time.time 5 sets the timer to 15, and a later call at 16 that is still blocked ends
            // testing with NAT turned on.
            if (!probingPublicIP)
            { 
                Debug.Log("Testing if firewall can be circumvented"); 
                
                testResult = Network.TestConnectionNAT(); 
                probingPublicIP = true; 
                timer = Time.time + 10; 
                useNat = false;
            } 
            else if (Time.time > timer) 
            {
                probingPublicIP = false; 
                // re-enable natpunchthrough
                doneTesting = true;
                useNat = true; 
            } 
            break; 

        // The flags stay as they were, so testing is not marked done by this result.
        case ConnectionTesterStatus.PublicIPNoServerStarted:
            testMessage = "Server not started, it is needed to check ability to connect with server. Restart the test when ready.";
            break;
            
        case ConnectionTesterStatus.LimitedNATPunchthroughPortRestricted: 
            testMessage = "Everyone except Symmetric NATs can connect."; 
            errorMessage = "Test complete.  Some players cannot join your games."; 
            doneTesting = true; 
            useNat = true; 
            break; 
            
        case ConnectionTesterStatus.LimitedNATPunchthroughSymmetric: 
            testMessage = "NAT Punchthrough is limited to asymmetric NAT systems."; 
            errorMessage = "Test complete.  Your NAT punchthrough is limited, do not host games.";
            doneTesting = true;
            useNat = true; 
            break; 
        case ConnectionTesterStatus.NATpunchthroughFullCone: 
        case ConnectionTesterStatus.NATpunchthroughAddressRestrictedCone: 
            testMessage = "NAT can punchthrough as necessary.";
            errorMessage = string.Empty; 
            doneTesting = true; 
            useNat = true; 
            break; 
            
        // Unlisted statuses also leave doneTesting and useNat unchanged.
        default: 
            testMessage = "Error in test routine, got " + testResult; 
            errorMessage = "Test complete.  There was an error in the connection test: " + testResult;
						break; 
        } 
        // The summary is logged only once a settled result exists, and on every later call that
        // still sees it.
        if (doneTesting) 
        {
            Debug.Log("Test Result: " + testMessage + "\nNAT Capability: " + testResult 
                      + "\nProbing Public IP: " + probingPublicIP + "\nDone Testing NAT: " + doneTesting); 
        } 
    } 
    
    void OnConnectedToServer() {
        Debug.Log("This CLIENT has connected to a server");
    }
    void OnDisconnectedFromServer(NetworkDisconnection info) {
        Debug.Log("This SERVER OR CLIENT has disconnected from a server");
    }
    void OnFailedToConnect(NetworkConnectionError error) {
        Debug.Log("Could not connect to server: " + error);
    }
    void OnPlayerConnected(NetworkPlayer player) {
        Debug.Log("Player connected from: " + player.ipAddress + ":" + player.port);
    }
    void OnServerInitialized() {
        Debug.Log("Server initialized and ready");
    }
    void OnPlayerDisconnected(NetworkPlayer player) {
        Debug.Log("Player disconnected from: " + player.ipAddress + ":" + player.port);
    }
    void OnFailedToConnectToMasterServer(NetworkConnectionError info) {
        Debug.Log("Could not connect to master server: " + info);
    }
    void OnNetworkInstantiate(NetworkMessageInfo info) {
        Debug.Log("New object instantiated by " + info.sender);
    }
    void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info) {
       Debug.Log("SERIALIZE GLOBAL");
    }
}
