/*
 * Runs the main menu through Unity's immediate-mode GUI: each OnGUI pass draws the background, the
 * menu buttons, whichever panel the current MenuState selects, an optional error window and a
 * custom cursor, in that order. The buttons only change currentMenuState, and DrawWindow turns
 * that state into one panel. Settings live on a shared Options component that Start finds or
 * creates; Update and the Options and Host panels read and write it. Host and Join rely on the
 * master-server host list that the Host and Join buttons clear and request, and that the Refresh
 * button requests again.
 */
using UnityEngine;
using System;

public class MenuScript : MonoBehaviour {

    public GUISkin mySkin;
    public GameObject myOptions;
    public Font myFont;


    //Default GUI state menu
    private Rect errorRect;
    /// <summary>
    /// The three fields below are written by ThrowError, the connect handlers and the error
    /// window's OK button, and read on every GUI pass to decide what extra UI to draw.
    /// </summary>
    private bool isErrorWindowOpen = false;
    private string errorMsg;
    /// <summary>
    /// While true, the Join panel hides every connect button and shows a "Connecting" label;
    /// OnConnectedToServer and OnFailedToConnect set it back to false.
    /// </summary>
    private bool isConnecting = false;

    //Define window variables
    public Texture2D texBackground;
    public Texture2D texMouse;
    public Texture2D texLevel01;
    public Texture2D texLevel02;
    public Texture2D texLevel03;
    public Texture2D texHelp;

    /// <summary>
    /// Starts as main, the enum's zero value, which DrawWindow treats as "no panel".
    /// </summary>
    MenuState currentMenuState;
    /// <summary>
    /// Assigned in Start; Update and the panel methods dereference it, so it must be found before
    /// they run.
    /// </summary>
    Options options;

    //Define window size
    float yDistButtons = 5f;
    /// <summary>
    /// One shared rectangle used by every panel (options, credits, host, join, help), so all panels
    /// open in the same spot.
    /// </summary>
    float windowPositionX = 240f;
    float windowPositionY = 110f;
    float windowWidth = 537f;
    float windowHeight = 429f;
    Vector2 joinScrollViewVector = Vector2.zero;
    

	// Use this for initialization
	void Awake () {
        // Places the error window's top-left corner at the screen centre with a 300 by 200 size;
        // the window is drawn from this rect.
        errorRect = new Rect(Screen.width / 2, Screen.height / 2, 300, 200);
	}

