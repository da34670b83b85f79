/*
 * Build assembles the whole scene in code, mostly through Obj and Add, and returns a MainScene
 * that holds the components a caller needs. The menu and game controllers are linked both ways. UI
 * widgets are parented under the canvas page that owns them, and panels meant to open later are
 * created inactive. The particles, the six fighter prefabs and the tournament lines are registered
 * in Resources by name, which is how PhotonNetwork.Spawn later finds a prefab through
 * Resources.Load. Fighter and Part build each prefab's body and colliders, and Tournament lays out
 * the bracket's line positions.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Chat.Demo;
using Photon.Pun;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The main scene built in code, as the Unity editor would load it: pages, panels, the
/// GameController, the camera and the fighter prefabs, every field the scripts use wired.
/// </summary>
public class MainScene
{
    /// <summary>
    /// These handles come back from Build so that a caller such as Program can reach the components
    /// directly, for example scene.game.photonView for RPCs, without searching the scene.
    /// </summary>
    public MenuController menu;
    public GameController game;
    public Setting setting;
    public CameraControl cam;
    public TournamentBoard_controller board;
    public ChatGui chat;
    public ChannelSelector channel;
    public ChatAppIdCheckerUI appIdChecker;
    public IgnoreUiRaycastWhenInactive chatPanel;

    /// <summary>
    /// SetParent with false keeps the new object's local position at zero under its parent, and a
    /// null parent leaves it at the root. Passing active false hides a panel until something shows
    /// it.
    /// </summary>
    static GameObject Obj(string name, Transform parent, bool active = true)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Each call makes a separate child object, so two components added this way never share a
    /// GameObject. Sound and Check put further components onto the returned component's object.
    /// </summary>
    static T Add<T>(string name, Transform parent) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    /// <summary>
    /// Calls make with 0 to count-1 in order. For example, Many(8, i =&gt; 40f * i) gives 0, 40, …
    /// 280.
    /// </summary>
    static T[] Many<T>(int count, System.Func<int, T> make) => Enumerable.Range(0, count).Select(make).ToArray();

    /// <summary>
    /// The clips are named name plus their index. Sound("voice", root, 9) gives voice0 to voice8,
    /// so SoundEntity.Play takes indexes 0 to 8.
    /// </summary>
    static SoundEntity Sound(string name, Transform parent, int clips)
    {
        var se = Add<SoundEntity>(name, parent);
        se.source = se.gameObject.AddComponent<AudioSource>();
        se.clips = Many(clips, i => new AudioClip { name = name + i });
        return se;
    }

    static Checkbox Check(string name, Transform parent)
    {
        var box = Add<Checkbox>(name, parent);
        Add<Image>("mark", box.transform);
        return box;
    }

    /// <summary>
    /// Nothing runs here beyond construction; Program runs the first frame only after Build
    /// returns.
    /// </summary>
    public static MainScene Build()
    {
        var s = new MainScene();
        var canvas = Obj("Canvas", null).transform;
        var menu = s.menu = Add<MenuController>("MenuController", null);
        var game = s.game = Add<GameController>("GameController", null);
        // Program sends RPCs through scene.game.photonView, and MonoBehaviourPun.photonView looks
        // for a PhotonView on the same object, so this component must sit on the GameController's
        // object.
        game.gameObject.AddComponent<PhotonView>();
        game.menucon = menu;
        menu.gamecon = game;
        // This list starts empty. Program's spawn command looks up a player's ActorNumber here and
        // uses that index to pick player_start[0] or [1].
        game.ActorQueue = new List<int>();

        menu.debugMessage = Add<Text>("Debug", canvas);
        menu.connectPage = Obj("ConnectPage", canvas);
        // The page is assigned and its transform kept in one expression, so the room widgets below
        // are parented under joinPage and the game widgets under gameUI.
        var room = (menu.joinPage = Obj("RoomPage", canvas)).transform;
        var ui = (menu.gameUI = Obj("GameUI", canvas)).transform;
        menu.offlineUI = Obj("OfflinePage", canvas);

        menu.servername = Add<Text>("ServerName", room);
        menu.serverlist_menu = Obj("ServerList", room, false);
        menu.Findingmatch = Obj("Finding", room, false);
        menu.JoinCode = Obj("JoinCode", room, false);
        menu.inputCode = Add<InputField>("inputCode", menu.JoinCode.transform);
        menu.CreateMenu = Obj("CreateMenu", room, false);
        var creation = menu.CreateMenu.AddComponent<RoomCreation>();
        creation.dual_mode = Add<Image>("dual", menu.CreateMenu.transform);
        creation.tour_mode = Add<Image>("tour", menu.CreateMenu.transform);

        menu.scoring = Add<Text>("Score", ui);
        menu.gameState = Add<Text>("RoomName", ui);
        menu.myqueueInfo = Add<Text>("Queue", ui);
        menu.player1_name = Add<Text>("Player1Name", ui);
        menu.player2_name = Add<Text>("Player2Name", ui);
        menu.side_1_light = Add<Image>("Side1Light", ui);
        menu.side_2_light = Add<Image>("Side2Light", ui);
        menu.Mobile_overlay = Obj("MobilePad", ui, false);
        menu.Mobile_overlay2 = Obj("MobilePad2", ui, false);
        menu.SelectCharMenu = Obj("SelectChar", ui, false);
        menu.SelectCharMenu2 = Obj("SelectChar2", ui, false);
        menu.scoreboard = Obj("Scoreboard", ui, false);
        // These build ten rows, where index i of icons, names and scores belongs to the same row.
        var board = menu.scoreboardman = menu.scoreboard.AddComponent<Scoreboard_manager>();
        board.my_cursor = Obj("cursor", board.transform).transform;
        board.icons = Many(10, i => Add<Image>("icon" + i, board.transform));
        board.names = Many(10, i => Add<Text>("name" + i, board.transform));
        board.scores = Many(10, i => Add<Text>("score" + i, board.transform));

        menu.Settingpad = Obj("Settings", canvas, false);
        // Setting sits on Settingpad itself, so pad, the transform of set, is the panel that holds
        // the five tab objects.
        var set = s.setting = menu.Settingpad.AddComponent<Setting>();
        set.menucon = menu;
        var pad = set.transform;
        set.General = Obj("General", pad);
        set.Display = Obj("Display", pad);
        set.Graphics = Obj("Graphics", pad);
        set.sounds = Obj("Sounds", pad);
        set.control = Obj("Control", pad);
        set.invertX = Check("invertX", set.General.transform);
        set.invertY = Check("invertY", set.General.transform);
        set.isFullsce = Check("fullscreen", set.Display.transform);
        set.Screenres = Add<Dropdown>("screenres", set.Display.transform);
        set.grphic_lvl = Add<Dropdown>("graphic_lvl", set.Graphics.transform);
        set.master = Add<Slider>("master", set.sounds.transform);
        set.music = Add<Slider>("music", set.sounds.transform);
        set.se = Add<Slider>("se", set.sounds.transform);
        set.voice = Add<Slider>("voice", set.sounds.transform);

        menu.postProcess = Obj("PostProcess", null);
        menu.sun = Add<Light>("Sun", null);
        menu.sm = Sound("Music", null, 1);
        menu.se = Sound("SE", null, 1);

        game.stage = Obj("Stage", null).transform;
        // The start points are 4 units apart on x. Once a fighter faces the other along x, its
        // reach box lies 1.2 ahead, at about x = -0.8 for the first fighter. The second fighter's
        // 0.5-wide hitbox begins at x = 1.75, which leaves a gap of about 2.55.
        game.player_start = new[] { Obj("Start1", null).transform, Obj("Start2", null).transform };
        game.player_start[0].position = new Vector3(-2, 0, 0);
        game.player_start[1].position = new Vector3(2, 0, 0);
        game.light_1 = Add<MeshRenderer>("Light1", game.stage);
        game.light_2 = Add<MeshRenderer>("Light2", game.stage);
        game.baseLight = new Material { name = "baseLight" };
        game.gainLight = new Material { name = "gainLight" };

        var cam = s.cam = game.cam_con = Add<CameraControl>("Main Camera", null);
        cam.gameObject.AddComponent<Camera>();
        cam.targets = new List<Transform>();
        cam.offSet = new Vector3(0, 3, -8);
        cam.min_zoom = 3;
        cam.max_zoom = 8;
        cam.min_z = 8;
        cam.max_z = 14;
        cam.basePos = new Vector3(0, 4, -12);
        cam.basePos2 = new Vector3(0, 10, -20);

        // Both particles are registered first, so all six fighter prefabs refer to these same two
        // objects.
        var hit = Resources.Add("HitParticle", new GameObject("HitParticle"));
        var body = Resources.Add("BodyParticle", new GameObject("BodyParticle"));
        // Only the four names ending in bot get isBot true. These names are the prefab names that
        // Spawn loads.
        foreach (var name in new[] { "player", "player2", "passive_bot", "easy_bot", "normal_bot", "hard_bot" })
            Resources.Add(name, Fighter(name, name.EndsWith("bot"), hit, body));

        s.board = Tournament(canvas);
        s.chatPanel = Obj("Chat", canvas, false).AddComponent<IgnoreUiRaycastWhenInactive>();
        var chat = s.chatPanel.transform;
        s.chat = Add<ChatGui>("ChatGui", chat);
        // This Text must be set, because ChatGui.ShowChannel writes the channel name into it.
        s.chat.CurrentChannelText = Add<Text>("Channel", s.chat.transform);
        s.channel = Add<ChannelSelector>("ChannelSelector", chat);
        Add<Text>("label", s.channel.transform);
        s.appIdChecker = Add<ChatAppIdCheckerUI>("AppIdChecker", chat);
        s.appIdChecker.Description = Add<Text>("Description", s.appIdChecker.transform);
        return s;
    }

    // A fighter: the body turns to face the other side at Start, with its sword and reach in
    // front, so a few steps and a lunge reach the other fighter.
    static GameObject Fighter(string name, bool bot, GameObject hit, GameObject body)
    {
        // The Rigidbody, the PhotonView and the controller go on the root, while the colliders go
        // under body. Rotating playerbody therefore carries the hitbox, the sword and the reach
        // with it.
        var root = new GameObject(name);
        root.AddComponent<Rigidbody>();
        root.AddComponent<PhotonView>();
        var pc = root.AddComponent<PlayerController>();
        pc.anim = root.AddComponent<Animator>();
        pc.isBot = bot;
        pc.controls = new bool[4];
        pc.movespeed = 2;
        pc.smoothactionmul = 10;
        pc.thrustspeed = 2;
        pc.HitParticle = hit;
        pc.BodyParticle = body;
        pc.nameTxt = Add<Text>("name", root.transform);
        pc.se = Sound("se", root.transform, 3);
        pc.voicese = Sound("voice", root.transform, 9);
        pc.playerbody = Obj("body", root.transform);
        var parts = pc.playerbody.transform;
        // The hitbox spans y 0 to 2. The sword runs along z from 0.3 to 1.1 at chest height, and
        // the reach trigger covers z 1.1 to 1.3, just past the sword tip.
        Part("hitbox", parts, "Player", new Vector3(0, 1, 0), new Vector3(0.5f, 2, 0.5f), pc);
        Part("sword", parts, "Sword", new Vector3(0, 1, 0.7f), new Vector3(0.1f, 0.1f, 0.8f), pc);
        // A null owner means the reach gets no Ref_parent. isTrigger is set on the collider that
        // Part returns.
        Part("reach", parts, "Untagged", new Vector3(0, 1, 1.2f), new Vector3(0.1f, 0.1f, 0.2f), null).isTrigger = true;
        return root;
    }

    /// <summary>
    /// The tag goes on the collider's own object. A non-null owner adds a Ref_parent pointing back
    /// at the PlayerController, which in Fighter only the hitbox and the sword receive.
    /// </summary>
    static BoxCollider Part(string name, Transform parent, string tag, Vector3 center, Vector3 size, PlayerController owner)
    {
        var box = Add<BoxCollider>(name, parent);
        box.gameObject.tag = tag;
        box.center = center;
        box.size = size;
        if (owner != null) box.gameObject.AddComponent<Ref_parent>().baseParent = owner;
        return box;
    }

    static TournamentBoard_controller Tournament(Transform parent)
    {
        var t = Obj("Tournament", parent, false).AddComponent<TournamentBoard_controller>();
        t.map = Obj("map", t.transform).transform;
        t.cur_fight = Obj("cur_fight", t.transform);
        // Each line is registered in Resources as line0 to line7 and also kept in allLines.
        t.allLines = Many(8, i => Resources.Add("line" + i, new GameObject("line" + i)));
        t.curline = new List<GameObject>();
        // The rows are 40 apart: 0, 40, … 280.
        t.Y_Linepos = Many(8, i => 40f * i);
        // X_Linepos and X_Linepos_2 are one array object, so writing an element through either
        // name changes both; the same holds for _3 with _4 and _5 with _6. The columns run -350,
        // -250, … 350. Each later set halves the count and doubles the spacing: -300, -100, 100,
        // 300, then -200, 200, each centred on 0.
        t.X_Linepos = t.X_Linepos_2 = Many(8, i => 100f * i - 350);
        t.X_Linepos_3 = t.X_Linepos_4 = Many(4, i => 200f * i - 300);
        t.X_Linepos_5 = t.X_Linepos_6 = Many(2, i => 400f * i - 200);
        t.Award_pic = Add<Image>("award", t.transform);
        return t;
    }
}
