/*
 * Drives the menu, the host window, the in-game HUD and the in-game windows through Play, clicking
 * controls by text or texture. Each test then reads back GUI.Controls, Options or
 * PlayerController. In-game tests host first with Play.Host and usually click "back" to close the
 * window hosting opens. Typed text, toggles and slider clicks are given 0.04 to 0.06 s of play
 * before their effect is read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The menu, hosting on this machine, the HUD and the in-game windows, played from the start.
public class MenuTests
{
    /// <summary>
    /// Looked up by clone name on each read, so it returns the Options object currently in the
    /// scene; with none, Find returns null and the read throws.
    /// </summary>
    static Options Options
    {
        get { return GameObject.Find("Options(Clone)").GetComponent<Options>(); }
    }

    [Fact]
    public void MenuButtonsOpenTheirWindows()
    {
        using (Play play = new Play())
        {
            play.Click("btn_host");
            Assert.True(play.Shows("Teams"));
            play.Click("btn_join");
            Assert.True(play.Shows("Refresh"));
            // Opening the join window hides the host window's Teams control.
            Assert.False(play.Shows("Teams"));
            play.Click("btn_help");
            Assert.True(play.Shows("help_menu"));
            play.Click("btn_options");
            Assert.True(play.Shows("Player Name: "));
            play.Click("btn_credits");
            // Credits are matched by prefix across GUI.Controls.
            Assert.Contains(GUI.Controls, c => c.text != null && c.text.StartsWith("Programming"));
        }
    }

    [Fact]
    public void MenuOptionsStripTheNameAndSetTheMusic()
    {
        using (Play play = new Play())
        {
            AudioSource music = GameObject.Find("Menu").audio;
            play.Click("btn_options");
            play.Click("newplayer");
            // "Ann Lee Smith" becomes "AnnLeeSm": spaces dropped and the rest cut to 8 characters.
            play.Do("type Ann Lee Smith", "wait 0.06");
            Assert.Equal("AnnLeeSm", Options.playerName);

            Assert.False(music.mute);
            // Index 0 picks the first "On" control, the music toggle; its flag changes at once,
            // the mute only after the 0.04 s wait.
            play.Click("On", 0);
            Assert.False(Options.isMusicOn);
            play.Do("wait 0.04");
            Assert.True(music.mute);

            GUIControl slider = GUI.Controls.First(c => c.kind == GUIControlKind.Slider);
            // Clicks a quarter of the way along the slider, formatted with the invariant culture
            // so the command keeps a decimal point. A sound volume of 0.25 leaves the music at a
            // tenth, 0.025.
            play.Do(string.Format(System.Globalization.CultureInfo.InvariantCulture, "click {0} {1}",
                slider.rect.x + slider.rect.width / 4, slider.rect.y + slider.rect.height / 2), "wait 0.06");
            Assert.Equal(0.25f, Options.soundVolume, 2);
            Assert.Equal(0.025f, music.volume, 3);

            Assert.True(Options.isSoundFXOn);
            // With music off, the plain "On" click is expected to reach the sound-effects toggle.
            play.Click("On");
            Assert.False(Options.isSoundFXOn);
        }
    }

    [Fact]
    public void HostWindowChoosesTheLevelAndRefusesAnEmptyName()
    {
        using (Play play = new Play())
        {
            play.Click("btn_host");
            // From the default, "<" shows Desert Storm for 2 players and ">" returns to Jungle
            // Trouble for 4, the level a plain host gets.
            play.Click("<");
            Assert.True(play.Shows("Desert Storm"));
            Assert.True(play.Shows("2 Players"));
            play.Click(">");
            Assert.True(play.Shows("Jungle Trouble"));
            Assert.True(play.Shows("4 Players"));

            play.Click("newGame");
            // A bare "type" leaves the name empty; creating then shows an error that OK closes,
            // and the menu scene stays loaded.
            play.Do("type", "wait 0.06");
            play.Click("btn_create");
            Assert.True(play.Shows("Gamename must not be empty"));
            play.Click("OK");
            Assert.False(play.Shows("Gamename must not be empty"));
            Assert.Equal("menu", Application.loadedLevelName);
        }
    }

    [Fact]
    public void HostingSpawnsTheColouredTankWithItsHud()
    {
        using (Play play = new Play())
        {
            play.Host("alpha");
            TankController tank = play.Tank;
            Assert.Equal("p_Tank_01(Clone)", tank.name);
            Assert.True(Network.isServer);
            // Materials 0 and 4 of this turret part must share one colour.
            Renderer paint = tank.Turret.Find("Tank_Turret1/Tank_Char/Skeleton_Char/transform1/joint5").renderer;
            Assert.Equal(paint.materials[0].color, paint.materials[4].color);
            Assert.Equal(1, tank.transform.Find("p_particle_Tank/SpawnTank").particleEmitter.emitted);
            Assert.NotNull(GameObject.Find("p_item_ShieldStart(Clone)"));
            Assert.True(tank.IsShielded);
            // The tank is matched to a spawn point on x and z only.
            Assert.Contains(play.Global<PlayerController>().playerSpawnArray, p => p.transform.position.x == tank.transform.position.x
                && p.transform.position.z == tank.transform.position.z);

            Assert.True(play.Shows("portrait_ring_red"));
            Assert.True(play.Shows("portrait_amy"));
            // Three full hit-point icons, one per hit point of the medium tank.
            Assert.Equal(3, GUI.Controls.Count(c => c.texture == "hitpoint_full"));
            Assert.True(play.Shows("newplayer"));
            Assert.True(play.Shows("item_box"));
            Assert.True(play.Shows("tank_medium_active"));
        }
    }

    [Fact]
    public void TankSelecterRespawnsWithTheChosenTankAndBackKeepsIt()
    {
        using (Play play = new Play())
        {
            play.Host("alpha");
            play.Click("tank_heavy");
            // Accepting another tank destroys the current one; after 5.1 s the heavy p_Tank_02
            // respawns with 4 hit points and the kill count stays 0.
            play.Click("Accept");
            Assert.False(play.Tank.isAlive);
            play.Do("wait 5.1");
            Assert.Equal("p_Tank_02(Clone)", play.Tank.name);
            Assert.Equal(4f, play.Tank.MaxHitpoints);
            Assert.Equal(0, play.Global<PlayerController>().GetPlayerKills(Network.player));

            play.Click("tankselecter");
            play.Click("tank_light");
            Assert.True(play.Shows("tank_light_active"));
            // Picking the light tank and pressing back discards the choice: heavy stays active and
            // stored.
            play.Click("back");
            play.Click("tankselecter");
            Assert.True(play.Shows("tank_heavy_active"));
            Assert.Equal("p_Tank_02", play.Global<PlayerController>().GetPlayerTank(Network.player));
        }
    }

    [Fact]
    public void InGameOptionsRestoreOnBackSyncOnAcceptAndDisconnect()
    {
        using (Play play = new Play())
        {
            play.Host("alpha");
            // The RPC goes to the server, here this same process, and leaves Options.isServer set.
            play.Global<Networking>().networkView.RPC("RequestSyncOptions", RPCMode.Server);
            Assert.True(Options.isServer);
            play.Click("back");
            play.Click("options");
            Assert.True(play.Shows("Gamename: alpha"));
            Assert.True(play.Shows("ServerIP: 127.0.0.1"));
            play.Click("newplayer");
            play.Do("type Bob", "wait 0.06");
            // Back discards the typed name; the second time, Accept stores "Bob" in
            // PlayerController.
            play.Click("back");
            Assert.Equal("newplayer", Options.playerName);

            play.Click("options");
            play.Click("newplayer");
            play.Do("type Bob", "wait 0.06");
            play.Click("Accept");
            Assert.Equal("Bob", play.Global<PlayerController>().GetPlayerName(Network.player));

            // In game the music plays from GlobalScripts, not Menu; muted, its volume reads 0.1.
            AudioSource music = GameObject.Find("GlobalScripts").audio;
            Assert.False(music.mute);
            play.Click("options");
            play.Click("On", 0);
            play.Do("wait 0.04");
            Assert.True(music.mute);
            Assert.Equal(0.1f, music.volume, 3);

            play.Click("btn_disconnect");
            Assert.Equal("menu", Application.loadedLevelName);
            Assert.False(Network.isServer);
        }
    }

    [Fact]
    public void HelpScreenOpensAndCloses()
    {
        using (Play play = new Play())
        {
            play.Host("alpha");
            play.Click("back");
            play.Click("help_icon");
            Assert.True(play.Shows("help_screen"));
            play.Click("back");
            Assert.False(play.Shows("help_screen"));
        }
    }

    [Fact]
    public void KongregateApiAndSignInNameTheDefaultPlayerAndStatisticsReachThePage()
    {
        using (Play play = new Play())
        {
            // Messages go straight to Options(Clone) as pipe-separated strings; "Jo Doe Longname"
            // becomes "JoDoeLongn", spaces dropped and 10 characters kept.
            play.Do("send Options(Clone) OnKongregateAPILoaded 7|Jo Doe Longname|t", "wait 0.04");
            Assert.Equal("JoDoeLongn", Options.playerName);
            // A sign-in name replaces only the default "newplayer", so it is ignored until the
            // name is reset.
            play.Do("send Options(Clone) OnKongregateUserSignedIn 8|Al Bo|t", "wait 0.04");
            Assert.Equal("JoDoeLongn", Options.playerName);
            Options.playerName = "newplayer";
            play.Do("send Options(Clone) OnKongregateUserSignedIn 8|Al Bo|t", "wait 0.04");
            Assert.Equal("AlBo", Options.playerName);

            play.Host("alpha");
            play.Click("back");
            // A shot fired 3 s after hosting reaches the page as an ExternalCall in the log.
            play.Do("wait 3", "key Fire1", "wait 0.06");
            Assert.Contains("ExternalCall: kongregate.stats.submit(\"shotsFired\", 1)", play.Log);
        }
    }
}