    //Resize GUI Elements with screen size
    void OnGUI()
    {
        // Every custom style below is read by index from this skin, so the skin must define at
        // least nine custom styles (indices 0 to 8).
        GUI.skin = mySkin;


        //Background
        GUI.Label(new Rect(0, 0, Screen.width, Screen.height), texBackground);


        //Main Menu
        GUI.BeginGroup(new Rect(0, Screen.height - 3 * mySkin.customStyles[0].fixedHeight - 2 * yDistButtons, mySkin.customStyles[0].fixedWidth, 3 * mySkin.customStyles[0].fixedHeight + 3 * yDistButtons));
            float buttonPositionYcoords = 0f;
            // Host button: asks the master server for a fresh host list so the Host panel can
            // check for taken game names.
            if (GUI.Button(new Rect(0, buttonPositionYcoords + 0, mySkin.customStyles[0].fixedWidth, mySkin.customStyles[0].fixedHeight), string.Empty, mySkin.customStyles[0]))
            {
                MasterServer.ClearHostList();
                MasterServer.RequestHostList("CartoonTanks_v1.0");
                currentMenuState = MenuState.host;
            }
            // Second button sits one button height plus one gap below the first.
            buttonPositionYcoords = mySkin.customStyles[0].fixedHeight + yDistButtons;
            // Join button: requests the same host list that the Join panel then lists.
            if (GUI.Button(new Rect(0, buttonPositionYcoords + 0, mySkin.customStyles[1].fixedWidth, mySkin.customStyles[1].fixedHeight), string.Empty, mySkin.customStyles[1]))
            {
                MasterServer.ClearHostList();
                MasterServer.RequestHostList("CartoonTanks_v1.0");
                currentMenuState = MenuState.join;
            }
        GUI.EndGroup();

        // The help and options buttons share a y taken from style 3's height, so they line up on
        // the bottom edge.
        buttonPositionYcoords = Screen.height - mySkin.customStyles[3].fixedHeight;
        if (GUI.Button(new Rect(mySkin.customStyles[0].fixedWidth + 15, buttonPositionYcoords, mySkin.customStyles[8].fixedWidth, mySkin.customStyles[8].fixedHeight), string.Empty, mySkin.customStyles[8]))
        {
            currentMenuState = MenuState.help;
        }
        //Option menu button
        if (GUI.Button(new Rect(2 * mySkin.customStyles[0].fixedWidth + 80, buttonPositionYcoords, mySkin.customStyles[3].fixedWidth, mySkin.customStyles[3].fixedHeight), string.Empty, mySkin.customStyles[3]))
        {
            currentMenuState = MenuState.options;
        }
        //Credit menu button
        if (GUI.Button(new Rect(Screen.width - mySkin.customStyles[4].fixedWidth, Screen.height - mySkin.customStyles[4].fixedHeight, mySkin.customStyles[4].fixedWidth, mySkin.customStyles[4].fixedHeight), string.Empty, mySkin.customStyles[4]))
        {
            currentMenuState = MenuState.credits;
        }


        //Window
        DrawWindow(currentMenuState);

        if (isErrorWindowOpen)
        {
            DrawErrorWindow();
        }


        //Custom Mouse
        GUI.Label(new Rect(Input.mousePosition.x - texMouse.width / 2, Screen.height - Input.mousePosition.y - texMouse.height / 2, texMouse.width, texMouse.height), texMouse);
      
    }

    /// <summary>
    /// The system cursor is hidden because OnGUI draws texMouse in its place.
    /// </summary>
    void Start()
    {
        //Disable mouse
        Screen.showCursor = false;


        //Get the game options
        if (GameObject.Find("Options(Clone)") == null)
        {
            Instantiate(myOptions);
            options = GameObject.Find("Options(Clone)").gameObject.GetComponent<Options>();
        }
        else
        {
            options = GameObject.Find("Options(Clone)").gameObject.GetComponent<Options>();
        }



    }

    void Update()
    {
        //Set Music state
        if (options.isMusicOn)
        {
            audio.mute = false;
        }
        else
        {
            audio.mute = true;
        }

        // soundVolume is kept in 0 to 1 by the Options slider and then scaled by a shared factor;
        // for example a slider at 0.5 gives half of MusicVolumeFactor.
        audio.volume = Constants.MusicVolumeFactor * options.soundVolume;
    }

    /// <summary>
    /// Chooses one panel per GUI pass from the menu state; main and any other value draw nothing.
    /// </summary>
    void DrawWindow(MenuState _menuState)
    {
        switch (_menuState)
        {
            case MenuState.options:
                DrawWindowOptions();
                break;
            case MenuState.credits:
                DrawWindowCredits();
                break;
            case MenuState.host:
                DrawWindowHost();
                break;
            case MenuState.join:
                DrawWindowJoin();
                break;
            case MenuState.help:
                DrawWindowHelp();
                break;
            default:
                // Do noting.
                break;
        }
    }

