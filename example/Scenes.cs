// The scenes that the code loads, set up in code as the editor would: objects, their components and inspector
// fields, with blank sprites for art. Each object made here is kept by name for the typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using Archery;
using SWS;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Holds the objects by name for Fire and Press. A later Make with the same name replaces the
    /// earlier entry, and each scene build starts with this table cleared.
    /// </summary>
    public static readonly Dictionary<string, GameObject> named = new Dictionary<string, GameObject>();
    /// <summary>
    /// One shared clip is given to every shark part and to the wall.
    /// </summary>
    static readonly AudioClip impact = new AudioClip { name = "impact" };

    public static void Register()
    {
        var builders = new Dictionary<string, Action> { { "GunSelection", Shop }, { "GamePlay", GamePlay }, { "MultiPlayerLobby", Lobby }, { "Arena", Arena }, { "Bows", Bows } };
        foreach (var scene in builders)
        {
            // The builder clears the table first so that names from the previous scene don't
            // linger. Each lambda captures its own loop entry.
            SceneManager.sceneBuilders[scene.Key] = () => { named.Clear(); scene.Value(); };
        }
    }

    /// <summary>A bullet from the player toward the named object, in place of the gun script.</summary>
    public static void Fire(string target)
    {
        // Both "Player" and the target must be in the current scene's table. The bullet starts at
        // the player facing the target and then flies in its own Update.
        Vector3 from = named["Player"].transform.position;
        AS_Bullet bullet = new GameObject("Bullet").AddComponent<AS_Bullet>();
        bullet.transform.position = from;
        bullet.transform.rotation = Quaternion.LookRotation(named[target].transform.position - from);
    }

    static GameObject Make(string name, GameObject parent = null, string tag = "Untagged", bool active = true, float x = 0, float y = 0, float z = 0)
    {
        var made = new GameObject(name) { tag = tag };
        // With no parent the object sits at the root, and the x, y, z values are then world
        // coordinates.
        made.transform.parent = parent?.transform;
        made.transform.localPosition = new Vector3(x, y, z);
        // Activation comes last, after the tag, parent and position are in place.
        made.SetActive(active);
        return named[name] = made;
    }

    /// <summary>
    /// Panels are tagged UI so that they appear in the on list. They start hidden unless active is
    /// passed.
    /// </summary>
    static GameObject Panel(string name, GameObject parent = null, bool active = false) => Make(name, parent, "UI", active);

    static Text Label(string name, GameObject parent = null, string text = "")
    {
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>
    /// Makes three blank sprites, one per skin. Art("Gun2Skin") gives Gun2Skin1, Gun2Skin2 and
    /// Gun2Skin3.
    /// </summary>
    static Sprite[] Art(string prefix) => new[] { 1, 2, 3 }.Select(k => new Sprite { name = prefix + k }).ToArray();

    static void Shop()
    {
        GunSelection shop = Make("Shop").AddComponent<GunSelection>();
        shop.Load_Screen = Panel("LoadScreen");
        shop.FillBar = Make("FillBar", shop.Load_Screen).AddComponent<Slider>();
        shop.coinText = Label("Coins");
        shop.price = Label("Price");
        shop.note = Panel("Note");
        shop.noteDailogText = Label("NoteText", shop.note);
        shop.buyPanel = Panel("BuyPanel");
        shop.BuyDailogText = Label("BuyText", shop.buyPanel);
        // The play and buy buttons start shown, while the other panels start hidden.
        shop.playButton = Panel("PlayButton", null, true);
        shop.buyBtn = Panel("BuyButton", null, true);
        shop.Specs = Make("Specs").AddComponent<Image>();
        shop.Gun = Make("Gun").AddComponent<Image>();
        shop.gunSkin = new Image[3];
        shop.gunUiSprites = new GunUi[3];
        // Names count from 1 but the arrays from 0, hence i - 1. The three guns match the three in
        // the starting save data, and each skin button has a lock panel child named SkinNLock.
        for (int i = 1; i <= 3; i++)
        {
            GameObject skin = Make("Skin" + i);
            Panel("Skin" + i + "Lock", skin, true);
            skin.AddComponent<Button>();
            shop.gunSkin[i - 1] = skin.AddComponent<Image>();
            shop.gunUiSprites[i - 1] = new GunUi { gunSprite = Art("Gun" + i + "Skin"), gunSpecs = new Sprite { name = "Gun" + i + "Specs" }, gunSkin = Art("Gun" + i + "Icon") };
        }
    }

    static void GamePlay()
    {
        // The player stands at height 1, the same height as the thrower, the smoke grenade and the
        // path waypoints.
        Make("Player", null, "Player", true, 0, 1, 0).AddComponent<PlayerScript>();
        ShootWait wait = Make("ShootWait").AddComponent<ShootWait>();
        wait.shootWait = Make("CooldownBar", wait.gameObject).AddComponent<Image>();
        // There is one cooldown speed per gun.
        wait.ShootSpeed = new[] { 0.02f, 0.01f, 0.005f };
        wait.PuchaseDialouge = Panel("BuyBullets");

        // The grenade is built as a scene object and then registered as the thrower's prefab.
        // Register returns the object, which is why the explosion and smoke prefabs can be stored
        // by transform.
        GameObject grenade = Make("Grenade", null, "Grenade");
        grenade.AddComponent<Rigidbody>();
        grenade.AddComponent<Collider>();
        GernadeExplosion blast = grenade.AddComponent<GernadeExplosion>();
        blast.radius = 8;
        blast.explosionPrefab = Resources.Register(Make("Explosion", null, "Effect")).transform;
        // The thrower starts inactive, with a hand grenade as its child.
        Bombthrow thrower = Make("Thrower", null, "Untagged", false, 0, 1, 0).AddComponent<Bombthrow>();
        Make("HandGrenade", thrower.gameObject, "Grenade");
        thrower.gernade = Resources.Register(grenade);
        thrower.speed = 40;
        SmokeGernade smoke = Make("SmokeGrenade", null, "Grenade", false, 0, 1, 10).AddComponent<SmokeGernade>();
        smoke.explosiveDelay = 3;
        smoke.smokePrefab = Resources.Register(Make("Smoke", null, "Effect")).transform;

        // There are two sharks, each on its own path at distance 20 or 30. Objectives 2 and the
        // count text "2" match them.
        Shark("Shark1", false).GetComponent<splineMove>().pathContainer = Path("Path1", 20);
        Shark("Shark2", false).GetComponent<splineMove>().pathContainer = Path("Path2", 30);
        Wall();
        LevelManager level = Make("Level").AddComponent<LevelManager>();
        level.Objectives = 2;
        level.Game_Elements = new LevelManager.GameElements { shark_count_text = Label("SharkCount", null, "2"), levelCompletePanel = Panel("LevelComplete") };
    }

    /// <summary>A shark: its body part on its root, its head part in front, both with the impact sound.</summary>
    static GameObject Shark(string name, bool prefab)
    {
        // The shark root carries the body part and the damage and AI scripts. The head part is a
        // child at x 2.
        GameObject shark = Make(name, null, "EnemyShark");
        shark.AddComponent<Rigidbody>();
        shark.AddComponent<splineMove>();
        shark.AddComponent<SharkAI>();
        shark.AddComponent<DamageManager>();
        Hit_Body body = shark.AddComponent<Hit_Body>();
        shark.GetComponent<Collider>().size = new Vector3(3, 1, 1);
        body.DamageMult = 1.25f;
        Hit_Head head = Make(name + "Head", shark, "Untagged", true, 2, 0, 0).AddComponent<Hit_Head>();
        // Both parts point at the shark root and play the impact clip.
        body.RootObject = head.RootObject = shark;
        body.Sound = head.Sound = impact;
        // Arena sharks get a PhotonView and are registered, so they can be loaded by name like the
        // other registered objects. GamePlay sharks stay plain scene objects.
        if (prefab)
        {
            shark.AddComponent<PhotonView>();
            Resources.Register(shark);
        }
        return shark;
    }

    /// <summary>A path back and forth across the line of fire, at distance z.</summary>
    static PathManager Path(string name, float z)
    {
        PathManager path = Make(name).AddComponent<PathManager>();
        // Two waypoints at x -1 and 1, height 1 and distance z, so a shark on the path crosses in
        // front of a player at the origin.
        path.waypoints = new[] { Make(name + "A", path.gameObject, "Untagged", true, -1, 1, z).transform, Make(name + "B", path.gameObject, "Untagged", true, 1, 1, z).transform };
        return path;
    }

    static void Wall()
    {
        // The wall stands at z 40, behind the farther path at 30, and is 100 by 100. A bullet that
        // misses every shark still hits it, plays the impact clip and is destroyed.
        GameObject wall = Make("Wall", null, "Untagged", true, 10, 1, 40);
        wall.AddComponent<Collider>().size = new Vector3(100, 100, 1);
        wall.AddComponent<Hit_Normal>().Sound = impact;
    }

    static void Lobby()
    {
        // The lobby builds no objects. It joins the room as "Archer", becoming the first player
        // and so the master, and loads Arena at once.
        PhotonNetwork.JoinRoom("Archer");
        PhotonNetwork.LoadLevel("Arena");
    }

    static void Arena()
    {
        // The player is built in the scene and registered under the name "Player", the prefab name
        // that Opponent joins with. Its PlayerManager gets an empty ToggleEvent.
        GameObject player = Make("Player");
        player.AddComponent<PhotonView>();
        player.AddComponent<PlayerManager>().OnStartLocalPlayer = new ToggleEvent();
        GunHanddle gun = player.AddComponent<GunHanddle>();
        // The bow sits half a unit in front of the player, and released arrows start from it.
        gun.bow = Make("Bow", player, "Untagged", true, 0, 0, 0.5f).transform;
        gun.arrow = Make("Arrow").AddComponent<AS_Bullet>();
        Resources.Register(gun.arrow.gameObject);
        foreach (string cam in new[] { "PlayerCam", "BowCam" })
        {
            // Both cameras are children of the player, so Show lists them as Player/PlayerCam and
            // Player/BowCam.
            Make(cam, player).AddComponent<Camera>().gameObject.AddComponent<camScript>();
        }
        Resources.Register(player);
        GameObject arrowCamera = Make("ArrowCamera");
        arrowCamera.AddComponent<PhotonView>();
        arrowCamera.AddComponent<Camera>();
        arrowCamera.AddComponent<BulletTimeCamera>();
        Resources.Register(arrowCamera);

        GameManagerforMultiplayer game = Make("GameManager").AddComponent<GameManagerforMultiplayer>();
        game.playerPrefab = player;
        game.arrowCam = arrowCamera;
        // Both camera arrays are given two empty slots.
        game.localPlayerCam = new Camera[2];
        game.remortPlayerCam = new Camera[2];
        // The opponent spawns at Spawn2, at x 3, which is spawnPoints[1].
        game.spawnPoints = new[] { Make("Spawn1", null, "Untagged", true, 0, 1, 0).transform, Make("Spawn2", null, "Untagged", true, 3, 1, 0).transform };
        game.turnText = Label("TurnCount");
        game.turnTimerText = Label("TurnTimer");
        game.matchSetText = Label("Set");
        game.pingText = Label("Ping");
        // Arena sharks are the registered kind. Their paths reuse the names Path1 and Path2, as in
        // GamePlay.
        game.Sharks = new[] { Shark("Shark1", true), Shark("Shark2", true) };
        game.pathManager = new[] { Path("Path1", 20), Path("Path2", 30) };
        Wall();

        MultiPlayerGamePlayManager match = Make("MatchUI").AddComponent<MultiPlayerGamePlayManager>();
        match.opponentName = Label("OpponentName");
        match.activePlayer = Label("ActivePlayer");
        match.yourScore = Label("YourScore");
        match.opponentScore = Label("OpponentScore");
        match.youWins = Label("YourWins");
        match.opponentWins = Label("OpponentWins");
        match.clockText = Label("Clock");
        match.resultPanel = Panel("ResultPanel");
        // The result text sits inside the result panel, which stays hidden until MatchEnd shows
        // it.
        match.resultText = Label("Result", match.resultPanel);
    }

    static void Bows()
    {
        // TurnManager is made before the bows and given an empty list, because each BowController
        // adds itself to that list in its Start.
        Make("TurnManager").AddComponent<TurnManager>().players = new List<BowController>();
        Make("Bow1").AddComponent<BowController>();
        Make("Bow2").AddComponent<BowController>();
    }
}
