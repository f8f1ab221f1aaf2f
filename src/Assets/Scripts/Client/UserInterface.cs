/*
 * Draws the in-game HUD and the modal screens for a networked tank match, and decides when the
 * match ends. Each OnGUI pass draws a corner panel for every player with an active tank. It also
 * draws the bottom button bar and whichever of the victory, tank-select, options or help windows
 * its flags select, and it calls GameOver through SendMessage once a kill goal is reached. Update
 * keeps the music audio in line with the options and, on the server, recounts team sizes and
 * broadcasts them when they change. The windows communicate only through the private open flags,
 * the selection booleans and the static isVictoryScreenOpen, so the order in which those flags are
 * set and read within a pass decides what the player sees.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// MonoBehaviour-style component; the textures, materials and sounds below are public so they can
/// be assigned in the editor, and OnGUI dereferences them without null checks.
/// </summary>
public class UserInterface : CartoonTanksBaseClass
{
	#region public fields
	public GUISkin mySkin;

	// hud
	public Texture2D texTankSelecter, texTankSelecterDown, texTankSelecterLabel;
	// tank select
	public Texture2D texTankLight, texTankLight_MouseOver, texTankLight_Active;
	public Texture2D texTankMedium, texTankMedium_MouseOver, texTankMedium_Active;
	public Texture2D texTankHeavy, texTankHeavy_MouseOver, texTankHeavy_Active;
	// options
	public Texture2D texOptions, texOptionsDown, texOptionsLabel, texBack, texBackDown;
	// helpscreen
	public Texture2D texHelpIcon, texHelpIconDown, texHelpScreen;
	// victory screen
	public Texture2D texVictoryBackground;

	//Teams
	public Material teamMaterialRed,teamMaterialBlue;

	// portraits
	public Texture2D portraitAmy, portraitRussian, portraitGerman;
	/// <summary>
	/// All four rings are drawn with portraitRingRed's size, and every layout offset in
	/// CreateInterfaceForPlayer is computed from that texture, so the four rings are expected to
	/// share one size.
	/// </summary>
	public Texture2D portraitRingRed, portraitRingBlue, portraitRingYellow, portraitRingGreen;

	// pickup items
	public Texture2D itemBox;
	public Texture2D itemGuidedMissile, itemRocket, itemMine,itemBoost,itemShield,itemSwitchwall,itemRepair;

	//general
	public Texture2D crosshair;

	//health
	public Texture2D hitpointFull, hitpointEmpty;
	//kills
	public Texture2D pointsBackground, pointsBackgroundLong, pointsOne, pointsTwo, pointsThree, pointsFour, pointsFive;
	#endregion

	#region private fields
	// position values portrait
	private float xOriginPortrait ;
	/// <summary>
	/// Fields without an initializer start at zero; the x/y pairs without "Origin" are scratch
	/// values recomputed for each player on every pass.
	/// </summary>
	private float yOriginPortrait ;
	private float xPortrait ;
	private float yPortrait ;

	// position values itembox
	private float xOriginItembox ;
	private float yOriginItembox = 5f ;
	private float xItembox ;
	private float yItembox ;

	// position values name
	private float xOriginName ;
	private float yOriginName = 5f ; // from top
	private float xName ;
	private float yName ;

	// position values kills
	private float xOriginKillmarks ;
	private float yOriginKillmarks = 10f ; // from top
	private float xKillmarks ;
	private float yKillmarks ;
	private float xKillmarksBG ;
	private float yKillmarksBG ;
	/// <summary>
	/// Sign of this and of xDistanceKillmarks sets the growth direction: positive for left-side
	/// panels, negative for right-side panels so marks extend toward the screen centre.
	/// </summary>
	private float xOffsetkillmarks;
	private float yOriginKillmarksBG = 15f ;
	private float xOriginOffsetkillmarks = 10f;
	private float xDistanceKillmarks; // distance between killmarks
	private float xOriginDistanceKillmarks = 5f ;

	// position values hitpoints
	private float xOriginHitpoints ;
	private float yOriginHitpoints = 40f ; // from top (if not red)
	private float xHitpoints ;
	private float yHitpoints ;
	/// <summary>
	/// Negative for right-side panels, so later hitpoint icons step leftward away from the
	/// portrait.
	/// </summary>
	private float xDistanceHitpoints; // distance between each hitpoints
	private float xOriginDistanceHitpoints = 2f ;

	// window values main
	private float windowWidth = 544;
	private float windowHeight = 436;
	private bool isTankSelecterOpen = true ; //true for startup, false normally
	private bool isOptionsOpen = false; //only open if user presses options in game
	private bool isHelpScreenOpen = false; //only open if user presses helpscreen symbol in game
	// time passed in victory screen
	private float VictoryScreenTime = 10; // in seconds
	/// <summary>
	/// Zero is the sentinel for "no countdown running"; CreateVictoryScreen sets it on its first
	/// pass and resets it to zero when the countdown ends.
	/// </summary>
	private float nextRoundTime = 0; // time timestamp
	/// <summary>
	/// Static, so every instance shares it; GameOver sets it, and OnGUI's end-of-game check is
	/// skipped while it is true, which keeps GameOver from firing again each pass.
	/// </summary>
	public static bool isVictoryScreenOpen = false; //only open if someone has reached the goal

	// tankselector values
	private bool currentSelectedTankLight = false,
				currentSelectedTankMedium = true,
				currentSelectedTankHeavy = false,
				currentSelectedTeamRed = false,
				currentSelectedTeamBlue = false;

	//options values: made to restore previews setting if player is unhappy with changes
	private string oldPlayerName = null;
	private float oldVolume;
	private bool oldIsMusicOn;
	private bool oldIsSoundFXOn;

	// sounds
	public AudioClip sVictory, sLose;
	#endregion

	#region OnGUI
	/// <summary>
	/// Unity can call this several times per frame, once per GUI event, so everything here,
	/// including the win check and the SendMessage call, may run more than once per frame.
	/// </summary>
	private void OnGUI()
	{
		GUI.skin = mySkin;

		// show hud if server or host
		if (Network.isServer || Network.isClient)
		{
			// Runs only while a network session exists, so nothing but the crosshair is drawn
			// before connecting.
			CreateInterfaceForPlayer(Network.player, GameStats.isTeamsOn);
		}

		// check if game is over (only dectivate gui for person who owns this script(localgui))
		if (!isVictoryScreenOpen)
		{
			// Free-for-all case: the first player found at or above killsToWin ends the game, and
			// break stops further GameOver calls in this pass.
			foreach (PlayerStats p in playerController.playerStats.Values)
			{
				if (!GameStats.isTeamsOn)
				{
					if (p.Kills >= Constants.killsToWin)
					{
						// game is over
						SendMessage("GameOver");
						break;
					}
				}
			}
			if (GameStats.isTeamsOn)
			{
				// Team case reads the shared team totals instead of per-player kills; either team
				// reaching killsToWinTeam ends the game.
				if (GameStats.redTeamKills >= Constants.killsToWinTeam || GameStats.blueTeamKills >= Constants.killsToWinTeam)
				{
					// game is over
					SendMessage("GameOver");
				}
			}
		}
        // Input.mousePosition counts y from the bottom while GUI counts from the top, so y is
        // flipped with Screen.height; subtracting half the texture size centres the crosshair on
        // the cursor.
        GUI.Label(new Rect(Input.mousePosition.x-crosshair.width/2, Screen.height-Input.mousePosition.y-crosshair.height/2, crosshair.width, crosshair.height), crosshair );
        
	}
	#endregion

	#region functions
	// Use this for initialization
	void Start ()
	{
        // The system cursor is hidden because OnGUI draws the crosshair texture in its place.
        Screen.showCursor = false;
	}

	void Update ()
	{
		// Mute follows the music option every frame, so toggling it in the options window takes
		// effect at once without Accept.
		if (options.isMusicOn)
		{
			audio.mute = false;
		}
		else
		{
			audio.mute = true;
		}
		// Example: soundVolume 0.5 gives half of MusicVolumeFactor; the same slider value also
		// drives sound effects elsewhere.
		audio.volume = Constants.MusicVolumeFactor * options.soundVolume;
			
		# region teamDisplayRefresher
		// Only the server recounts teams; clients get the counts through BroadCastSyncGameStats.
		if (Network.isServer && GameStats.isTeamsOn)
		{
			//increaseCounter
			int TempRed = 0;
			int TempBlue = 0;
			//look for people in the teams
			foreach(PlayerStats p in playerController.playerStats.Values)
			{
				// Team 1 is red and team 2 is blue throughout this class; team 0 is counted in
				// neither.
				if (p.Team == 1)
				{
					TempRed++;
				}
				if (p.Team == 2)
				{
					TempBlue++;
				}
				
			}
			//let people see updates whenever there is a change
			if (GameStats.playersInRedTeam != TempRed || GameStats.playersInBlueTeam != TempBlue)
			{
				GameStats.playersInRedTeam = TempRed;
				GameStats.playersInBlueTeam = TempBlue;
				networking.BroadCastSyncGameStats();
			}
		}
		# endregion
	}

	/// <summary>
	/// Positions and draws each player's panel, then the team score, the bottom button bar and the
	/// active window; it also enables or disables the local tank and sets each tank's team paint,
	/// so it has effects beyond drawing.
	/// </summary>
	void CreateInterfaceForPlayer(NetworkPlayer _player, bool _teams)
	{
		#region displayInterface
		foreach (PlayerStats p in playerController.playerStats.Values)
		{
			if (_teams)
			{
				// This replaces the field itself, so the long background stays in use on every
				// later pass as well.
				pointsBackground = pointsBackgroundLong;
			}
			// get player color
			TankController TempActiveTank = playerController.GetPlayerActiveTank(p.Player);
			// Players without an active tank get no panel and no team-paint update.
			if (TempActiveTank != null)
			{
				// Player colour picks the corner: 0 top-left, 1 top-right, 2 bottom-left, 3
				// bottom-right, with the ring drawn in red, blue, yellow or green.
				switch (playerController.GetPlayerColor(p.Player))
				{
					case 0:
						xPortrait = xOriginPortrait;
						yPortrait = yOriginPortrait;

						xName = xPortrait + portraitRingRed.width + xOriginName;
						yName = yOriginName;

						xKillmarks = xOriginPortrait + portraitRingRed.width + xOriginKillmarks;
						yKillmarks = yOriginPortrait + yOriginKillmarks;
						xKillmarksBG = xKillmarks;
						yKillmarksBG = yPortrait + yOriginKillmarksBG;
						xOffsetkillmarks = xOriginOffsetkillmarks;
						xDistanceKillmarks = pointsFive.width + xOriginDistanceKillmarks;

						xHitpoints = xPortrait + portraitRingRed.width + xOriginHitpoints;
						yHitpoints = yPortrait + yOriginHitpoints;
						xDistanceHitpoints = hitpointFull.width + xOriginDistanceHitpoints;

						xItembox = xOriginItembox;
						yItembox =  yPortrait + portraitRingRed.height + yOriginItembox;

						// red color drawn
						GUI.Label(new Rect(xPortrait, yPortrait, portraitRingRed.width, portraitRingRed.height), portraitRingRed);
						break;
					case 1:
						xPortrait = Screen.width - xOriginPortrait - portraitRingRed.width;
						yPortrait = yOriginPortrait;

						// The name label is 120 pixels wide, so right-side names start 120 pixels
						// further left to end beside the portrait.
						xName = xPortrait - xOriginName - 120;
						yName = yOriginName;

						// The extra 10 pixels shift the background right so it lines up with the
						// mirrored marks.
						xKillmarksBG = xPortrait - xOriginKillmarks - pointsBackground.width + 10;
						yKillmarksBG = yPortrait + yOriginKillmarksBG;
						xKillmarks = xPortrait - xOriginKillmarks - pointsFive.width ;
						yKillmarks = yPortrait + yOriginKillmarks;
						xOffsetkillmarks = -xOriginOffsetkillmarks;
						xDistanceKillmarks = -pointsFive.width - xOriginDistanceKillmarks;

						xHitpoints = xPortrait -  xOriginHitpoints - hitpointFull.width;
						yHitpoints = yPortrait + yOriginHitpoints;
						xDistanceHitpoints = -xOriginDistanceHitpoints - hitpointFull.width;

						xItembox = Screen.width - xOriginItembox -itemBox.width;
						yItembox = yName + portraitRingRed.height + yOriginItembox;

						// blue color drawn
						GUI.Label(new Rect(xPortrait, yPortrait, portraitRingRed.width, portraitRingRed.height), portraitRingBlue);
						break;
					case 2:
						xPortrait = xOriginPortrait;
						// Bottom panels anchor to Screen.height, and their kill marks and
						// hitpoints are placed by subtracting from the bottom edge of the
						// portrait.
						yPortrait = Screen.height - yOriginPortrait - portraitRingRed.height;

						xName = xPortrait + portraitRingRed.width + xOriginName;
						yName = Screen.height - yOriginName - 20;

						xKillmarks = xPortrait + portraitRingRed.width + xOriginKillmarks;
						yKillmarks = yPortrait  + portraitRingRed.height - yOriginKillmarks -pointsFive.height - 5;
						xKillmarksBG = xKillmarks;
						yKillmarksBG = yPortrait + portraitRingRed.height- yOriginKillmarksBG - pointsBackground.height;
						xOffsetkillmarks = xOriginOffsetkillmarks;
						xDistanceKillmarks = pointsFive.width + xOriginDistanceKillmarks;

						xHitpoints = xPortrait + portraitRingRed.width + xOriginHitpoints;
						yHitpoints = yPortrait + portraitRingRed.height - yOriginHitpoints - hitpointFull.height;
						xDistanceHitpoints = hitpointFull.width + xOriginDistanceHitpoints;

						xItembox = xOriginItembox;
						// Bottom panels put the item box above the portrait, top panels put it
						// below.
						yItembox = yPortrait  - yOriginItembox - itemBox.height;

						// yellow color drawn
						GUI.Label(new Rect(xPortrait, yPortrait, portraitRingRed.width, portraitRingRed.height), portraitRingYellow);
						break;
					case 3:
						xPortrait = Screen.width - xOriginPortrait - portraitRingRed.width;
						yPortrait = Screen.height - yOriginPortrait - portraitRingRed.height;

						xName = xPortrait - xOriginName - 120;
						yName = Screen.height - yOriginName - 20;

						xKillmarks = xPortrait - xOriginKillmarks - pointsFive.width;
						yKillmarks = yPortrait  + portraitRingRed.height - yOriginKillmarks- pointsFive.height - 5;
						xKillmarksBG = xPortrait - xOriginKillmarks - pointsBackground.width + 10;
						yKillmarksBG = yPortrait + portraitRingRed.height- yOriginKillmarksBG - pointsBackground.height;
						xOffsetkillmarks = -xOriginOffsetkillmarks;
						xDistanceKillmarks = -pointsFive.width - xOriginDistanceKillmarks;

						xHitpoints = xPortrait - xOriginHitpoints - hitpointFull.width;
						yHitpoints = yPortrait  + portraitRingRed.height - yOriginHitpoints - hitpointFull.height;
						xDistanceHitpoints = -xOriginDistanceHitpoints - hitpointFull.width;

						xItembox = Screen.width - xOriginItembox - itemBox.width;
						yItembox = yPortrait  - yOriginItembox - itemBox.height;

						// green color drawn
						GUI.Label(new Rect(xPortrait, yPortrait, portraitRingRed.width, portraitRingRed.height), portraitRingGreen);
						break;
					default:
						// With an unknown colour the position fields keep the previous player's
						// values, so later drawing for this player reuses them.
						Debug.LogError("Player" + p.Player + "does not have a playercolor assigned");
						break;
				}
				// get character portrait
				string TempActiveTankName = playerController.GetPlayerTank(p.Player);
				// Portrait is drawn over the ring at the same rectangle, so the ring must be drawn
				// first.
				switch (TempActiveTankName)
				{
					case "p_Tank_01":
						GUI.Label(new Rect(xPortrait, yPortrait, portraitRingRed.width, portraitRingRed.height), portraitAmy);
						break;
					case "p_Tank_02":
						GUI.Label(new Rect(xPortrait, yPortrait, portraitRingRed.width, portraitRingRed.height), portraitRussian);
						break;
					case "p_Tank_03":
						GUI.Label(new Rect(xPortrait, yPortrait, portraitRingRed.width, portraitRingRed.height), portraitGerman);
						break;
					default:
						Debug.LogError("Player" + p.Player + "does not have a tank assigned");
						break;
				}

				// defining kills
				int TempPoints = playerController.GetPlayerKills(p.Player);
				// background killcounter
				GUI.Label(new Rect(xKillmarksBG, yKillmarksBG, pointsBackground.width, pointsBackground.height), pointsBackground);
				// killcounter
				for (int i=0; i<=TempPoints/5;i++)
				{
					// Pass 0 draws no five-mark, because the five-marks for the i-th group sit at
					// step i-1.
					if (i>0)
					{
						GUI.Label(new Rect(xKillmarks + xOffsetkillmarks + xDistanceKillmarks*(i-1), yKillmarks, pointsFive.width, pointsFive.height), pointsFive);
					}
					if (i==TempPoints/5)
					{
						if (TempPoints%10 > 5)
						{
							GUI.Label(new Rect(xKillmarks + xOffsetkillmarks + xDistanceKillmarks*(i-1), yKillmarks, pointsFive.width, pointsFive.height), pointsFive);
						}
						switch (TempPoints%5)
						{
							case 0:
								break;
							case 1:
								GUI.Label(new Rect(xKillmarks + xOffsetkillmarks + xDistanceKillmarks*i, yKillmarks, pointsFive.width, pointsFive.height), pointsOne);
								break;
							case 2:
								GUI.Label(new Rect(xKillmarks + xOffsetkillmarks + xDistanceKillmarks*i, yKillmarks, pointsFive.width, pointsFive.height), pointsTwo);
								break;
							case 3:
								GUI.Label(new Rect(xKillmarks + xOffsetkillmarks + xDistanceKillmarks*i, yKillmarks, pointsFive.width, pointsFive.height), pointsThree);
								break;
							case 4:
								GUI.Label(new Rect(xKillmarks + xOffsetkillmarks + xDistanceKillmarks*i, yKillmarks, pointsFive.width, pointsFive.height), pointsFour);
								break;
						}
					}
				}

				// defining hitpoints
				int TempHitpoints = (int)TempActiveTank.MaxHitpoints;
				// hitpoints
				for (int i=1; i<=TempHitpoints; i++)
				{
					// Example: MaxHitpoints 5 and HitPoints 3 draw icons 1–3 full and icons 4–5
					// empty.
					if (i <= TempActiveTank.HitPoints)
					{
						GUI.Label(new Rect(xHitpoints + xDistanceHitpoints*(i-1), yHitpoints, hitpointFull.width, hitpointFull.height), hitpointFull);
					}
					else
					{
						GUI.Label(new Rect(xHitpoints + xDistanceHitpoints*(i-1), yHitpoints, hitpointFull.width, hitpointFull.height), hitpointEmpty);
					}
				}

				// playerGerneralInformations
				GUIStyle TempPlayerStyle = new GUIStyle(mySkin.label);
				TempPlayerStyle.fontSize = 19;
				TempPlayerStyle.alignment = TextAnchor.UpperLeft;
				TempPlayerStyle.normal.textColor = Color.white;
				GUI.Label(new Rect(xName,yName,120,50), p.PlayerName, TempPlayerStyle);

				// Inventory appears only in the panel of the tank this client owns; other players'
				// stored items are never drawn.
				if (TempActiveTank.Owner == Network.player)	//only draw inventory for local player
				{
					Texture2D TempItem = null;
					string TempActiveTankItem = TempActiveTank.CurrentStoredItem;;
					if (TempActiveTankItem != null)
					{
						// Any item string not listed here leaves TempItem null, so only the empty
						// box is drawn.
						switch (TempActiveTankItem)
						{
							case "p_pickup_AGuidedMissile":
								TempItem = itemGuidedMissile;
								break;
							case "p_pickup_ARocket":
								TempItem = itemRocket;
								break;
							case "p_pickup_AMine":
								TempItem = itemMine;
								break;
							case "p_pickup_ASpeed":
								TempItem = itemBoost;
								break;
							case "p_pickup_AShield":
								TempItem = itemShield;
								break;
							case "p_pickup_ASwitchWalls":
								TempItem = itemSwitchwall;
								break;
							case "p_pickup_ARepair":
								TempItem = itemRepair;
								break;
						}
					}
					else
					{
						TempItem = null;
					}
					// Itembox
					if (TempItem != null)
					{
						GUI.Label(new Rect(xItembox, yItembox, itemBox.width, itemBox.height), TempItem);
					}
					// Box is drawn after the item, so it lies on top as a frame.
					GUI.Label(new Rect(xItembox, yItembox, itemBox.width, itemBox.height), itemBox);
				}

				// tank teampaint depending
				Transform _TeamPaint = TempActiveTank.transform.Find("TeamPlane");
				switch (p.Team)
				{
				case 0:
					_TeamPaint.renderer.enabled = false;
					break;
				case 1:
					if (TempActiveTank.isAlive)
					{
						_TeamPaint.renderer.enabled = true;
					}
					else
					{
						_TeamPaint.renderer.enabled = false;
					}
					_TeamPaint.renderer.material = teamMaterialRed;
					break;
				case 2:
					if (TempActiveTank.isAlive)
					{
						_TeamPaint.renderer.enabled = true;
					}
					else
					{
						_TeamPaint.renderer.enabled = false;
					}
					_TeamPaint.renderer.material = teamMaterialBlue;
					break;
				}
			}
		}
		#endregion

		# region DrawTeamKills
		if (GameStats.isTeamsOn)
		{
			// Score area is 100 pixels wide and centred at the top of the screen, reading red :
			// blue.
			GUILayout.BeginArea(new Rect(Screen.width/2 - 50,0,100,50));
			GUILayout.BeginHorizontal();
				GUIStyle TempStockRed = new GUIStyle(mySkin.label);
				TempStockRed.normal.textColor = Color.red;
				GUILayout.Label(GameStats.redTeamKills.ToString(),TempStockRed);
				GUIStyle TempSeperatonColor = new GUIStyle(mySkin.label);
				TempSeperatonColor.normal.textColor = Color.white;
				GUILayout.Label(" : ",TempSeperatonColor);
				GUIStyle TempStockBlue = new GUIStyle(mySkin.label);
				TempStockBlue.normal.textColor = Color.blue;
				GUILayout.Label(GameStats.blueTeamKills.ToString(),TempStockBlue);
				GUILayout.EndHorizontal();
				GUILayout.EndArea();
		}
		# endregion
		# region manage startgui open or closed
		TankController tank = playerController.GetPlayerActiveTank(Network.player);
		// While the tank selector or options window is open the local tank component is disabled,
		// so its per-frame logic stops; it is re-enabled only when alive, which keeps a destroyed
		// tank inactive.
		if((isTankSelecterOpen || isOptionsOpen) && tank != null)
		{
			tank.enabled = false;
		}
		else
		{
			if (tank != null && tank.isAlive == true)
			{
				tank.enabled = true;
			}
		}
		
		#endregion

		#region draw TankSelecter ImageButton
		//draw TANK Selecter opener button, Option Opener Button and Help Button
		GUI.BeginGroup(new Rect(Screen.width / 2 - 64, Screen.height - 32 , 128,30));
		GUILayout.BeginHorizontal();
			GUIStyle normStyle 		= new GUIStyle(mySkin.button);
			normStyle.normal.background 	= texTankSelecter;
			normStyle.hover.background = texTankSelecterDown;
			normStyle.active.background = texTankSelecterDown;
			normStyle.fixedWidth = 32;
			normStyle.fixedHeight = 32;
		if( GUILayout.Button(string.Empty, normStyle) )
		{
			// Same button opens and closes the selector; the flags section at the end of this
			// method then decides whether it is actually shown.
			isTankSelecterOpen = ! isTankSelecterOpen;

			// change team
			if (GameStats.isTeamsOn && (playerController.GetPlayerTeam(Network.player) == 0)) // if change in middle of game dont change team and only reset your stats
			{
				if (GameStats.playersInRedTeam < GameStats.playersInBlueTeam)
				{
					playerController.SetPlayerTeam(Network.player,1); //change to red
				}
				else
				{
					playerController.SetPlayerTeam(Network.player,2); //change to blue
				}
				playerController.networkView.RPC("SyncPlayerStatsWithActiveTank", RPCMode.All, Network.player, playerController.GetPlayerColor(Network.player), playerController.GetPlayerTeam(Network.player), playerController.GetPlayerTank(Network.player), options.playerName, playerController.GetPlayerKills(Network.player), playerController.GetPlayerTeamKills(Network.player), tank.networkView.viewID);
			}
		}

		GUIStyle normStyle2	 = new GUIStyle(mySkin.button);
		normStyle2.normal.background 	= texOptions;
		normStyle2.hover.background = texOptionsDown;
		normStyle2.active.background = texOptionsDown;
		normStyle2.fixedWidth = 32;
		normStyle2.fixedHeight = 32;
		if( GUILayout.Button(string.Empty, normStyle2) )
		{
			isOptionsOpen = ! isOptionsOpen;
			// Snapshot is taken on every press, including the press that closes the window.
			oldPlayerName = options.playerName;
			oldVolume = options.soundVolume;
			oldIsMusicOn = options.isMusicOn;
			oldIsSoundFXOn = options.isSoundFXOn;
		}

		GUIStyle normStyle3 	= new GUIStyle(mySkin.button);
		normStyle3.normal.background 	= texHelpIcon;
		normStyle3.hover.background = texHelpIconDown;
		normStyle3.active.background = texHelpIconDown;
		normStyle3.fixedWidth = 32;
		normStyle3.fixedHeight = 32;
		if( GUILayout.Button(string.Empty, normStyle3) )
		{
			isHelpScreenOpen = ! isHelpScreenOpen;

		}
		GUILayout.EndHorizontal();
		GUI.EndGroup();
		#endregion

		#region checkStartGui
		// Priority is victory, then tank selector, then options, then help: each block clears the
		// flags of the windows after it, so when two flags are set only the earlier window is
		// drawn and the later flag is dropped.
		if (isVictoryScreenOpen)
		{
			CreateVictoryScreen();
			isOptionsOpen = false;
			isHelpScreenOpen = false;
			isTankSelecterOpen = false;
		}
		if (isTankSelecterOpen)
		{
			CreateTankSelecterMenu();
			isOptionsOpen = false;
			isHelpScreenOpen = false;
		}

		if (isOptionsOpen)
		{
			CreateOptionsMenu();
			isTankSelecterOpen = false;
			isHelpScreenOpen = false;
		}
		if (isHelpScreenOpen)
		{
			CreateHelpScreen();
			isTankSelecterOpen = false;
			isOptionsOpen = false;
		}
		#endregion
	}

	// gui screen options
	void CreateOptionsMenu()
	{
		// All coordinates inside the group are relative to the centred window.
		GUI.BeginGroup(new Rect(Screen.width/2 - windowWidth/2, Screen.height/2 - windowHeight/2, windowWidth, windowHeight));
		// boxtexture
		GUI.Box(new Rect(0,0,windowWidth, windowHeight), string.Empty);
		//label
		GUI.Label(new Rect(0,0,texOptionsLabel.width,texOptionsLabel.height),texOptionsLabel);

		// first line
		GUI.BeginGroup(new Rect(0,20, windowWidth, windowHeight-40));

		// variable styles for boxes and labels
		GUIStyle PlayerStyle = new GUIStyle(mySkin.label);
		PlayerStyle.fixedWidth = 200;
		PlayerStyle.fixedHeight = 40;
		PlayerStyle.stretchWidth = false;
		GUIStyle SettingsStyle = new GUIStyle(mySkin.textField);
		SettingsStyle.fixedWidth = 200;
		SettingsStyle.fixedHeight = 40;
		SettingsStyle.stretchWidth = false;

		// displayplayername only localy and reset button
		GUILayout.BeginHorizontal();
		GUILayout.Label("Player Name:");

		// Name is limited to 9 characters; the edit goes straight into options.playerName, and
		// only Accept sends it to other players.
		options.playerName = GUILayout.TextField(options.playerName, 9, SettingsStyle);

		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Sound Volume: ", PlayerStyle);
		options.soundVolume = GUILayout.HorizontalSlider(options.soundVolume, 0.0f,1.0f);
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("Music: ", PlayerStyle);
		// Toggle label shows the current state rather than a fixed caption.
		if (options.isMusicOn == true)
		{
			options.isMusicOn = GUILayout.Toggle(options.isMusicOn,"On");
		}
		else
		{
			options.isMusicOn = GUILayout.Toggle(options.isMusicOn,"Off");
		}
		GUILayout.EndHorizontal();

		GUILayout.BeginHorizontal();
		GUILayout.Label("SoundFX: ", PlayerStyle);
		if (options.isSoundFXOn == true)
		{
			options.isSoundFXOn = GUILayout.Toggle(options.isSoundFXOn,"On");
		}
		else
		{
			options.isSoundFXOn = GUILayout.Toggle(options.isSoundFXOn,"Off");
		}
		GUILayout.EndHorizontal();

		GUILayout.Space(50);
		// Information box
		GUILayout.Label("Gamename: " + options.gameName);
		if (Network.isServer)
		{
			// Connection details are shown only on the server, where Network.player is the host.
			GUILayout.Label("ServerIP: " + Network.player.ipAddress);
			GUILayout.Label("Server Port: " + Network.player.port);
		}

		GUI.EndGroup();

		// draw accept button
		if(GUI.Button(new Rect(windowWidth/2-50,windowHeight-30,100,30),"Accept") )
		{
			// refresh settings serwide
			NetworkViewID TempNetworkviewID = playerController.GetPlayerActiveTank(Network.player).networkView.viewID;
			playerController.networkView.RPC("SyncPlayerStatsWithActiveTank", RPCMode.All, Network.player, playerController.GetPlayerColor(Network.player), playerController.GetPlayerTeam(Network.player), playerController.GetPlayerTank(Network.player), options.playerName, playerController.GetPlayerKills(Network.player), playerController.GetPlayerTeamKills(Network.player), TempNetworkviewID);
			isOptionsOpen = false;
		}

		// draw back button
		GUIStyle normStyle2 	= new GUIStyle(mySkin.button);
		normStyle2.normal.background 	= texBack;
		normStyle2.hover.background		= texBackDown;
		normStyle2.active.background	= texBackDown;

		if( GUI.Button(new Rect(windowWidth-100,windowHeight-30,100,30),string.Empty , normStyle2) )
		{
			isOptionsOpen = false;
			// Back restores the snapshot taken when the options button was pressed, undoing edits
			// to name, volume, music and sound effects.
			options.playerName = oldPlayerName;
			options.soundVolume = oldVolume ;
			options.isMusicOn = oldIsMusicOn;
			options.isSoundFXOn = oldIsSoundFXOn ;
		}

		// draw disconnect button
		if(GUI.Button(new Rect(0,windowHeight-30,100,30),string.Empty, mySkin.customStyles[5]) )
		{
			isOptionsOpen = false;
			// Disconnects and then loads the "menu" scene.
			Network.Disconnect(200);
			Application.LoadLevel("menu");
		}
		GUI.EndGroup();
	}

	// gui screen tankselecter
	void CreateTankSelecterMenu()
	{

		GUI.BeginGroup(new Rect(Screen.width/2 - windowWidth/2, Screen.height/2 - windowHeight/2, windowWidth, windowHeight));
		// boxtexture
		GUI.Box(new Rect(0,0,windowWidth, windowHeight), string.Empty);
		//label
		GUI.Label(new Rect(0,0,texTankSelecterLabel.width,texTankSelecterLabel.height),texTankSelecterLabel);

		GUI.BeginGroup(new Rect(20,20 , windowWidth, windowHeight-40));
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		GUIStyle normStyle= new GUIStyle(mySkin.toggle);
		normStyle.normal.background = texTankLight;
		normStyle.hover.background = texTankLight_MouseOver;
		normStyle.onNormal.background = texTankLight_Active;
		normStyle.active.background = texTankLight_Active;
		normStyle.onHover.background = texTankLight_Active;
		normStyle.fixedWidth = 158;
		normStyle.fixedHeight = 232;
		GUIStyle normStyle1= new GUIStyle(mySkin.toggle);
		normStyle1.normal.background = texTankMedium;
		normStyle1.hover.background = texTankMedium_MouseOver;
		normStyle1.onNormal.background = texTankMedium_Active;
		normStyle1.active.background = texTankMedium_Active;
		normStyle1.onHover.background = texTankMedium_Active;
		normStyle1.fixedWidth = 158;
		normStyle1.fixedHeight = 232;
		GUIStyle normStyle2	 = new GUIStyle(mySkin.toggle);
		normStyle2.normal.background 	= texTankHeavy;
		normStyle2.hover.background = texTankHeavy_MouseOver;
		normStyle2.onNormal.background = texTankHeavy_Active;
		normStyle2.active.background = texTankHeavy_Active;
		normStyle2.onHover.background = texTankHeavy_Active;
		normStyle2.fixedWidth = 158;
		normStyle2.fixedHeight = 232;

		// The three toggles act as one radio group: turning one on clears the other two. Clicking
		// the active toggle turns it off, which leaves no tank selected, and Accept then keeps the
		// current tank.
		currentSelectedTankLight= GUILayout.Toggle(currentSelectedTankLight,string.Empty, normStyle);
		if (currentSelectedTankLight)
		{
			currentSelectedTankMedium = false;
			currentSelectedTankHeavy = false;
		}

		GUILayout.Space(10);
		currentSelectedTankMedium = GUILayout.Toggle(currentSelectedTankMedium,string.Empty, normStyle1);
		if (currentSelectedTankMedium)
		{
			currentSelectedTankLight = false;
			currentSelectedTankHeavy = false;
		}
		GUILayout.Space(10);
		currentSelectedTankHeavy = GUILayout.Toggle(currentSelectedTankHeavy,string.Empty, normStyle2);
		if (currentSelectedTankHeavy)
		{
			currentSelectedTankLight = false;
			currentSelectedTankMedium = false;
		}
		GUILayout.EndHorizontal();

		GUILayout.Space(10);

		// defines lable style
		// write team selections if teams are on
		GUIStyle teamsLabelStyle = new GUIStyle(mySkin.label);
		teamsLabelStyle.fontSize = 25;
		teamsLabelStyle.normal.textColor = new Color(1,0.2f,0.1f);
		if (GameStats.isTeamsOn)
		{
			GUILayout.Label("TEAMS", teamsLabelStyle);
			GUILayout.Space(10);
			GUILayout.BeginHorizontal();
				GUIStyle normTeamRed = new GUIStyle(mySkin.toggle);
				normTeamRed.onNormal.textColor = Color.red;
				normTeamRed.hover.textColor = Color.red;
				normTeamRed.onHover.textColor = Color.red;
				normTeamRed.active.textColor = Color.red;
				normTeamRed.onActive.textColor = Color.red;
				// Labels include the current team sizes from GameStats, which the server keeps
				// updated from Update.
				currentSelectedTeamRed = GUILayout.Toggle(currentSelectedTeamRed,"Red Team (" +GameStats.playersInRedTeam + ")",normTeamRed);
				if (currentSelectedTeamRed)
				{
					currentSelectedTeamBlue = false;
				}
				GUILayout.Space(30);
				GUIStyle normTeamBlue = new GUIStyle(mySkin.toggle);
				normTeamBlue.onNormal.textColor = Color.blue;
				normTeamBlue.hover.textColor = Color.blue;
				normTeamBlue.onHover.textColor = Color.blue;
				normTeamBlue.active.textColor = Color.blue;
				normTeamBlue.onActive.textColor = Color.blue;
				currentSelectedTeamBlue = GUILayout.Toggle(currentSelectedTeamBlue,"Blue Team (" +GameStats.playersInBlueTeam + ")", normTeamBlue);
				if (currentSelectedTeamBlue)
				{
					currentSelectedTeamRed = false;
				}
			GUILayout.EndHorizontal();
		}
		GUILayout.Label("Team- or tankchange respawn you");
		GUILayout.EndVertical();
		GUI.EndGroup();

		// draw accept button
		if(GUI.Button(new Rect(windowWidth/2-50,windowHeight-30,100,30),"Accept") )
		{
			// refresh settings serwide
			string TempOldTank = playerController.GetPlayerTank(Network.player);
			int TempOldTeam = playerController.GetPlayerTeam(Network.player);

			// Button-to-prefab mapping: light is p_Tank_03, medium p_Tank_01, heavy p_Tank_02;
			// GameOver and the Back button use the same mapping.
			if (currentSelectedTankLight)
			{
				playerController.SetPlayerTank(Network.player, "p_Tank_03");
			}
			else if (currentSelectedTankMedium)
			{
				playerController.SetPlayerTank(Network.player, "p_Tank_01");
			}
			else if (currentSelectedTankHeavy)
			{
				playerController.SetPlayerTank(Network.player, "p_Tank_02");
			}
			// An explicit team choice wins; with teams on and none chosen, the smaller team is
			// picked (ties go to blue); with teams off the player returns to team 0.
			if (currentSelectedTeamRed)
			{
				playerController.SetPlayerTeam(Network.player, 1);
			}
			else if (currentSelectedTeamBlue)
			{
				playerController.SetPlayerTeam(Network.player, 2);
			}
			else if (GameStats.isTeamsOn)
			{
				if (GameStats.playersInRedTeam < GameStats.playersInBlueTeam)
				{
					playerController.SetPlayerTeam(Network.player,1); //change to red
				}
				else
				{
					playerController.SetPlayerTeam(Network.player,2); //change to blue
				}
			}
			else
			{
				playerController.SetPlayerTeam(Network.player, 0);
			}

			// Only an actual change of team or tank triggers a respawn. The kill count is
			// decremented, the new stats are synced to all clients, and the Explode RPC destroys
			// the current tank, so the active tank must exist.
			if (TempOldTeam != playerController.GetPlayerTeam(Network.player) || TempOldTank !=  playerController.GetPlayerTank(Network.player)) //spawntrick is only executed when change
			{
				TankController TempActiveTank = playerController.GetPlayerActiveTank(Network.player);
				playerController.DecPlayerKills(Network.player);
				playerController.networkView.RPC("SyncPlayerStatsWithActiveTank", RPCMode.All, Network.player, playerController.GetPlayerColor(Network.player), playerController.GetPlayerTeam(Network.player), playerController.GetPlayerTank(Network.player), options.playerName, playerController.GetPlayerKills(Network.player), playerController.GetPlayerTeamKills(Network.player), TempActiveTank.networkView.viewID);
				TempActiveTank.networkView.RPC("Explode",RPCMode.All);
			}

			isTankSelecterOpen = false;
		}

		// draw back button
		GUIStyle normStyle3 	= new GUIStyle(mySkin.button);
		normStyle3.normal.background 	= texBack;
		normStyle3.hover.background		= texBackDown;
		normStyle3.active.background	= texBackDown;

		if( GUI.Button(new Rect(windowWidth-100,windowHeight-30,100,30),string.Empty , normStyle3) )
		{
			// Back discards the pending selection by resetting the toggles to the tank currently
			// in use; an unknown name falls back to medium.
			string TempOldTankName = playerController.GetPlayerTank(Network.player);

			switch (TempOldTankName)
			{
				case "p_Tank_01":
				currentSelectedTankLight = false;
				currentSelectedTankMedium = true;
				currentSelectedTankHeavy = false;
					break;
				case "p_Tank_02":
				currentSelectedTankLight = false;
				currentSelectedTankMedium = false;
				currentSelectedTankHeavy = true;
					break;
				case "p_Tank_03":
				currentSelectedTankLight = true;
				currentSelectedTankMedium = false;
				currentSelectedTankHeavy = false;
					break;
				default:
				currentSelectedTankLight= false;
				currentSelectedTankMedium= true;
				currentSelectedTankHeavy = false;
					break;
			}

			int TempOldTeamID = playerController.GetPlayerTeam(Network.player);
			switch (TempOldTeamID)
			{
			// With teams on, a team-0 player gets the smaller team preselected; on equal counts
			// neither toggle is set.
			case 0:
				currentSelectedTeamRed = false;
				currentSelectedTeamBlue = false;
				if ((GameStats.isTeamsOn) && (playerController.GetPlayerTeam(Network.player) == 0))
				{
					if (GameStats.playersInRedTeam < GameStats.playersInBlueTeam)
					{
						currentSelectedTeamRed = true;
					}
					else if (GameStats.playersInBlueTeam < GameStats.playersInRedTeam)
					{
						currentSelectedTeamBlue = true;
					}
				}
				break;
			case 1:
				currentSelectedTeamRed = true;
				currentSelectedTeamBlue = false;
				break;
			case 2:
				currentSelectedTeamRed = false;
				currentSelectedTeamBlue = true;
				break;
			default:
				currentSelectedTeamRed = false;
				currentSelectedTeamBlue = false;
				if ((GameStats.isTeamsOn) && (playerController.GetPlayerTeam(Network.player) == 0))
				{
					if (GameStats.playersInRedTeam < GameStats.playersInBlueTeam)
					{
						currentSelectedTeamRed = true;
					}
					else if (GameStats.playersInBlueTeam < GameStats.playersInRedTeam)
					{
						currentSelectedTeamBlue = true;
					}
				}
				break;
			}

			// change team
			if (GameStats.isTeamsOn && (playerController.GetPlayerTeam(Network.player) == 0))
			{
				if (GameStats.playersInRedTeam < GameStats.playersInBlueTeam)
				{
					playerController.SetPlayerTeam(Network.player,1); //change to red
				}
				else
				{
					playerController.SetPlayerTeam(Network.player,2); //change to blue
				}
				TankController tank = playerController.GetPlayerActiveTank(Network.player);
				playerController.networkView.RPC("SyncPlayerStatsWithActiveTank", RPCMode.All, Network.player, playerController.GetPlayerColor(Network.player), playerController.GetPlayerTeam(Network.player), playerController.GetPlayerTank(Network.player), options.playerName, playerController.GetPlayerKills(Network.player), playerController.GetPlayerTeamKills(Network.player), tank.networkView.viewID);
			}

			isTankSelecterOpen = false;

		}
		GUI.EndGroup();
	}

	// gui screen game is over
	void CreateVictoryScreen()
	{
		// get timestamp, the sound is played once when the screen opens
		bool TempPlaySound = (nextRoundTime == 0);
		if (nextRoundTime == 0)
		{
			// Example: opened at Time.time 100 with VictoryScreenTime 10 gives a deadline of 110.
			nextRoundTime = Time.time + VictoryScreenTime;
		}

		GUI.BeginGroup(new Rect(Screen.width/2 - windowWidth/2, Screen.height/2 - windowHeight/2, windowWidth, windowHeight));
		GUI.Box(new Rect(0,0,texVictoryBackground.width, texVictoryBackground.height), string.Empty);

		//write victory or loose label
		GUI.Label(new Rect(0,0,texVictoryBackground.width, texVictoryBackground.height), texVictoryBackground);

		GUIStyle TempReportStyle= new GUIStyle(mySkin.label);
		TempReportStyle.normal.textColor = Color.black;
		TempReportStyle.fontSize = 24;
		TempReportStyle.alignment = TextAnchor.MiddleCenter;

		// print color  logic and winning team string
		if (GameStats.isTeamsOn)
		{
			if (GameStats.redTeamKills >= Constants.killsToWinTeam)
			{
				GUI.Label(new Rect(0,0,texVictoryBackground.width,30), "Red Team wins", TempReportStyle);
				if (playerController.GetPlayerTeam(Network.player) == 1)
				{
					if (TempPlaySound) audio.PlayOneShot(sVictory);
				}
				else
				{
					if (TempPlaySound) audio.PlayOneShot(sLose);
				}
			}
			else if (GameStats.blueTeamKills >= Constants.killsToWinTeam)
			{
				GUI.Label(new Rect(0,0,texVictoryBackground.width,30), "Blue Team wins", TempReportStyle);
				if (playerController.GetPlayerTeam(Network.player) == 2)
				{
					if (TempPlaySound) audio.PlayOneShot(sVictory);
				}
				else
				{
					if (TempPlaySound) audio.PlayOneShot(sLose);
				}
			}
		}
		else
		{
			// In free-for-all the local player wins only if they reached killsToWin; every other
			// player sees Defeat.
			if (!GameStats.isTeamsOn && (playerController.GetPlayerKills(Network.player) >= Constants.killsToWin))
			{
				GUI.Label(new Rect(0,0,texVictoryBackground.width,30), "Victory", TempReportStyle);
				if (TempPlaySound) audio.PlayOneShot(sVictory);
			}
			else
			{
				GUI.Label(new Rect(0,0,texVictoryBackground.width,30), "Defeat", TempReportStyle);
				if (TempPlaySound) audio.PlayOneShot(sLose);
			}
		}
		GUI.BeginGroup(new Rect(20,30 , texVictoryBackground.width, texVictoryBackground.height-30));
		// Player stats are copied into an ArrayList so they can be sorted without touching the
		// dictionary; Sort uses PlayerStats' own comparison and throws if the type does not
		// provide one.
		ArrayList Mirror = new ArrayList();
		foreach (PlayerStats p in playerController.playerStats.Values)
		{
			Mirror.Add(p);
		}
		Mirror.Sort();
		foreach (PlayerStats p in Mirror)
		{
			GUILayout.BeginHorizontal();
				GUIStyle TempEndStyle = new GUIStyle(mySkin.label);
				TempEndStyle.fixedWidth = 190;
			GUILayout.Label(p.PlayerName, TempEndStyle);
			GUILayout.Label(p.Kills.ToString(), TempEndStyle);
			GUILayout.EndHorizontal();
		}

		GUILayout.Space(30);
		// Example: deadline 110 at Time.time 103.4 shows 6, since the cast truncates.
		GUILayout.Label("Next round in: " + (int)(nextRoundTime - Time.time));

		// Once the deadline passes, the sentinel is cleared for the next game. Only the server
		// calls ResetGame, and each client closes its own screen, which re-enables the end-of-game
		// check in OnGUI.
		if (Time.time > nextRoundTime)
		{
			nextRoundTime = 0;
			if (Network.isServer)
			{
				networking.ResetGame();
			}
			isVictoryScreenOpen = false;
		}
		GUI.EndGroup();
		// Two EndGroup calls close the inner list group and the outer window group.
		GUI.EndGroup();
	}
	// gui screen helpscreen
	void CreateHelpScreen()
	{
		GUI.BeginGroup(new Rect(Screen.width/2 - windowWidth/2, Screen.height/2 - windowHeight/2, windowWidth, windowHeight));
		// boxtexture
		GUI.Box(new Rect(0,0,windowWidth, windowHeight), string.Empty);
		//label
		GUI.Label(new Rect(0,0,windowWidth,windowHeight),texHelpScreen);

		// draw back button
		GUIStyle normStyle4 	= new GUIStyle(mySkin.button);
		normStyle4.normal.background 	= texBack;
		normStyle4.hover.background		= texBackDown;
		normStyle4.active.background	= texBackDown;

		if( GUI.Button(new Rect(windowWidth-100,windowHeight-30,100,30),string.Empty , normStyle4) )
		{
			isHelpScreenOpen = false;
		}
		GUI.EndGroup();
	}

	//give statistic-score to kongregate and open the victoryscreen
	public void GameOver()
	{
		// Set first so the next OnGUI pass skips the win check and does not call GameOver again.
		isVictoryScreenOpen = true;

		// track what tank was played by the local player
		string TempTankName = playerController.GetPlayerTank(Network.player);

		// Counts which tank the local player finished with, using the same prefab-to-class mapping
		// as the tank selector; unknown names are not counted.
		if (TempTankName != null)
		{
			switch (TempTankName)
			{
				case "p_Tank_01":
					Statistics.playedMediumTank++;
					KongregateAPI.SubmitStatistic("playedMediumTank", 1);
				break;
				case "p_Tank_02":
					Statistics.playedHeavyTank++;
					KongregateAPI.SubmitStatistic("playedHeavyTank", 1);
				break;
				case "p_Tank_03":
					Statistics.playedLightTank++;
					KongregateAPI.SubmitStatistic("playedLightTank", 1);
				break;
			}
		}

		// track gamewon and losses and streck
		if ((!GameStats.isTeamsOn && (playerController.GetPlayerKills(Network.player) >= Constants.killsToWin))
		    || ((GameStats.isTeamsOn && (playerController.GetPlayerTeam(Network.player) == 1) && (GameStats.redTeamKills >= Constants.killsToWinTeam)))
		    || ((GameStats.isTeamsOn && (playerController.GetPlayerTeam(Network.player) == 2) && (GameStats.blueTeamKills >= Constants.killsToWinTeam))))
		{
			Statistics.totalGamesWon++;
			Statistics.gamesWonInARow++;
			KongregateAPI.SubmitStatistic("totalGamesWon",1);
			// The streak is submitted as its running value, whereas the totals are submitted as
			// increments of 1.
			KongregateAPI.SubmitStatistic("gamesWonInARow",Statistics.gamesWonInARow);
		}
		else
		{
			Statistics.totalGamesLost++;
			// A loss resets the win streak to zero, and that zero is submitted.
			Statistics.gamesWonInARow = 0;
			KongregateAPI.SubmitStatistic("totalGamesLost",1);
			KongregateAPI.SubmitStatistic("gamesWonInARow",Statistics.gamesWonInARow);
		}
	}
	#endregion
}
