/*
 * Runs the main menu and the room lifecycle on top of Photon PUN. Menu buttons call the public
 * methods, which switch pages and connect, create, find or join rooms. Photon then answers through
 * the overridden callbacks, and each callback branches on isOffline, which Connect and PlayOffline
 * set together with gamecon.isOffline. On the master client the turn order lives in
 * gamecon.ActorQueue: the creator is added first, each arrival is appended and each leaver is
 * removed. Character selection, spawning and touch-pad input are handed to gamecon. Settings are
 * loaded at Start, and UpdateKeys copies the saved bindings into Setting's static key codes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;
using Photon.Realtime;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class MenuController : MonoBehaviourPunCallbacks
{
    public Text debugMessage;

    /// <summary>
    /// connectPage, joinPage, gameUI and offlineUI are the four pages that pageIndex switches, with
    /// indexes 0, 1, 2 and 3 in that order.
    /// </summary>
    public GameObject connectPage;
    public GameObject joinPage;
    public GameObject gameUI;
    public GameObject offlineUI;

    public Text scoring;
    public Text gameState;

    public GameController gamecon;

    public GameObject Settingpad;

    /// <summary>
    /// When isMobile is set, the touch overlays are shown after a character is picked:
    /// Mobile_overlay for player one and Mobile_overlay2 for the second local player.
    /// </summary>
    public bool isMobile;
    public GameObject Mobile_overlay;
    public GameObject Mobile_overlay2;

    public bool isOffline;
    public GameObject Findingmatch;
    public GameObject JoinCode;
    public GameObject CreateMenu;

    public GameObject SelectCharMenu;
    public GameObject SelectCharMenu2;

    /// <summary>
    /// Holds the room count seen at the last random-join attempt; FindRoom_interval only tries
    /// again once PhotonNetwork.CountOfRooms differs from it.
    /// </summary>
    public int curRoomcount;
    /// <summary>
    /// Stops the FindRoom_interval loop. CancelFind, OnCreatedRoom, OnConnectedToMaster and
    /// OnJoinedRoom all set it, and FindRoom clears it.
    /// </summary>
    public bool isFindcancel;

    public InputField inputCode;

    public Text myqueueInfo;

    public Text player1_name;
    public Text player2_name;

    public GameObject scoreboard;
    public Scoreboard_manager scoreboardman;

    public UnityEngine.UI.Image side_1_light;
    public UnityEngine.UI.Image side_2_light;

    public Text servername;
    public GameObject serverlist_menu;
    // The region that ConnectToserver connects to once the old connection has closed.
    private string nextRegion;

    public GameObject postProcess;
    public Light sun;

    public SoundEntity sm;
    public SoundEntity se;

    private void Start()
    {
        // Shows only the connect page before the settings are read.
        pageIndex(0);
        InitializeSetting();
    }

    public void InitializeSetting()
    {
        // Load fills SaveLoad.cur_setting and SaveLoad.issetting. When issetting is false there is
        // no stored record, so a default record is built, saved and applied.
        SaveLoad.Load();
        if (!SaveLoad.issetting)
        {
            SettingSaveFile newsetting = new SettingSaveFile();
            newsetting.master = 0.8f;
            newsetting.se = 0.8f;
            newsetting.music = 0.5f;
            newsetting.voice = 0.8f;

            newsetting.invertY = true;
            newsetting.invertX = true;

            newsetting.fullscreen = false;
            newsetting.graphic_lvl = 1;
            newsetting.screenres = 2;

            newsetting.left = ButtonBinder.TranslateKey(KeyCode.A);
            newsetting.right = ButtonBinder.TranslateKey(KeyCode.D);
            newsetting.fwd = ButtonBinder.TranslateKey(KeyCode.LeftArrow);
            newsetting.bwd = ButtonBinder.TranslateKey(KeyCode.RightArrow);
            newsetting.run = ButtonBinder.TranslateKey(KeyCode.G);
            newsetting.interact = ButtonBinder.TranslateKey(KeyCode.H);

            newsetting.attack = ButtonBinder.TranslateKey(KeyCode.Comma);
            newsetting.throW = ButtonBinder.TranslateKey(KeyCode.Period);

            SaveLoad.cur_setting = newsetting;
            SaveLoad.Save();
            SetDebug("New save file");
            Debug.Log("New save file");
            Setting.SetScreenSize();

            // The default record sets graphic_lvl to 1 rather than 0, so this call goes straight
            // to parsing the keys instead of rebuilding the defaults again.
            UpdateKeys();
        }
        else
        {
            // A loaded record can still hold graphic_lvl 0, and in that case UpdateKeys overwrites
            // it with defaults before it parses any keys.
            UpdateKeys();
            UpdateGraphics();
            Setting.SetScreenSize();
            Debug.Log("Setting file loaded");
        }
        
    }

    // Update is called once per frame
    private void Update()
    {
        //UI score network
        if (gameUI.activeSelf)
        {
            // The scoreboard is shown only while Tab is held and only online. Offline it stays
            // hidden on every frame.
            if (Input.GetKey(KeyCode.Tab) && !isOffline)
            {
                scoreboard.SetActive(true);
            }
            else
            {
                scoreboard.SetActive(false);
            }
        }
        else
        {
            // Outside the game page, player movement is blocked again on every frame. PadControl
            // reads the same flag, so touch input is also ignored there.
            gamecon.movable = false;
        }

        // The score text is tinted red while movement is blocked and white otherwise.
        if (!gamecon.movable)
            scoring.color = new Color(0.8313726f, 0.3137255f, 0.3137255f);
        else
            scoring.color = Color.white;
        
    }

    public void Connect()
    {
        // The offline flags are cleared before connecting so that the callbacks that follow take
        // their online branches. A successful connection arrives as OnConnectedToMaster.
        PhotonNetwork.OfflineMode = false;
        isOffline = false;
        gamecon.isOffline = false;
        PhotonNetwork.ConnectUsingSettings();
        SetDebug("Connecting..");

        serverlist_menu.SetActive(false);
        
    }

    public void OpenCreateMenu()
    {
        CreateMenu.SetActive(true);
    }
    public void CloseCreateMenu()
    {
        CreateMenu.SetActive(false);
    }


    public void CreateRoom()
    {
        CreateMenu.SetActive(false);
        RoomOptions roomOptions = new RoomOptions();
        roomOptions.MaxPlayers = 10;
        // The room name joins the player count, the room count and Random.Range(0, 10), which
        // yields 0 to 9. For example, 12 players, 3 rooms and a roll of 7 give "1237". Different
        // counts can build the same name, and a clash ends in OnCreateRoomFailed.
        PhotonNetwork.CreateRoom(PhotonNetwork.CountOfPlayers.ToString() + PhotonNetwork.CountOfRooms.ToString() + Random.Range(0, 10),roomOptions);
        SetDebug("Creating.. room" + PhotonNetwork.CurrentRoom);
    }

    public void FindRoom()
    {
        Findingmatch.SetActive(true);
        // The first attempt goes out at once. A failure only reaches OnJoinRandomFailed, which
        // shows the message, so all retries are left to FindRoom_interval.
        PhotonNetwork.JoinRandomRoom();
        curRoomcount = PhotonNetwork.CountOfRooms;
        SetDebug("Finding room..");
        isFindcancel = false;
        StartCoroutine(FindRoom_interval());
    }

    /// <summary>
    /// Polls once a second. For example, if curRoomcount is 4 and a later tick sees 5 rooms, it
    /// tries to join again and stores 5. If the count is unchanged, it only refreshes the status
    /// text.
    /// </summary>
    IEnumerator FindRoom_interval()
    {
        // The flag is checked only at the top of the loop, so after a cancel the coroutine still
        // finishes the current one-second wait before it ends.
        while (!isFindcancel)
        {
            yield return new WaitForSeconds(1);
            if (PhotonNetwork.CountOfRooms != curRoomcount)
            {
                SetDebug("Finding room...");
                PhotonNetwork.JoinRandomRoom();
                curRoomcount = PhotonNetwork.CountOfRooms;
            }
            else
            {
                SetDebug("Finding room..");
            }
             
        }
        
    }

    public void CancelFind()
    {
        // This stops polling and hides the panel. A join request that was already sent can still
        // succeed and fire OnJoinedRoom.
        isFindcancel = true;
        Findingmatch.SetActive(false);
        SetDebug("Cancelled");
    }

    public void OpenJoinMenu()
    {
        JoinCode.SetActive(true);
        servername.text = "not connected..";
    }

    public void JoinRoom()
    {
        // The typed code has to match a room name built by CreateRoom. The searching panel stays
        // up until OnJoinedRoom or OnJoinRoomFailed hides it.
        PhotonNetwork.JoinRoom(inputCode.text);
        JoinCode.SetActive(false);
        Findingmatch.SetActive(true);
    }
    public void CloseJoin()
    {
        JoinCode.SetActive(false);
    }

    //When u created room
    public override void OnCreatedRoom()
    {
        // Only the client that created the room gets this callback. Online, that client becomes
        // the first entry of ActorQueue, so its queue index is 0. Offline, UpdateQueue only clears
        // the queue label.
        if (!isOffline)
        {//online
            gamecon.mode = Mode.dual;

            gamecon.ReadyCount = 0;
            gamecon.ActorQueue = new List<int>();
            gamecon.ActorQueue.Add(PhotonNetwork.LocalPlayer.ActorNumber);
            gamecon.UpdateMember();
        }
        else{
            UpdateQueue();
        }
        SetDebug("Created room successfully");
        // The waiting state is entered in both modes, and the flag set next stops any room search
        // still running.
        gamecon.waitforNextChallenger();
        isFindcancel = true;
    }

    //when create or connected server first
    public override void OnConnectedToMaster()
    {
        // Online this also follows a region switch, because OnDisconnected reconnects to the new
        // region. Offline the only effect is stopping the search loop.
        isFindcancel = true;
        if (!isOffline)//online
        {
            SelectCharMenu.SetActive(false);
            pageIndex(1);
            // The integer form of Random.Range excludes its upper bound, so names run from
            // "Player0" to "Player998" and are not unique.
            PhotonNetwork.NickName = "Player" + UnityEngine.Random.Range(0, 999);
            SetDebug("Connected");
            UpdateRegion();
            gamecon.cam_con.base_num = 0;
        }
    }

    private void UpdateRegion()
    {
        string region_code = PhotonNetwork.CloudRegion;
        string server_code = "";

        switch (region_code)
        {
            case "asia/*":
                server_code = "Asia";
                break;
            case "au/*":
                server_code = "Australia";
                break;
            case "cae/*":
                server_code = "Canada, East";
                break;
            case "cn/*":
                server_code = "China";
                break;
            case "eu/*":
                server_code = "Europe";
                break;
            case "in/*":
                server_code = "India";
                break;
            case "jp/*":
                server_code = "Japan";
                break;
            case "ru/*":
                server_code = "Russia";
                break;
            case "rue/*":
                server_code = "Russia, East";
                break;
            case "za/*":
                server_code = "South Africa";
                break;
            case "sa/*":
                server_code = "South America";
                break;
            case "kr/*":
                server_code = "South Korea";
                break;
            case "tr/*":
                server_code = "Turkey";
                break;
            case "us/*":
                server_code = "USA, East";
                break;
            case "usw/*":
                server_code = "USA, West";
                break;

            //------non etc code
            case "asia":
                server_code = "Asia";
                break;
            case "au":
                server_code = "Australia";
                break;
            case "cae":
                server_code = "Canada, East";
                break;
            case "cn":
                server_code = "China";
                break;
            case "eu":
                server_code = "Europe";
                break;
            case "in":
                server_code = "India";
                break;
            case "jp":
                server_code = "Japan";
                break;
            case "ru":
                server_code = "Russia";
                break;
            case "rue":
                server_code = "Russia, East";
                break;
            case "za":
                server_code = "South Africa";
                break;
            case "sa":
                server_code = "South America";
                break;
            case "kr":
                server_code = "South Korea";
                break;
            case "tr":
                server_code = "Turkey";
                break;
            case "us":
                server_code = "USA, East";
                break;
            case "usw":
                server_code = "USA, West";
                break;
        }

        servername.text = server_code;
    }

    public void ConnectToserver(string server)
    {
        // The target region must be stored before Disconnect, because the reconnect happens later
        // in OnDisconnected and reads it from there.
        nextRegion = server;
        PhotonNetwork.Disconnect();
        SetDebug("Connecting..");
        servername.text = "changing..";
        serverlist_menu.SetActive(false);
    }

    public override void OnDisconnected(DisconnectCause cause)
    {
        // Runs for every disconnect. Clearing nextRegion after one use means that Back or a lost
        // connection does not reconnect; only a switch requested through ConnectToserver does.
        if (nextRegion != null) PhotonNetwork.ConnectToRegion(nextRegion);
        nextRegion = null;
    }

    public void openServerMenu()
    {
        // Each call flips the server list between shown and hidden.
        if (!serverlist_menu.activeSelf)
        {
            serverlist_menu.SetActive(true);
        }
        else
        {
            serverlist_menu.SetActive(false);
        }
    }

    public override void OnJoinedRoom()
    {
        // Both the creator and any joiner get this callback. isSelectedChar is reset first so that
        // the openSelect countdown can tell whether a pick happened during this room.
        gamecon.isSelectedChar = false;
        isFindcancel = true;
        pageIndex(2);
        Findingmatch.SetActive(false);
        SelectCharMenu2.SetActive(false);
        SetDebug("Joined room successfully");
        if (isOffline)
        {
            gamecon.cam_con.base_num = 0;
            // Offline, the first character menu opens with a ten-second auto-pick countdown.
            StartCoroutine(openSelect(1));

            gameState.text = "";
        }
        else
        {
            Hashtable playerCustomProperties = new Hashtable();
            // Every joiner starts at 0 for both "total" and "win". Scoreboard_manager reads these
            // two keys to show its win/total text.
            playerCustomProperties.Add("total", 0);
            playerCustomProperties.Add("win", 0);
            PhotonNetwork.LocalPlayer.SetCustomProperties(playerCustomProperties);//set play score

            gamecon.RequestScore();//request score
            

            // The camera base number is 1 online and 0 offline, and OnLeftRoom sets it back to 0.
            gamecon.cam_con.base_num = 1;
            gamecon.is2Player = false;
            // The room name shown here is the code that other players type into JoinRoom.
            gameState.text = PhotonNetwork.CurrentRoom.Name;
        }
        
    }

    public void UpdateQueue()
    {
        // The label follows gamecon.myQ, the local queue position. For example, myQ 4 shows "3
        // Players in queue", myQ 2 shows the next-player line, and 1 or less shows "Now your
        // turn!".
        if (!gamecon.isOffline)
        {
            if (gamecon.myQ > 2)
            {
                //position 3 more
                myqueueInfo.text = (gamecon.myQ - 1) + " Players in queue";

            }
            else if (gamecon.myQ == 2)
            {
                //position second
                myqueueInfo.text = "-You are the next player-";
            }
            else
            {
                myqueueInfo.text = "Now your turn!";
            }
            scoreboardman.UpdateScoreboard();
        }
        else
        {//offline
            myqueueInfo.text = "";
        }
    }

    public void SelectChar(int num)
    {
        //Charselect 1
        gamecon.isSelectedChar = true;
        // Both the menu buttons and the openSelect timeout land here; the timeout always passes 1.
        SetDebug("You selected char_" +num);
        if (isOffline)
        {//offline

            // Offline, the first player is spawned at once. If is2Player is set, a second
            // countdown opens for the other local player; otherwise the overlays are set for a
            // single player.
            gamecon.SpawnPlayerOffline(num);

            if (gamecon.is2Player)
            {
                gamecon.cam_con.base_num = 0;
                StartCoroutine(openSelect(2));
            }
            else
            {
                //if is mobile
                if (isMobile)
                {
                    Mobile_overlay.SetActive(true);
                }
                else
                {
                    Mobile_overlay.SetActive(false);
                    Mobile_overlay2.SetActive(false);
                }
            }

        }
        else
        {//online
            // Online, a character is spawned only when myQ is under 2. Players further back only
            // close the menu and wait for their turn.
            if (gamecon.myQ < 2)
            {
                gamecon.cam_con.base_num = 1;
                //spawn him first
                gamecon.SpawnPlayerOnline(num);

                //if is mobile
                if (isMobile)
                {
                    Mobile_overlay.SetActive(true);
                }
                else
                {
                    Mobile_overlay.SetActive(false);
                    Mobile_overlay2.SetActive(false);
                }
            }
        }
        
        
        SelectCharMenu.SetActive(false);
    }

    public void SelectChar2(int num)
    {
        //Charselect 2
        SetDebug("You selected char_" + num);
        // Hiding SelectCharMenu2 below is the only signal that openSelect(2) watches to skip its
        // forced pick.
        gamecon.SpawnPlayer2(num);

        //if is mobile
        if (isMobile)
        {
            Mobile_overlay2.SetActive(true);
        }
        SelectCharMenu2.SetActive(false);
    }

    public IEnumerator openSelect(int num)//offline
    {
        // The countdown always waits the full ten one-second ticks, even after a pick. noforcesel
        // only latches once a tick sees a pick or a closed menu. For example, a pick at second 3
        // sets the latch at tick 3 and the coroutine ends at tick 10 without forcing anything.
        int count = 10;
        bool noforcesel = false;
        if (num == 1)
        {
            SelectCharMenu.SetActive(true);

            while (count>0)
            {
                yield return new WaitForSeconds(1);
                count--;
                if (gamecon.isSelectedChar || !SelectCharMenu.activeSelf)
                    noforcesel = true;
            }

            if (!noforcesel)
            {
                Debug.Log("Force select after this 10 sec");
                SelectChar(1);
            }
            
        }
        else
        {
            SelectCharMenu2.SetActive(true);

            while (count > 0)
            {
                yield return new WaitForSeconds(1);
                count--;
                if (!SelectCharMenu2.activeSelf)
                    noforcesel = true;
            }

            if (!noforcesel)
            {
                Debug.Log("Force select after this 10 sec");
                SelectChar2(1);
            }
        }
    }

    public override void OnJoinRandomFailed(short returnCode, string message)
    {
        // The searching panel is left up here, so FindRoom_interval keeps polling after a failed
        // random join.
        SetDebug(message);
        
    }
    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        SetDebug(message);
        // A join by code has no retry, so the searching panel is hidden on failure.
        Findingmatch.SetActive(false);
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        SetDebug("Created room failed: " + message);
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        // Only the master appends the newcomer, so ActorQueue order on the master is the turn
        // order that CheckForNextPlay works from.
        if (PhotonNetwork.IsMasterClient)
        {
            //for track the member
            gamecon.ActorQueue.Add(newPlayer.ActorNumber);
            gamecon.UpdateMember();
            gamecon.CheckForNextPlay(false,false);
        }

        // Any client that already has a local player sends its position to the newcomer.
        if (gamecon.playercon!=null){
            gamecon.playercon.SendUpdatePos(newPlayer);
        }

        SetDebug(newPlayer.NickName + " has joined");
    }

    public override void OnMasterClientSwitched(Player newMasterClient)
    {
        // When the master role moves to another client, every remaining client leaves the room.
        LeaveRoom();
    }

    public void LeaveRoom()
    {
        // The outcome of leaving arrives as OnLeftRoom.
        PhotonNetwork.LeaveRoom(true);
        SetDebug("Attempt leave room");
    }

    public void UpdateCamTarget()
    {
        // This is skipped offline until a character is chosen. Otherwise the camera targets become
        // the transforms of every PlayerController found in the scene.
        if (gamecon.isSelectedChar || !isOffline)
        { 
            List<Transform> targets = new List<Transform>();

            PlayerController[] players = FindObjectsOfType<PlayerController>();
            for (int i = 0; i < players.Length; i++)
            {
                targets.Add(players[i].transform);
            }
            gamecon.cam_con.targets = targets;
        }
    }
    
    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        SetDebug(otherPlayer.NickName + " has left");

        if (PhotonNetwork.IsMasterClient)
        {
            //check if player is in greenroom
            int check_if_greenroom = gamecon.ActorQueue.IndexOf(otherPlayer.ActorNumber);

            gamecon.CheckForNextPlay(true, check_if_greenroom<2);// true == lefter , check if left player is greenroom
            gamecon.ActorQueue.Remove(otherPlayer.ActorNumber);
            gamecon.UpdateMember();
        }
        
    }

    public override void OnLeftRoom()
    {
        // Sound stops, and the menu goes back to the offline page or the online join page
        // depending on the current mode.
        sm.StopPlay();
        if (isOffline)
            pageIndex(3);
        else
            pageIndex(1);
        SetDebug("You have left the room");
        

        // The camera targets are collected again after leaving, so players who have gone are
        // dropped from the list.
        UpdateCamTarget();
        gamecon.cam_con.base_num = 0;
    }

    private void pageIndex(byte index)
    {
        // Values 0 to 3 show exactly one page. Any other value hides all four.
        connectPage.SetActive(index == 0);
        joinPage.SetActive(index == 1);
        gameUI.SetActive(index == 2);
        offlineUI.SetActive(index == 3);
    }

    public void SetDebug(string message)
    {
        debugMessage.text = message;
        Debug.Log(message);
    }

    public void OpenSetting()
    {
        Settingpad.SetActive(true);
    }

    public void CloseSetting()
    {
        Settingpad.SetActive(false);
    }

    public void PadControl(int num)
    {
        // The control slot num is set to true only while movement is allowed. PadControlOFF clears
        // it on release, whether or not movement is allowed.
        if (gamecon.playercon != null)
        {
            if (gamecon.movable)
            {
                gamecon.playercon.controls[num] = true;
            }
            else
            {
                gamecon.playercon.controls[num] = false;
            }
        }
    }

    public void PadControlOFF(int num)
    {
        if (gamecon.playercon != null)
        {
            gamecon.playercon.controls[num] = false;
        }
    }
    public void PadControl2(int num)
    {
        if (gamecon.player2con != null)
        {
            if (gamecon.movable)
            {
                gamecon.player2con.controls[num] = true;
            }
            else
            {
                gamecon.player2con.controls[num] = false;
            }
        }
    }

    public void PadControl2OFF(int num)
    {
        if (gamecon.player2con != null)
        {
            gamecon.player2con.controls[num] = false;
        }
    }

    public void PlayOffline()
    {
        gamecon.isOffline = true;
        isOffline = true;
        // In Photon's offline mode, the CreateRoom calls in the Play methods below run the same
        // room callbacks locally, which is why those callbacks check isOffline.
        PhotonNetwork.OfflineMode = true;
        pageIndex(3);
    }

    public void PlayPractice()
    {

        player1_name.text = "Player";
        player2_name.text = "Dummy";

        // The four bot entry points differ only in the second name label and the number passed to
        // SpawnBot: 0 here, then 1, 2 and 3.
        gamecon.mode = Mode.fight;
        CreateRoom();
        gamecon.is2Player = false;
        gamecon.SpawnBot(0);
    }

    public void PlayEasy()
    {
        player1_name.text = "Player";
        player2_name.text = "Bot";

        gamecon.mode = Mode.fight;
        CreateRoom();
        gamecon.is2Player = false;
        gamecon.SpawnBot(1);
    }

    public void PlayNormal()
    {

        player1_name.text = "Player";
        player2_name.text = "Bot";

        gamecon.mode = Mode.fight;
        CreateRoom();
        gamecon.is2Player = false;
        gamecon.SpawnBot(2);
    }

    public void PlayHard()
    {

        player1_name.text = "Player";
        player2_name.text = "Bot";

        gamecon.mode = Mode.fight;
        CreateRoom();
        gamecon.is2Player = false;
        gamecon.SpawnBot(3);
    }

    public void PlayVersus()
    {
        gamecon.mode = Mode.versus;
        CreateRoom();
        // is2Player is read later in SelectChar, after the first character is picked, to decide
        // whether the second selection opens.
        gamecon.is2Player = true;
    }

    public void Back()
    {
        // nextRegion is null at this point unless a switch is still pending, so this disconnect
        // normally stays disconnected.
        PhotonNetwork.Disconnect();
        pageIndex(0);
    }

    public void SetAttackRight(int num)
    {
        // 0 greys both side lights, 1 lights side one green and 2 lights side two green. Any other
        // value leaves both colours unchanged.
        switch (num)
        {
            case 0:
                side_1_light.color = new Color(0.5f, 0.5f, 0.5f);
                side_2_light.color = new Color(0.5f, 0.5f, 0.5f);
                break;
            case 1:
                side_1_light.color = new Color(0.25f, 1, 0f);
                side_2_light.color = new Color(0.5f, 0.5f, 0.5f);
                break;
            case 2:
                side_1_light.color = new Color(0.5f, 0.5f, 0.5f);
                side_2_light.color = new Color(0.25f, 1, 0f);
                break;
        }

    }


    /// <summary>
    /// Called for a loaded record at start and from Setting.SaveSetting. It reads only
    /// SaveLoad.cur_setting.
    /// </summary>
    public void UpdateGraphics()
    {
        //Tonemapping
        postProcess.SetActive(SaveLoad.cur_setting.invertX);

        //ShadowMode
        if (SaveLoad.cur_setting.invertY)
        {
            sun.shadows = LightShadows.Hard;
        }
        else
        {
            sun.shadows = LightShadows.None;
        }
    }

    public void UpdateKeys()
    {

        // graphic_lvl 0 is treated as a missing record, and the defaults are written in its place.
        // The recursive call then sees graphic_lvl 1 and parses, so it recurses at most once.
        if (SaveLoad.cur_setting.graphic_lvl == 0)
        {
            Debug.Log("Null key detected");
            SettingSaveFile newsetting = new SettingSaveFile();
            newsetting.master = 0.8f;
            newsetting.se = 0.8f;
            newsetting.music = 0.5f;
            newsetting.voice = 0.8f;

            newsetting.invertY = true;
            newsetting.invertX = true;

            newsetting.fullscreen = false;
            newsetting.screenres = 2;
            newsetting.graphic_lvl = 1;

            newsetting.left = ButtonBinder.TranslateKey(KeyCode.A);
            newsetting.right = ButtonBinder.TranslateKey(KeyCode.D);
            newsetting.fwd = ButtonBinder.TranslateKey(KeyCode.LeftArrow);
            newsetting.bwd = ButtonBinder.TranslateKey(KeyCode.RightArrow);
            newsetting.run = ButtonBinder.TranslateKey(KeyCode.G);
            newsetting.interact = ButtonBinder.TranslateKey(KeyCode.H);

            newsetting.attack = ButtonBinder.TranslateKey(KeyCode.Comma);
            newsetting.throW = ButtonBinder.TranslateKey(KeyCode.Period);

            SaveLoad.cur_setting = newsetting;
            SaveLoad.Save();
            SetDebug("New save file");
            Debug.Log("New save file");
            Setting.SetScreenSize();

            UpdateKeys();
        }
        else {
            // Enum.Parse throws if a stored string is neither a KeyCode name nor a number. The
            // saved fields are spread over the eight static keys that the player controls read, as
            // the trailing notes show.
            Setting.left1 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveLoad.cur_setting.left);//a
            Setting.left2 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveLoad.cur_setting.fwd);//left arrow
            Setting.right1 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveLoad.cur_setting.right);//d
            Setting.right2 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveLoad.cur_setting.bwd);//right arrow
            Setting.atk1 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveLoad.cur_setting.run);//g
            Setting.atk2 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveLoad.cur_setting.attack);//,
            Setting.def1 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveLoad.cur_setting.interact);//h
            Setting.def2 = (KeyCode)System.Enum.Parse(typeof(KeyCode), SaveLoad.cur_setting.throW);//.
        }
    }
}