    /// <summary>
    /// Lets the player edit name, volume, music and sound effects; each control writes straight
    /// back to the shared Options on the same pass it is drawn.
    /// </summary>
    void DrawWindowOptions()
    {
        //Open sliding window
        GUI.BeginGroup(new Rect(windowPositionX, windowPositionY, windowWidth, windowHeight));

        GUI.Box(new Rect(0, 0, windowWidth, windowHeight), string.Empty);

        GUI.Label(new Rect(0, 0, mySkin.customStyles[3].fixedWidth, mySkin.customStyles[3].fixedHeight), string.Empty, mySkin.customStyles[3]);

        //Draw Options
        GUI.BeginGroup(new Rect(0, 50, windowWidth, windowHeight));

        // New GUIStyle copies are used so that setting fixed sizes does not change the skin's
        // shared label and text field styles.
        GUIStyle myLabel = new GUIStyle(mySkin.label);
        myLabel.fixedWidth = 200;
        myLabel.fixedHeight = 40f;

        GUIStyle myTextField = new GUIStyle(mySkin.textField);
        myTextField.fixedWidth = 150;
        myTextField.fixedHeight = 40;

        GUILayout.BeginHorizontal();
        GUILayout.Label("Player Name: ", myLabel);
        // The text field caps input at 10 characters.
        options.playerName = GUILayout.TextField(options.playerName, 10, myTextField);
        GUILayout.EndHorizontal();

        // Spaces and line breaks are stripped right after editing, so "a b" becomes "ab" before
        // the next pass; the Contains check skips the Replace calls when the name has none of
        // them.
        if (options.playerName.Contains(" ") || options.playerName.Contains("\n") || options.playerName.Contains("\r"))
        {
            options.playerName = options.playerName.Replace(" ", string.Empty);
            options.playerName = options.playerName.Replace("\r", string.Empty);
            options.playerName = options.playerName.Replace("\n", string.Empty);
        }

        GUILayout.BeginHorizontal();
        GUILayout.Label("Sound Volume: ", myLabel);
        options.soundVolume = GUILayout.HorizontalSlider(options.soundVolume, 0.0f, 1.0f);
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Music: ", myLabel);
        // The toggle's caption follows the current value, so it reads "On" when checked and "Off"
        // when not.
        if (options.isMusicOn)
        {
            options.isMusicOn = GUILayout.Toggle(options.isMusicOn, "On");
        }
        else
        {
            options.isMusicOn = GUILayout.Toggle(options.isMusicOn, "Off");
        }
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("SoundFX: ", myLabel);
        if (options.isSoundFXOn)
        {
            options.isSoundFXOn = GUILayout.Toggle(options.isSoundFXOn, "On");
        }
        else
        {
            options.isSoundFXOn = GUILayout.Toggle(options.isSoundFXOn, "Off");
        }
        GUILayout.EndHorizontal();

        GUI.EndGroup();

        //Close sliding window
        GUI.EndGroup();
    }



    void DrawWindowCredits()
    {
        //Open sliding window
        GUI.BeginGroup(new Rect(windowPositionX, windowPositionY, windowWidth, windowHeight));

        GUI.Box(new Rect(0, 0, windowWidth, windowHeight), string.Empty);

        GUI.Label(new Rect(0, 0, mySkin.customStyles[4].fixedWidth, mySkin.customStyles[4].fixedHeight), string.Empty, mySkin.customStyles[4]);

        //Draw Title and name
        GUIStyle style = new GUIStyle(mySkin.label);
        style.alignment = TextAnchor.MiddleCenter;
        // Centred multi-line credits text filling the window below the header image, with a
        // 10-pixel margin.
        GUI.Label(new Rect(10, mySkin.customStyles[4].fixedHeight + 10, windowWidth - 20, windowHeight - (mySkin.customStyles[4].fixedHeight + 10)), "Programming: Peter Sample \n\nGamedesign & Artist: Jonas Muster \n\nArtist: Lukas Beispiel \n\nProduction: Anna Probe \n\nSounds:\nJungle69: Felix Demo\nDesert Phantasia: Felix Demo\nTheme: Felix Demo & Max Test\nSoundFX: Felix Demo", style);
        
        GUI.EndGroup();
    }

