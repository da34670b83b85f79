/*
 * Runs a two-fighter Photon match: it spawns players or bots, counts ready signals on the master
 * client, runs the countdown, keeps score up to 8, and rotates a queue of actors between rounds.
 * Each spawn method instantiates a networked prefab and sends ReadyToPlay to the master. After two
 * such signals, StartMatch broadcasts SetGameState(play), and every client then starts CountDown.
 * CheckForNextAction broadcasts the score through UpdateRoundZ and, at 8 points, broadcasts
 * SetGameState(end); in dual mode NextRound then records win totals, moves the loser to the back
 * of ActorQueue and calls the next two actors to fight. The master owns ActorQueue and mirrors it
 * to the other clients through UpdateMemberPUN, which also sets myQ.
 */
using System.Collections;
using ExitGames.Client.Photon;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using System.Collections.Generic;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class GameController : MonoBehaviourPunCallbacks
{
    /// <summary>
    /// Decides which branch SetGameState, SendScoreAll and CheckForNextPlay take; RPCs and
    /// coroutines set it on each client.
    /// </summary>
    [SerializeField]
    public GameState gamestate = GameState.menu;

    /// <summary>
    /// Spawn and reset points: index 0 and 1 for fixed slots, myQ for the local player's queue
    /// slot.
    /// </summary>
    public Transform[] player_start;
    public MenuController menucon;
    public PlayerController playercon;
    /// <summary>
    /// Second controller on this client (a bot or a local second player); CountDown moves it to
    /// slot 1 when isOffline is set.
    /// </summary>
    public PlayerController player2con;
    public Transform stage;
    public int Team1_score;
    public int Team2_score;
    /// <summary>
    /// Local player's index in the last actor array received; it keeps its old value if the local
    /// actor number is not in that array.
    /// </summary>
    public int myQ;
    /// <summary>
    /// False during each countdown and after each point, and true from "Start!!" on.
    /// </summary>
    public bool movable;
    public bool isStopScore;


    public CameraControl cam_con;

    public MeshRenderer light_1;
    public MeshRenderer light_2;
    public Material baseLight;
    public Material gainLight;
    /// <summary>
    /// Actor numbers in play order: the first two are the current fighters and the rest wait their
    /// turn.
    /// </summary>
    public List<int> ActorQueue;

    /// <summary>
    /// Incremented only where ReadyToPlay runs (the master), and reset by StartMatch.
    /// </summary>
    public int ReadyCount;
    public int attackRight;

    public Mode mode;
    public bool isOffline;
    public bool is2Player;
    public bool isSelectedChar;

    // Use this for initialization
    void Start()
    {
    }
    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Always spawns at slot 0, whatever myQ is. num 1 picks "player" and num 2 picks "player2";
    /// any other value leaves playercon unchanged. Sends one of the two ReadyToPlay signals the
    /// master needs; the bot or player-2 spawn sends the other.
    /// </summary>
    public void SpawnPlayerOffline(int num)
    {
        Vector3 playerPos = player_start[0].position;

        if (num == 1)
        {
            playercon = PhotonNetwork.Instantiate("player", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
        }
        else if (num == 2)
        {
            playercon = PhotonNetwork.Instantiate("player2", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
        }

        menucon.SetDebug("Spawned player");
        movable = false;
        if (is2Player == false)
            photonView.RPC("SendUpdatePlayer", RpcTarget.All);
        menucon.scoring.text = "...";

        // Tell Master client that player can play!
        photonView.RPC("ReadyToPlay", RpcTarget.MasterClient);
    }
    /// <summary>
    /// Same as the offline spawn, but the spawn point comes from myQ, the local slot in the queue.
    /// </summary>
    public void SpawnPlayerOnline(int num)
    {
        Vector3 playerPos = player_start[myQ].position;

        if (num == 1)
        {
            playercon = PhotonNetwork.Instantiate("player", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
        }
        else if (num == 2)
        {
            playercon = PhotonNetwork.Instantiate("player2", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
        }

        menucon.SetDebug("Spawned player");
        movable = false;

        // Tell Master client that player can play!
        photonView.RPC("ReadyToPlay", RpcTarget.MasterClient);
        menucon.scoring.text = "...";
    }

    /// <summary>
    /// Spawns the second local fighter at slot 1 and flags it as player 2; ReadyToPlay is sent
    /// before the instantiate.
    /// </summary>
    public void SpawnPlayer2(int num)
    {
        Vector3 playerPos = player_start[1].position;

        photonView.RPC("ReadyToPlay", RpcTarget.MasterClient);

        if (num == 1)
        {
            player2con = PhotonNetwork.Instantiate("player", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
        }
        else if (num == 2)
        {
            player2con = PhotonNetwork.Instantiate("player2", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
        }
        player2con.isPlayer2 = true;

        menucon.SetDebug("Spawned player");

        photonView.RPC("SendUpdatePlayer", RpcTarget.All);
    }

    /// <summary>
    /// diff 0 to 3 picks the passive, easy, normal or hard bot prefab. Any other value spawns
    /// nothing but still sends ReadyToPlay.
    /// </summary>
    public void SpawnBot(byte diff)
    {
        Vector3 playerPos = player_start[1].position;
        if (diff == 0)
        {
            player2con = PhotonNetwork.Instantiate("passive_bot", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
            photonView.RPC("SendUpdatePlayer", RpcTarget.All);
        }
        else if (diff == 1)
        {
            player2con = PhotonNetwork.Instantiate("easy_bot", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
            photonView.RPC("SendUpdatePlayer", RpcTarget.All);
        }
        else if (diff == 2)
        {
            player2con = PhotonNetwork.Instantiate("normal_bot", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
            photonView.RPC("SendUpdatePlayer", RpcTarget.All);
        }
        else if (diff == 3)
        {
            player2con = PhotonNetwork.Instantiate("hard_bot", playerPos, Quaternion.identity, 0).GetComponent<PlayerController>();
            photonView.RPC("SendUpdatePlayer", RpcTarget.All);
        }

        // Tell Master client that bot is ready
        photonView.RPC("ReadyToPlay", RpcTarget.MasterClient);
    }

    [PunRPC]
    public void SendUpdatePlayer()
    {
        menucon.UpdateCamTarget();
    }
    [PunRPC]
    public void ReadyToPlay()
    {
        ReadyCount++;
        if (ReadyCount >= 2)
        {
            StartMatch();
        }
    }

    public void StartMatch()
    {
        ReadyCount = 0;
        Team1_score = 0;
        Team2_score = 0;

        menucon.SetDebug("Start game");
        // para 0 here means no round result; curmode carries the master's mode so every client
        // branches the same way.
        photonView.RPC("SetGameState", RpcTarget.All, (byte)GameState.play, (byte)0, (byte)mode);
    }

    [PunRPC]
    public void SetGameState(byte state, byte para, byte curmode)
    {
        gamestate = (GameState)state;
        if (gamestate == GameState.play)
        {
            menucon.UpdateCamTarget();
            StartCoroutine(CountDown());
        }
        else if (gamestate == GameState.end)
        {
            menucon.sm.StopPlay();
            if (playercon != null)
            {
                if ((para == 1) && (playercon.team == 2))
                {
                    playercon.PlayWinner();
                }
                else if ((para == 2) && (playercon.team == 1))
                {
                    playercon.PlayWinner();
                }
            }
            if (player2con != null)
            {
                if ((para == 1) && (player2con.team == 2))
                {
                    player2con.PlayWinner();
                }
                else if ((para == 2) && (player2con.team == 1))
                {
                    player2con.PlayWinner();
                }
            }

            // Versus mode resets the scores and restarts the countdown right away with the same
            // fighters.
            if (curmode == (byte)Mode.versus)
            {
                Team2_score = 0;
                Team1_score = 0;
                StartCoroutine(CountDown());
                gamestate = GameState.play;
            }
            else if (curmode == (byte)Mode.dual)
            {
                StartCoroutine(NextRound(para));
            }


        }



    }

    /// <summary>
    /// loser is 1 or 2 and indexes ActorQueue; 0 skips the stats and the requeue and only resets
    /// the round. For example, queue [5,7,9] with loser 1 gives total+1 to actors 5 and 7, win+1 to
    /// 7, and the queue becomes [7,9,5].
    /// </summary>
    IEnumerator NextRound(byte loser)
    {
        if (PhotonNetwork.IsMasterClient == true)
        {

            if (loser > 0)
            {
                Player player1 = PhotonNetwork.CurrentRoom.GetPlayer(ActorQueue[0]);
                Player player2 = PhotonNetwork.CurrentRoom.GetPlayer(ActorQueue[1]);

                // The casts need "total" and "win" already set as int custom properties on both
                // players.
                int TotalPlayed1 = (int)player1.CustomProperties["total"];
                int TotalPlayed2 = (int)player2.CustomProperties["total"];
                int Win1 = (int)player1.CustomProperties["win"];
                int Win2 = (int)player2.CustomProperties["win"];

                TotalPlayed1 = TotalPlayed1 + 1;
                TotalPlayed2 = TotalPlayed2 + 1;

                if (loser == 1)
                {
                    Win2 = Win2 + 1;
                }
                else if (loser == 2)
                {
                    Win1 = Win1 + 1;
                }

                Hashtable hash1 = new Hashtable();
                Hashtable hash2 = new Hashtable();
                hash1.Add("total", TotalPlayed1);
                hash1.Add("win", Win1);
                hash2.Add("total", TotalPlayed2);
                hash2.Add("win", Win2);
                player1.SetCustomProperties(hash1);
                player2.SetCustomProperties(hash2);

                int save = ActorQueue[loser - 1];
                ActorQueue.RemoveAt(loser - 1);
                ActorQueue.Add(save);
                UpdateMember();
            }

            // Leaves 2 seconds for the win animation before removing this client's own fighter.
            // The master then waits another second before calling the new pair.
            yield return new WaitForSeconds(2.0f);
            if (playercon != null)
                PhotonNetwork.Destroy(playercon.gameObject);

            yield return new WaitForSeconds(1.0f);
            Team2_score = 0;
            Team1_score = 0;
            gamestate = GameState.wait;
            NewSetofPlayer();
        }
        else
        {
            yield return new WaitForSeconds(2.0f);
            if (playercon != null)
                PhotonNetwork.Destroy(playercon.gameObject);

            Team2_score = 0;
            Team1_score = 0;
            gamestate = GameState.wait;
        }

    }

    /// <summary>
    /// Timing: 1.5 s pause, then "3", "2", "1" one second apart, "Start!!" a second later, and the
    /// score half a second after that. Offline play also polls every 0.3 s until a character is
    /// selected.
    /// </summary>
    IEnumerator CountDown()
    {
        menucon.SetAttackRight(0);

        yield return new WaitForSeconds(1.5f);

        if (isOffline == true)
        {
            player2con.transform.position = player_start[1].position;
            while (isSelectedChar == false)
            {
                yield return new WaitForSeconds(0.3f);
            }
        }

        // Puts the local fighter back at its queue slot in idle.
        if (playercon != null)
        {
            playercon.transform.position = player_start[myQ].position;
            playercon.anim.Play("idle");
        }

        // Clears the point-scored highlight left by UpdateRoundZ.
        light_1.material = baseLight;
        light_2.material = baseLight;

        menucon.se.Play(0);
        menucon.SetDebug("3");
        menucon.scoring.text = "3";

        yield return new WaitForSeconds(1.0f);
        menucon.se.Play(0);
        menucon.SetDebug("2");
        menucon.scoring.text = "2";

        yield return new WaitForSeconds(1.0f);
        menucon.se.Play(0);
        menucon.SetDebug("1");
        menucon.scoring.text = "1";

        menucon.sm.PlayLoop(0);


        yield return new WaitForSeconds(1.0f);
        menucon.SetDebug("Start!!");
        movable = true;
        isStopScore = false;
        menucon.scoring.text = "*-*";

        yield return new WaitForSeconds(0.5f);
        menucon.scoring.text = Team1_score + ":" + Team2_score;
    }

    /// <summary>
    /// Reads the current scores. For example, 8:5 ends the match with loser team 2 and isRest
    /// false, so UpdateRoundZ does not start another countdown.
    /// </summary>
    public void CheckForNextAction(byte scoring)
    {
        isStopScore = true;
        bool isRest = true;
        if (Team1_score >= 8)
        {
            isRest = false;
            photonView.RPC("SetGameState", RpcTarget.All, (byte)GameState.end, (byte)2, (byte)mode);
        }
        else if (Team2_score >= 8)
        {
            isRest = false;
            photonView.RPC("SetGameState", RpcTarget.All, (byte)GameState.end, (byte)1, (byte)mode);
        }

        // Sent even when the match ends, so every client shows the final score and lights.
        photonView.RPC("UpdateRoundZ", RpcTarget.All, Team1_score, Team2_score, isRest, scoring);
    }

    [PunRPC]
    public void UpdateRoundZ(int team1, int team2, bool isRest, byte scoring)
    {
        movable = false;

        Team1_score = team1;
        Team2_score = team2;
        menucon.scoring.text = Team1_score + ":" + Team2_score;

        // 1 lights light_1, 2 lights light_2, 3 lights both; any other value lights neither.
        if (scoring == 1)
        {
            light_1.material = gainLight;
        }
        else if (scoring == 2)
        {
            light_2.material = gainLight;
        }
        else if (scoring == 3)
        {
            light_1.material = gainLight;
            light_2.material = gainLight;
        }

        if (isRest)
        {
            menucon.sm.StopPlay();
            StartCoroutine(CountDown());
        }
    }

    /// <summary>
    /// The master replies only to this client, and only while it is in the play state.
    /// </summary>
    public void RequestScore()
    {
        photonView.RPC("SendScoreAll", RpcTarget.MasterClient, PhotonNetwork.LocalPlayer);
    }

    [PunRPC]
    public void SendScoreAll(Player target)
    {
        if (gamestate == GameState.play)
        {
            photonView.RPC("updateScore", target, Team1_score, Team2_score);
        }
    }

    [PunRPC]
    public void updateScore(int team1, int team2)
    {
        Team1_score = team1;
        Team2_score = team2;
        menucon.scoring.text = Team1_score + ":" + Team2_score;
    }

    /// <summary>
    /// Packs the queue into ten byte slots; unused slots stay 0, and receivers skip them. Actor
    /// numbers are cast to byte.
    /// </summary>
    public void UpdateMember()
    {
        byte[] tempActors = new byte[10];
        for (int i = 0; i < ActorQueue.Count; i++)
        {
            tempActors[i] = (byte)ActorQueue[i];
        }
        photonView.RPC("UpdateMemberPUN", RpcTarget.All, tempActors);
    }

    [PunRPC]
    public void UpdateMemberPUN(byte[] actors)
    {
        menucon.scoreboardman.playernum = actors;
        // Non-master clients rebuild their queue from the array; the master keeps its own list.
        if (!PhotonNetwork.IsMasterClient)
        {
            ActorQueue = new List<int>();
            for (int i = 0; i < actors.Length; i++)
            {
                if (actors[i] > 0)
                {
                    ActorQueue.Add(actors[i]);
                }
            }
        }
        int id = PhotonNetwork.LocalPlayer.ActorNumber;

        for (int i = 0; i < actors.Length; i++)
        {
            if (actors[i] == id)
            {
                myQ = i;
                break;
            }
        }

        // Names come from the first two queue actors; "...." is shown when no one is waiting to
        // fight.
        menucon.player1_name.text = PhotonNetwork.CurrentRoom.GetPlayer(ActorQueue[0]).NickName;
        if (ActorQueue.Count > 1)
        {
            menucon.player2_name.text = PhotonNetwork.CurrentRoom.GetPlayer(ActorQueue[1]).NickName;
        }
        else
        {
            menucon.player2_name.text = "....";
        }
        menucon.UpdateQueue();

    }

    /// <summary>
    /// Used when only one player is left: it removes the local fighter, closes character selection,
    /// and waits with the scores cleared.
    /// </summary>
    public void waitforNextChallenger()
    {
        menucon.sm.StopPlay();
        cam_con.base_num = 1;
        if (playercon != null)
        {
            PhotonNetwork.Destroy(playercon.gameObject);
        }
        menucon.SelectCharMenu.SetActive(false);

        Team2_score = 0;
        Team1_score = 0;
        gamestate = GameState.wait;
        menucon.SetDebug("..Wait for players..");
    }

    /// <summary>
    /// When a join brings the room to 2 players while waiting, NextRound(0) starts a new pairing
    /// without touching stats. When someone leaves, a lone player waits; otherwise, if the leaver
    /// was a fighter, the match ends with no winner.
    /// </summary>
    public void CheckForNextPlay(bool isOut, bool isPlayer)
    {
        if (isOut == false)//Player join
        {
            if (PhotonNetwork.CurrentRoom.PlayerCount == 2)
            {
                if (gamestate == GameState.wait)
                {
                    StartCoroutine(NextRound(0));
                }
            }
        }
        else//Player left
        {
            if (PhotonNetwork.CurrentRoom.PlayerCount == 1)
            {
                waitforNextChallenger();
            }
            else
            {
                if (isPlayer)
                {
                    photonView.RPC("SetGameState", RpcTarget.All, (byte)GameState.end, (byte)0, (byte)mode);
                }
            }

        }
    }

    /// <summary>
    /// The number is stored only on the calling client; other clients get it only for the menu
    /// display.
    /// </summary>
    public void DecideAttackRight(int num)
    {
        attackRight = num;
        photonView.RPC("UpdateAttackRight", RpcTarget.All, num);
    }

    [PunRPC]
    public void UpdateAttackRight(int num)
    {
        menucon.SetAttackRight(num);
    }

    /// <summary>
    /// Only the first two queue actors receive the call; they open character selection, and each
    /// spawn then sends its ready signal.
    /// </summary>
    public void NewSetofPlayer()
    {
        photonView.RPC("GetReadyFight", PhotonNetwork.CurrentRoom.GetPlayer(ActorQueue[0]));
        photonView.RPC("GetReadyFight", PhotonNetwork.CurrentRoom.GetPlayer(ActorQueue[1]));
    }

    [PunRPC]
    public void GetReadyFight()
    {
        // Camera base 0 is used while fighting, and waitforNextChallenger sets it back to 1.
        cam_con.base_num = 0;
        StartCoroutine(menucon.openSelect(1));
    }
}
