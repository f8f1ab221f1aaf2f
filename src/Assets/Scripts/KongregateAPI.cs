/*
 * Connects the game to the Kongregate web page when it runs in a browser player. Awake injects
 * JavaScript that makes the page call back with the signed-in user's details. Both callbacks parse
 * that '|'-joined text into static fields and may seed the player name.
 */
using UnityEngine;

public class KongregateAPI :CartoonTanksBaseClass
{
    private static bool isKongregate = false;
    private static int userId = 0;
    private static string username = "Guest";
    private static string gameAuthToken = string.Empty;

    void Awake()
    {
        DontDestroyOnLoad(this.gameObject);
        options = GetComponent<Options>();
        Application.ExternalEval("if(typeof(kongregateUnitySupport) != 'undefined'){ kongregateUnitySupport.initAPI('Options(Clone)', 'OnKongregateAPILoaded');};");
        // The page addresses its messages to an object named 'Options(Clone)', so these callbacks
        // only arrive when this script sits on that object.
        Application.ExternalEval(
          "kongregate.services.addEventListener('login', function(){   var services = kongregate.services;   var params=[services.getUserId(), services.getUsername(), services.getGameAuthToken()].join('|');   kongregateUnitySupport.getUnityObject().SendMessage('Options(Clone)', 'OnKongregateUserSignedIn', params);});");
    }

    void OnKongregateAPILoaded(string _userInfoString)
    {
        isKongregate = true;
        OnKongregateUserSignedIn(_userInfoString);
    }

    void OnKongregateUserSignedIn(string _userInfoString)
    {
        // Expects 'id|name|token', so '42|Tank Ace Player|abc' gives userId 42.
        string[] _parameters = _userInfoString.Split ("|"[0]);
        userId = System.Int32.Parse(_parameters[0]);
        username = _parameters[1];
        gameAuthToken = _parameters[2];

        if (options.playerName.Equals("newplayer")) {
            // Only a default profile is renamed: 'Tank Ace Player' loses its spaces to become
            // 'TankAcePlayer', then is cut to 10 characters, giving 'TankAcePla'.
            string _playerName = username.Replace(" ",string.Empty);
             _playerName = _playerName.Substring(0, Mathf.Min(10, _playerName.Length));
            options.playerName = _playerName;
        }


    }


    public static void SubmitStatistic(string _statisticName, uint _value)
    {
        Application.ExternalCall("kongregate.stats.submit", _statisticName, _value);
    }

    // Use this for initialization
    void Start()
    {
       
    }
}