    /// <summary>
    /// Builds the host setup panel: teams toggle, game name, a level carousel, the connection test
    /// result and the create-game button, which only appears once the connection test has finished.
    /// </summary>
    void DrawWindowHost()
    {

        //Open sliding window
        GUI.BeginGroup(new Rect(windowPositionX, windowPositionY, windowWidth, windowHeight));

        GUI.Box(new Rect(0, 0, windowWidth, windowHeight), string.Empty);

        GUI.Label(new Rect(0, 0, mySkin.customStyles[0].fixedWidth, mySkin.customStyles[0].fixedHeight), string.Empty, mySkin.customStyles[0]);

        //Draw Options
        GUI.BeginGroup(new Rect(0, 40, 250, 350));

        GUILayout.BeginHorizontal();
        GUILayout.Label("Teams");
        if (options.isTeamsOn)
        {
            options.isTeamsOn = GUILayout.Toggle(options.isTeamsOn, "On");
        }
        else
        {
            options.isTeamsOn = GUILayout.Toggle(options.isTeamsOn, "Off");
        }
        // Copied on every pass, so GameStats always matches the toggle while this panel is open.
        GameStats.isTeamsOn = options.isTeamsOn;
        GUILayout.EndHorizontal();

        GUILayout.BeginHorizontal();
        GUILayout.Label("Gamename: ");

        GUIStyle style = new GUIStyle(mySkin.textField);
        style.fixedWidth = 110;
        options.gameName = GUILayout.TextField(options.gameName, 10, style);

        // Same stripping as the player name: the 10-character name loses any spaces and line
        // breaks.
        if (options.gameName.Contains(" ") || options.gameName.Contains("\n") || options.gameName.Contains("\r"))
        {
            options.gameName = options.gameName.Replace(" ", String.Empty);
            options.gameName = options.gameName.Replace("\n", String.Empty);
            options.gameName = options.gameName.Replace("\r", String.Empty);
        }

        GUILayout.EndHorizontal();
        GUI.EndGroup();

        // Right-hand column, 300 pixels wide, aligned to the panel's right edge.
        GUILayout.BeginArea(new Rect(windowWidth - 300, 40, 300, 400));
        //Level choosing
        switch (options.currentLevelName)
        {
            case "level01":
                GUILayout.Label(texLevel01);
                break;
            case "level02":
                GUILayout.Label(texLevel02);
                break;
            case "level03":
                GUILayout.Label(texLevel03);
                break;
            default:
                GUILayout.Label(texLevel01);
                break;
        }
        GUILayout.Space(10);
        
        GUILayout.BeginHorizontal();
            GUIStyle myStyle = new GUIStyle(mySkin.button);
            myStyle.font = myFont;
            myStyle.fixedHeight = 25;

            //Button for left scrolling
            if (GUILayout.Button("<", myStyle))
            {
                if(options.currentLevelName == "level01")
                {
                    options.currentLevelName = "level03";
                }
                else if(options.currentLevelName == "level02")
                {
                    options.currentLevelName = "level01";
                }
                else if (options.currentLevelName == "level03")
                {
                    options.currentLevelName = "level02";
                }
            }


            //Level title
            switch (options.currentLevelName)
            {
                case "level01":
                    GUILayout.Label("Jungle Trouble");
                    break;
                case "level02":
                    GUILayout.Label("Jungle Bungle");
                    break;
                case "level03":
                    GUILayout.Label("Desert Storm");
                    break;
                default:
                    GUILayout.Label("Error");
                    break;
            }



            //Button for right scrolling
            if (GUILayout.Button(">", myStyle))
            {
                if (options.currentLevelName == "level01")
                {
                    options.currentLevelName = "level02";
                }
                else if (options.currentLevelName == "level02")
                {
                    options.currentLevelName = "level03";
                }
                else if (options.currentLevelName == "level03")
                {
                    options.currentLevelName = "level01";
                }
            }
        GUILayout.EndHorizontal();
        switch (options.currentLevelName)
        {
            case "level01":
                GUILayout.Label("4 Players");
                break;
            case "level02":
                GUILayout.Label("4 Players");
                break;
            case "level03":
                GUILayout.Label("2 Players");
                break;
            default:
                GUILayout.Label("Error");
                break;
        }



        //Display server test result


        Connection testConnection = gameObject.GetComponent<Connection>();

        GUIStyle testResultStyle = new GUIStyle(mySkin.label);
        testResultStyle.fontSize = 12;
        testResultStyle.normal.textColor = Color.white;
        // The test result text comes from the Connection component on this same GameObject.
        GUILayout.Label("Test result : "+testConnection.errorMessage, testResultStyle);

        // doneTesting is static, so TestConnection is called on every GUI pass until some
        // Connection sets it.
        if (!Connection.doneTesting)
        {
            testConnection.TestConnection();
        }

        GUILayout.EndArea();

        //Create game button
        if(Connection.doneTesting)
        {
            // Anchored to the panel's bottom-left corner using style 6's size.
            if (GUI.Button(new Rect(0, windowHeight - mySkin.customStyles[6].fixedHeight, mySkin.customStyles[6].fixedWidth, mySkin.customStyles[6].fixedHeight), string.Empty, mySkin.customStyles[6]))
            {
                if (options.gameName.Equals(string.Empty))
                {
                    ThrowError("Gamename must not be empty");
                }
                else
                {
                    // Uses the host list requested when the Host button was pressed; entries that
                    // arrive later show up on later passes.
                    HostData[] dataArray = MasterServer.PollHostList();

                    bool isGamenameTaken = false;
                    // Every host whose name matches calls ThrowError; each call overwrites the
                    // same message, and any match blocks server start.
                    foreach (HostData element in dataArray)
                    {
                        if (element.gameName.Equals(options.gameName))
                        {
                            isGamenameTaken = true;
                            ThrowError("Gamename already taken, please pick another one");
                        }
                    }

                    if (isGamenameTaken == false)
                    {
                        options.StartServer(options.gameName);
                    }

                    
                }
            }
        }
        else
        {
            // Shown in place of the create button while the test is still running.
            GUI.Label(new Rect(0, windowHeight - mySkin.customStyles[6].fixedHeight, 300, mySkin.customStyles[6].fixedHeight), "Testing Connection");
        }



        GUI.EndGroup();
    }

