/*
 * Builds a scene's objects from its name. Build is handed to Engine.SceneBuilder by Game.Boot and
 * picks one builder per scene. Menu makes the camera and the menu script. Level and Training make
 * the camera, a global object with the shared scripts and music, the walls and the mouse plane,
 * then their own pieces. All of them copy references from Prefabs, so Prefabs.Build must have run
 * first. Positions are world units on the x–z floor, with y pointing up.
 */
using UnityEngine;

namespace Example
{
    // The scenes of the build: menu, level01..03 and training_level.
    public static class Scenes
    {
        /// <summary>
        /// Names are matched exactly. level01 and level02 get the same layout and music, differing
        /// only in their root object's name, and level03 differs from them only in music.
        /// </summary>
        public static void Build(string name)
        {
            switch (name)
            {
                case "menu":
                    Menu();
                    break;
                case "level01":
                    Level("p_level_01", "Jungle69");
                    break;
                case "level02":
                    Level("p_level_02", "Jungle69");
                    break;
                case "level03":
                    Level("p_level_03", "Desert Phantasia");
                    break;
                case "training_level":
                    Training();
                    break;
                default:
                    // Any other name logs an error and creates nothing.
                    Debug.LogError("Level '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                    break;
            }
        }

        static void Menu()
        {
            MainCamera();
            GameObject menu = new GameObject("Menu");
            MenuScript script = menu.AddComponent<MenuScript>();
            // myOptions points at the Options prefab object itself, not a copy of it.
            script.mySkin = Parts.Skin("menu_skin");
            script.myOptions = Prefabs.OptionsPrefab;
            script.myFont = new Font();
            // These are blank textures of the given pixel sizes; the nine button styles come from
            // Parts.Skin.
            script.texBackground = Parts.Tex("menu_background", 1024, 768);
            script.texMouse = Parts.Tex("mouse", 32, 32);
            script.texLevel01 = Parts.Tex("level01_preview", 300, 200);
            script.texLevel02 = Parts.Tex("level02_preview", 300, 200);
            script.texLevel03 = Parts.Tex("level03_preview", 300, 200);
            script.texHelp = Parts.Tex("help_menu", 537, 429);
            menu.AddComponent<Connection>();
            // The theme loops and, because it has a clip, starts on awake.
            Parts.Audio(menu, Parts.Clip("Theme"), true);
        }

        /// <summary>
        /// levelName names the level's root object, and music names the looping clip played on the
        /// global object.
        /// </summary>
        static void Level(string levelName, string music)
        {
            MainCamera();
            // GlobalScripts comes first, so the player controller and UI are added to the object
            // that already holds Constants, Networking and the music.
            GameObject global = GlobalScripts(music);
            PlayerController players = global.AddComponent<PlayerController>();
            UserInterface ui = global.AddComponent<UserInterface>();
            Hud(ui);

            GameObject level = Parts.Obj(levelName, null, 0, 0, 0);
            level.AddComponent<LevelController>();
            Walls(level);
            // The up set at z 4.5 starts solid, with its mesh at floor level. The down set at z
            // -4.5 has its mesh at y -1 and a trigger collider; see SwitchWall.
            SwitchWall(level, "up", 4.5f, 0);
            SwitchWall(level, "down", -4.5f, -1);

            // Four spawners sit at ±9 on the two axes, and each item spot is offset 2 towards the
            // centre. So the block at x -9 drops its items at x -7, and likewise for the other
            // three.
            Spawner("ItemSpawner_01", -9, 0, 2, 0);
            Spawner("ItemSpawner_02", 9, 0, -2, 0);
            Spawner("ItemSpawner_03", 0, 9, 0, -2);
            Spawner("ItemSpawner_04", 0, -9, 0, 2);

            // The spawn-point parent is at the origin, so the points' local positions are world
            // positions: four corners at x ±12, z ±8, and two at x ±4 on the middle line.
            GameObject spawns = Parts.Obj("PlayerSpawnpoints", null);
            players.playerSpawnPoint_00 = SpawnPoint(spawns, "PlayerSpawnpoint_00", -12, -8);
            players.playerSpawnPoint_01 = SpawnPoint(spawns, "PlayerSpawnpoint_01", 12, 8);
            players.playerSpawnPoint_02 = SpawnPoint(spawns, "PlayerSpawnpoint_02", -12, 8);
            players.playerSpawnPoint_03 = SpawnPoint(spawns, "PlayerSpawnpoint_03", 12, -8);
            players.playerSpawnPoint_04 = SpawnPoint(spawns, "PlayerSpawnpoint_04", -4, 0);
            players.playerSpawnPoint_05 = SpawnPoint(spawns, "PlayerSpawnpoint_05", 4, 0);

            MouseCollisionPlane();
        }

        // The training level: a dummy target that the turret shoots at.
        static void Training()
        {
            MainCamera();
            // Training also gets the global scripts and music, but no PlayerController,
            // UserInterface, switch walls, spawners or spawn points.
            GlobalScripts("Jungle69");
            GameObject level = Parts.Obj("p_level_training", null, 0, 0, 0);
            Walls(level);
            MouseCollisionPlane();

            // The dummy stands at x -11, on the line the turret fires along.
            GameObject dummy = Parts.Obj("DummyTarget", null, -11, 1, 0, "DummyTarget");
            // regenTime is 3. The dummy's 1.2 by 2 by 1.2 box is centred at y 1, so it spans from
            // the floor up to y 2.
            dummy.AddComponent<DummyTarget>().regenTime = 3;
            Parts.Box(dummy, 1.2f, 2, 1.2f);
            Parts.Anim(dummy, new string[] { "idle" }, "rise", "fall");
            dummy.AddComponent<NetworkView>();
            Parts.Mesh(Parts.Obj("dummy", dummy), Parts.Mat("dummy", 0.8f, 0.6f, 0.4f));

            // The turret carries the same DummyTarget tag as the dummy, and its controller gets
            // bulletBounces 1.
            GameObject turret = Parts.Obj("Turret", null, -2, 0.5f, 0, "DummyTarget");
            turret.AddComponent<TurretController>().bulletBounces = 1;
            Parts.Box(turret, 1.5f, 1, 1.5f);
            GameObject mesh = Parts.Obj("turret", turret);
            Parts.Mesh(mesh, Parts.Mat("turret_base", 0.4f, 0.4f, 0.4f));
            GameObject head = Parts.Obj("turret", mesh);
            // This sets rotation in world space. A 90 degree turn about y maps the head's local -z
            // to world -x, so L_Shoot at local z -1.2 lands at world (-3.2, 0.5, 0), facing the
            // dummy at x -11.
            head.transform.rotation = Quaternion.Euler(0, 90, 0);
            Parts.Mesh(head, Parts.Mat("turret_head", 0.5f, 0.5f, 0.5f));
            Parts.Obj("L_Shoot", head, 0, 0, -1.2f);
            Parts.Obj("L_Smoke", head, 0, 0.5f, 0);
            Parts.Obj("L_Explosion", mesh, 0, 0.5f, 0);
            // the barrel's housing, part of the level: a shot turns solid when it leaves it, and one
            // that comes back from the wall passes it and hits the turret
            GameObject barrel = Parts.Obj("turret_barrel", turret, -1.2f, 0, 0, "Level");
            // The barrel trigger is centred at world x -3.2 and is 0.8 wide, so it spans x -3.6 to
            // -2.8 and encloses L_Shoot. The turret's own box spans x -2.75 to -1.25, so the two
            // boxes do not overlap.
            Parts.Box(barrel, 0.8f, 1, 0.8f, true);

            GameObject fx = Parts.Obj("p_particle_DestroyableObject", turret);
            // Follows the tank's layout of damage and explosion emitters, but with InnerFire and
            // OuterFire in place of the cores, plus the shared FireShot set.
            fx.AddComponent<ParticleControllerDestroyableObject>();
            GameObject damage = Parts.Obj("DamageStatus", fx);
            Parts.Emitter(damage, "Smoke");
            Parts.Emitter(damage, "Fire");
            GameObject explosion = Parts.Obj("Explosion", fx);
            Parts.Emitter(explosion, "InnerFire");
            Parts.Emitter(explosion, "OuterFire");
            Parts.Emitter(explosion, "Smoke");
            Prefabs.FireShot(fx);
        }

        /// <summary>
        /// Placed 30 units above the origin and turned 90 degrees about x, so its forward axis
        /// points straight down at the floor.
        /// </summary>
        static void MainCamera()
        {
            GameObject go = Parts.Obj("Main Camera", null, 0, 30, 0, "MainCamera");
            go.transform.rotation = Quaternion.Euler(90, 0, 0);
            Camera camera = go.AddComponent<Camera>();
            // When the camera is orthographic, this is half the view height: 25 units across, a
            // little more than the 24 the walls span in z.
            camera.orthographicSize = 12.5f;
        }

        static GameObject GlobalScripts(string music)
        {
            GameObject global = new GameObject("GlobalScripts");
            // Constants is filled from Prefabs, so the prefabs must already exist or every
            // reference here is null.
            Prefabs.Fill(global.AddComponent<Constants>());
            Networking networking = global.AddComponent<Networking>();
            networking.sSwitchwalls = Parts.Clip("switchwalls");
            networking.sShield = Parts.Clip("shield");
            global.AddComponent<NetworkBuffer>();
            FloatingTextureGenerator floating = global.AddComponent<FloatingTextureGenerator>();
            // The floating-text plane is the prefab reference, not a copy. Eight materials give a
            // plus-kill and a minus-kill colour for each team.
            floating.texturePlane = Prefabs.FloatingTexturePlane;
            floating.plusKillRed = Parts.Mat("plusKill_red", 1, 0, 0);
            floating.plusKillBlue = Parts.Mat("plusKill_blue", 0, 0, 1);
            floating.plusKillYellow = Parts.Mat("plusKill_yellow", 1, 1, 0);
            floating.plusKillGreen = Parts.Mat("plusKill_green", 0, 1, 0);
            floating.minusKillRed = Parts.Mat("minusKill_red", 1, 0, 0);
            floating.minusKillBlue = Parts.Mat("minusKill_blue", 0, 0, 1);
            floating.minusKillYellow = Parts.Mat("minusKill_yellow", 1, 1, 0);
            floating.minusKillGreen = Parts.Mat("minusKill_green", 0, 1, 0);
            // The level music loops and plays on awake.
            Parts.Audio(global, Parts.Clip(music), true);
            global.AddComponent<NetworkView>();
            return global;
        }

        /// <summary>
        /// Only assigns blank textures, plain materials and sounds; the numbers are pixel
        /// dimensions.
        /// </summary>
        static void Hud(UserInterface ui)
        {
            ui.mySkin = Parts.Skin("ingame_skin");
            ui.texTankSelecter = Parts.Tex("tankselecter", 32, 32);
            ui.texTankSelecterDown = Parts.Tex("tankselecter_down", 32, 32);
            ui.texTankSelecterLabel = Parts.Tex("tankselecter_label", 250, 40);
            ui.texTankLight = Parts.Tex("tank_light", 158, 232);
            ui.texTankLight_MouseOver = Parts.Tex("tank_light_mouseover", 158, 232);
            ui.texTankLight_Active = Parts.Tex("tank_light_active", 158, 232);
            ui.texTankMedium = Parts.Tex("tank_medium", 158, 232);
            ui.texTankMedium_MouseOver = Parts.Tex("tank_medium_mouseover", 158, 232);
            ui.texTankMedium_Active = Parts.Tex("tank_medium_active", 158, 232);
            ui.texTankHeavy = Parts.Tex("tank_heavy", 158, 232);
            ui.texTankHeavy_MouseOver = Parts.Tex("tank_heavy_mouseover", 158, 232);
            ui.texTankHeavy_Active = Parts.Tex("tank_heavy_active", 158, 232);
            ui.texOptions = Parts.Tex("options", 32, 32);
            ui.texOptionsDown = Parts.Tex("options_down", 32, 32);
            ui.texOptionsLabel = Parts.Tex("options_label", 250, 40);
            ui.texBack = Parts.Tex("back", 100, 30);
            ui.texBackDown = Parts.Tex("back_down", 100, 30);
            ui.texHelpIcon = Parts.Tex("help_icon", 32, 32);
            ui.texHelpIconDown = Parts.Tex("help_icon_down", 32, 32);
            ui.texHelpScreen = Parts.Tex("help_screen", 544, 436);
            ui.texVictoryBackground = Parts.Tex("victory_background", 544, 436);
            ui.teamMaterialRed = Parts.Mat("team_red", 1, 0, 0);
            ui.teamMaterialBlue = Parts.Mat("team_blue", 0, 0, 1);
            ui.portraitAmy = Parts.Tex("portrait_amy", 100, 100);
            ui.portraitRussian = Parts.Tex("portrait_russian", 100, 100);
            ui.portraitGerman = Parts.Tex("portrait_german", 100, 100);
            ui.portraitRingRed = Parts.Tex("portrait_ring_red", 100, 100);
            ui.portraitRingBlue = Parts.Tex("portrait_ring_blue", 100, 100);
            ui.portraitRingYellow = Parts.Tex("portrait_ring_yellow", 100, 100);
            ui.portraitRingGreen = Parts.Tex("portrait_ring_green", 100, 100);
            ui.itemBox = Parts.Tex("item_box", 64, 64);
            ui.itemGuidedMissile = Parts.Tex("item_guidedmissile", 64, 64);
            ui.itemRocket = Parts.Tex("item_rocket", 64, 64);
            ui.itemMine = Parts.Tex("item_mine", 64, 64);
            ui.itemBoost = Parts.Tex("item_boost", 64, 64);
            ui.itemShield = Parts.Tex("item_shield", 64, 64);
            ui.itemSwitchwall = Parts.Tex("item_switchwall", 64, 64);
            ui.itemRepair = Parts.Tex("item_repair", 64, 64);
            ui.crosshair = Parts.Tex("crosshair", 32, 32);
            ui.hitpointFull = Parts.Tex("hitpoint_full", 24, 24);
            ui.hitpointEmpty = Parts.Tex("hitpoint_empty", 24, 24);
            ui.pointsBackground = Parts.Tex("points_background", 150, 40);
            ui.pointsBackgroundLong = Parts.Tex("points_background_long", 250, 40);
            ui.pointsOne = Parts.Tex("points_one", 30, 30);
            ui.pointsTwo = Parts.Tex("points_two", 30, 30);
            ui.pointsThree = Parts.Tex("points_three", 30, 30);
            ui.pointsFour = Parts.Tex("points_four", 30, 30);
            ui.pointsFive = Parts.Tex("points_five", 30, 30);
            ui.sVictory = Parts.Clip("victory");
            ui.sLose = Parts.Clip("lose");
        }

        // The outer walls of a 30 x 22 level.
        static void Walls(GameObject level)
        {
            // The north and south walls are 32 long and 1 deep, centred at z ±11.5, so their inner
            // faces are at z ±11. The west and east walls are 24 deep at x ±15.5, with inner faces
            // at x ±15, which gives the 30 by 22 floor. The long walls reach x ±16, overlapping
            // the side walls at the corners.
            Wall(level, "wall_north", 0, 11.5f, 32, 1);
            Wall(level, "wall_south", 0, -11.5f, 32, 1);
            Wall(level, "wall_west", -15.5f, 0, 1, 24);
            Wall(level, "wall_east", 15.5f, 0, 1, 24);
        }

        static void Wall(GameObject level, string name, float x, float z, float width, float depth)
        {
            // Each wall is centred at y 1 with height 2, so it stands from the floor to y 2, and
            // is tagged Level.
            GameObject wall = Parts.Obj(name, level, x, 1, z, "Level");
            Parts.Box(wall, width, 2, depth);
            Parts.Mesh(wall, Parts.Mat("wall", 0.5f, 0.4f, 0.3f));
        }

        // A switch wall set: the collider (solid while up), the trigger that holds it down
        // while a tank stands there, the mesh and its colour, which LevelController moves.
        static void SwitchWall(GameObject level, string set, float z, float meshY)
        {
            // Tagged SwitchWalls; the box is 6 long and 1 deep, running from x -3 to 3 at the
            // given z.
            GameObject collider = Parts.Obj("collider_switch-wall_" + set, level, 0, 1, z, "SwitchWalls");
            // The collider is a trigger exactly when the mesh is sunk below the floor. So the up
            // set (meshY 0) is solid, while the down set (meshY -1) lets things pass.
            Parts.Box(collider, 6, 2, 1, meshY < 0);
            GameObject trigger = Parts.Obj("trigger_switch-wall_" + set, collider);
            // The inner trigger covers the same box as its parent, and which script it gets
            // depends on the set.
            Parts.Box(trigger, 6, 2, 1, true);
            if (set == "up")
            {
                trigger.AddComponent<SwitchWallUpScript>();
            }
            else
            {
                trigger.AddComponent<SwitchWallDownScript>();
            }
            Parts.Mesh(Parts.Obj("MESH_switch-wall_" + set, level, 0, meshY, z), Parts.Mat("switch_wall", 0.6f, 0.5f, 0.4f));
            // The colour overlay shares the mesh's spot: up is coloured (1, 0.5, 0) and down (0,
            // 0.5, 1).
            Parts.Mesh(Parts.Obj("MESH_switch-wall_" + set + "_color", level, 0, meshY, z), Parts.Mat("switch_wall_" + set, set == "up" ? 1 : 0, 0.5f, set == "up" ? 0 : 1));
        }

        // An item spawner: a block of the level with the spot where its items appear.
        static void Spawner(string name, float x, float z, float itemX, float itemZ)
        {
            // Spawners are root objects, not children of the level object. Each is tagged Level
            // and has a solid 1.5 by 2 by 1.5 box.
            GameObject block = Parts.Obj(name, null, x, 1, z, "Level");
            Parts.Box(block, 1.5f, 2, 1.5f);
            Parts.Mesh(block, Parts.Mat("spawner", 0.4f, 0.5f, 0.4f));
            ItemSpawner spawner = block.AddComponent<ItemSpawner>();
            // spawnRate is 10, and every sr_ field is set to 1.
            spawner.spawnRate = 10;
            spawner.sr_Mine = 1;
            spawner.sr_Rocket = 1;
            spawner.sr_GuidedMissile = 1;
            spawner.sr_Speed = 1;
            spawner.sr_Shield = 1;
            spawner.sr_Repair = 1;
            spawner.sr_SwitchWall = 1;
            spawner.sr_ActiveShots = 1;
            spawner.sr_BulletBounces = 1;
            spawner.sr_BulletSpeed = 1;
            block.AddComponent<NetworkView>();
            // The item locator sits at y -0.5 in a block that stands at y 1, so items appear at y
            // 0.5.
            Parts.Obj("L_SpawnItem", block, itemX, -0.5f, itemZ);
        }

        static GameObject SpawnPoint(GameObject parent, string name, float x, float z)
        {
            GameObject point = Parts.Obj(name, parent, x, 0.5f, z);
            point.AddComponent<PlayerSpawnpoint>();
            // A 2 by 1 by 2 trigger at y 0.5, covering the floor up to y 1.
            Parts.Box(point, 2, 1, 2, true);
            return point;
        }

        static void MouseCollisionPlane()
        {
            GameObject plane = Parts.Obj("p_MouseCollisionPlane", null, 0, 0, 0);
            // A solid 60 by 60 slab, 0.02 thick, through y 0, wider than the 32 by 24 walled area.
            Parts.Box(plane, 60, 0.02f, 60);
        }
    }
}