    /// <summary>
    /// Lists every host from the latest master-server reply, one row each, with a connect button
    /// per row and a Refresh button at the bottom.
    /// </summary>
    void DrawWindowJoin()
    {
        


        //Open sliding window
        GUI.BeginGroup(new Rect(windowPositionX, windowPositionY, windowWidth, windowHeight));

        GUI.Box(new Rect(0, 0, windowWidth, windowHeight), string.Empty);


        //Scroll Bar
        joinScrollViewVector = GUI.BeginScrollView(new Rect(0, 0, windowWidth, windowHeight), joinScrollViewVector, new Rect(0, 0, windowWidth - 20, 1000));

        HostData[] dataArray = MasterServer.PollHostList();

        foreach (HostData element in dataArray)
        {
            GUILayout.BeginHorizontal();

            GUIStyle style = new GUIStyle(mySkin.label);
            style.fixedWidth = 280;
            style.fixedHeight = 30;
            style.fontSize = 16;
            GUILayout.Label(element.gameName + " - " + element.comment, style);

            GUIStyle style2 = new GUIStyle(mySkin.label);
            style2.fixedWidth = 100;
            style2.fixedHeight = 30;
            style2.fontSize = 16;
            // Shows playerLimit minus one as the maximum; a host with a limit of 5 and 2 connected
            // reads "2 / 4".
            GUILayout.Label(element.connectedPlayers + " / " + (element.playerLimit - 1), style2);

            GUILayout.Space(5);
            GUILayout.Space(5);

            GUILayout.FlexibleSpace();

            if (!isConnecting)
            {
                GUIStyle connectStyle = new GUIStyle(mySkin.button);
                connectStyle.fixedHeight = 30;
                connectStyle.fontSize = 16;

                if (GUILayout.Button("connect", connectStyle))
                {
                    // isConnecting is set before the result is checked, so an immediate error
                    // passed to OnFailedToConnect clears it again in the same pass.
                    NetworkConnectionError connectError = Network.Connect(element);
                    isConnecting = true;
                    if (connectError != NetworkConnectionError.NoError)
                    {
                        OnFailedToConnect(connectError);
                    }
                }
            }

            GUILayout.EndHorizontal();


        }

        GUI.EndScrollView();

        if (isConnecting)
        {
            GUIStyle connectingLabel = new GUIStyle(mySkin.label);
            connectingLabel.normal.textColor = new Color(1f, 0.2f, 0.1f);
            connectingLabel.fontSize = 30;

            GUI.Label(new Rect((windowWidth/2) - 150, windowHeight - 50, 300, 50), "Connecting", connectingLabel);
        }

        // Clearing first drops the old entries, so the list is rebuilt only from the new reply.
        if (GUI.Button(new Rect(windowWidth - 130, windowHeight - 31, 130, 31), "Refresh"))
        {
            MasterServer.ClearHostList();
            MasterServer.RequestHostList("CartoonTanks_v1.0");
        }



        //Close sliding window
        GUI.EndGroup();
    }

    /// <summary>
    /// Called on clients or servers when they successfully connect to a server.
    /// </summary>
    void OnConnectedToServer()
{
        Debug.Log("This CLIENT has connected to a server");
        // Lets the Join panel show its connect buttons again.
        isConnecting = false;
}

    /// <summary>
    /// Called on clients if they failed to connect to a server.
    /// </summary>
void OnFailedToConnect(NetworkConnectionError _info)
{
    // Called by Unity on a failed connection and directly by DrawWindowJoin when Network.Connect
    // returns an error at once.
    ThrowError("Could not connect to server either the server or you are behind a firewall");
        isConnecting = false;
 }

/// <summary>
/// Called on clients if they failed to connect to the master server.
/// </summary>
 void OnFailedToConnectToMasterServer(NetworkConnectionError _info)
 {
     // Reports the port from MasterServer.port.
     ThrowError("Could not connect to masterserver, make sure port " + MasterServer.port + " is open");
 }

    /// <summary>
    /// Shows an error window
    /// </summary>
 void ThrowError(string _msg)
 {
     // Only stores the text and raises the flag; OnGUI draws the window on the next pass, and a
     // second call before OK replaces the message.
     errorMsg = _msg;
     isErrorWindowOpen = true;
 }

    /// <summary>
    /// Draws an error window
    /// </summary>
 void DrawErrorWindow()
 {
     // Window id 0; storing the returned rect keeps errorRect in step with the window that
     // GUI.Window drew.
     errorRect = GUI.Window(0, errorRect, WindowFunction, "Error");
 }

 // Make the contents of the window
 void WindowFunction(int windowID)
 {
     // The message fills the window except the bottom 30 pixels, which are left for the OK button.
     GUI.Label(new Rect(0, 0, errorRect.width, errorRect.height - 30), errorMsg);

     if (GUI.Button(new Rect(errorRect.width - 50, errorRect.height - 30, 50, 30), "OK"))
     {
         // Clearing the flag stops OnGUI from calling DrawErrorWindow on the next pass.
         isErrorWindowOpen = false;
     }    
 }
 

    void DrawWindowHelp()
    {
        //Open sliding window
        GUI.BeginGroup(new Rect(windowPositionX, windowPositionY, windowWidth, windowHeight));

        GUI.Box(new Rect(0, 0, windowWidth, windowHeight), string.Empty);

        // The help image is drawn at its own pixel size from the panel's top-left corner.
        GUI.Label(new Rect(0,0,texHelp.width, texHelp.height), texHelp );

        GUI.EndGroup();


    }

    /// <summary>
    /// main has value 0 and has no case in DrawWindow, so a menu in this state shows only the
    /// buttons.
    /// </summary>
    enum MenuState
    {
        main,
        host,
        join,
        help,
        options,
        credits
    }
	
}
