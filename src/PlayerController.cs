/*
 * Runs one networked fencing player through Photon. The owning client reads keys (otherwise using
 * whatever is already in controls) and turns them into commands sent as PlayerAnim RPCs, which
 * every client plays. On the owner, PlayerAnim starts StepTime to move the body and ActionNum to
 * hold an action for a set time; that action reaches the other clients through
 * OnPhotonSerializeView. Only the master client changes attack right and scores. The attacker's
 * client judges contacts and calls GetHit on the struck player, and HitPUN shows the result on
 * every client.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine.UI;

public class PlayerController : MonoBehaviourPunCallbacks, IPunObservable
{
    public Text nameTxt;
    public GameController gamecon;
    public GameObject playerbody;

    public Animator anim;

    public GameObject HitEff, BlockEff;

    public float movespeed;
    /// <summary>
    /// Lerp rate for MoveDir.x. StepTime raises it to smoothactionmul times thrustspeed during a
    /// lunge and then restores it.
    /// </summary>
    public float actionmul;
    public float smoothactionmul;
    /// <summary>
    /// Facing sign, 1 for team 1 and -1 for team 2. It sets the body's rotation and the sign of
    /// every step.
    /// </summary>
    private int curmul = 1;

    public float thrustspeed;

    public int team =1;
    private int otherteam = 2;
    public action action = action.idle;

    public float TargetMoveDir;
    public Vector2 MoveDir = new Vector2();


    public GameObject HitParticle,BodyParticle;
    public SoundEntity se;
    public SoundEntity voicese;

    bool isMobile;



    //Isbot
    public bool[] controls;
    public bool isBot = false;
    public bool isPlayer2 = false;
    public bool isPerform;
    /// <summary>
    /// Every new action sets both flags, and OnTriggerStay clears them, so one action registers at
    /// most one body contact and one sword contact.
    /// </summary>
    public bool isNewAction = false;
    public bool isNewAction2 = false;

    /// <summary>
    /// Idle time counted on the master client, used in FixedUpdate.
    /// </summary>
    float timer = 0;

    // Start is called before the first frame update
    void Start()
    {
        isPerform = false;
        actionmul = smoothactionmul;
        gamecon = FindObjectOfType<GameController>();
        transform.parent = gamecon.stage;
        // Offline, bots and the second local player take team 2.
        if (gamecon.isOffline)
        {
            if (isBot || isPlayer2)
            {
                team = 2;
                curmul = -1;
                otherteam = 1;
            }
            else
            {
                team = 1;
                curmul = 1;
                otherteam = 2;
            }
        }
        else
        {
            // Online, the second actor in the queue plays team 2 and faces the other way.
            if(photonView.Owner.ActorNumber == gamecon.ActorQueue[1])
            {
                team = 2;
                curmul = -1;
                otherteam = 1;
            }
            else if(photonView.Owner.ActorNumber == gamecon.ActorQueue[0])
            {
                team = 1;
                curmul = 1;
            }
        }
            // Team 1 is turned +90 degrees about y and team 2 -90 degrees, so the two players face
            // each other.
            playerbody.transform.localRotation = Quaternion.Euler(0, 90 * curmul, 0);



        isMobile = gamecon.menucon.isMobile;
        if (!isBot)
        {
            nameTxt.text = photonView.Owner.NickName;
        }

    }

    private void FixedUpdate()
    {
        if (photonView.IsMine)
        {
            // Eases horizontal speed toward TargetMoveDir. For example, with actionmul 10 and a
            // 0.02 s fixed step, MoveDir.x closes 20% of the gap each step.
            MoveDir.x = Mathf.Lerp(MoveDir.x, TargetMoveDir, Time.deltaTime * actionmul);
            // Snapping to zero stops an endless tiny drift once the speed has died away.
            if (Mathf.Abs(MoveDir.x) < 0.001f)
            {
                MoveDir.x = 0;
            }
            transform.Translate(MoveDir);

            // Motion above still runs while play is frozen or for a bot; only reading input and
            // issuing commands are skipped.
            if (!gamecon.movable || isBot) return;

            if (!isMobile)
            {
                if (!isPlayer2)
                {
                    controls[0] = Input.GetKey(Setting.left1);
                    controls[1] = Input.GetKey(Setting.right1);
                    controls[2] = Input.GetKey(Setting.atk1);
                    controls[3] = Input.GetKey(Setting.def1);
                }
                else
                {
                    controls[0] = Input.GetKey(Setting.left2);
                    controls[1] = Input.GetKey(Setting.right2);
                    controls[2] = Input.GetKey(Setting.atk2);
                    controls[3] = Input.GetKey(Setting.def2);
                }
            }

            #region movecommands
            // Team 2 faces the other way, so for it the left key steps forward and the right key
            // backs off, the reverse of team 1.
            if (team == 1)
            {
                if (controls[0])
                {
                    MovementCommand(movement.back);
                }
                if (controls[1])
                {
                    MovementCommand(movement.step);
                }
            }
            else if (team == 2)
            {
                if (controls[1])
                {
                    MovementCommand(movement.back);
                }
                if (controls[0])
                {
                    MovementCommand(movement.step);
                }
            }
            // Attack and block fire on every fixed step while held; MovementCommand ignores them
            // unless the current action allows them.
            if (controls[2])
            {
                MovementCommand(movement.attack);
            }
            if (controls[3])
            {
                MovementCommand(movement.block);
            }
            #endregion
        }

        // On the master, a player who stays idle more than 0.75 s while its team holds the attack
        // right loses it to 0. Any other action resets the count.
        if (PhotonNetwork.IsMasterClient)
        {
            if(action == action.idle)
            {
                timer += Time.deltaTime;
                if (timer > 0.75f)
                {
                    if (gamecon.attackRight == team)
                    {
                        gamecon.DecideAttackRight(0);
                    }
                    timer = 0;
                }
            }
            else
            {
                timer = 0;
            }
        }
    }

    /// <summary>
    /// Maps a command and the current action to an animation code and sends it to all clients; any
    /// pair not listed does nothing. For example, attack while blocking sends 4 (repost), block
    /// while moving forward sends 6 (stepblock), and back while blocking sends 5.
    /// </summary>
    public void MovementCommand(movement m)
    {
        switch (m){
            case movement.back:
                if(action == action.idle || action == action.twing)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)1);
                }else if(action == action.blocking || action == action.repost)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)5);
                }
                break;
            case movement.step:
                if (action == action.idle)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)0);
                }
                break;
            case movement.attack:
                if (action == action.idle)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)2);
                }else 
                if (action == action.forward || action == action.backward || action == action.stepblock)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)2);
                }
                else if(action == action.blocking)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)4);
                }
                break;
            case movement.block:
                if(action == action.idle)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)3);
                }else if(action == action.backward)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)5);
                }else if(action == action.forward)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)6);
                }
                else if(action == action.twing)
                {
                    photonView.RPC("PlayerAnim", RpcTarget.All, (byte)3);
                }
                break;
            default:
                break;
        }
        // While isPerform is set, the master is asked to pass the attack right to the other team
        // if this team holds it.
        if (isPerform)
        {
            photonView.RPC("LoseAttackRight", RpcTarget.MasterClient);
        }
    }

    /// <summary>
    /// Runs on every client to play the clip. Only the owner also starts StepTime for movement and
    /// ActionNum for the timed action state, and only the master changes attack right.
    /// </summary>
    [PunRPC]
    public void PlayerAnim(byte num)
    {
        if (photonView.IsMine)
        {
            StartCoroutine(StepTime(num));
        }
        switch (num)
        {
            case 0:
                anim.Play("forward");
                if (PhotonNetwork.IsMasterClient)
                {
                    // A forward step claims the attack right only when nobody holds it.
                    if(gamecon.attackRight == 0)
                    {
                        gamecon.DecideAttackRight(team);
                    }
                }
                if (photonView.IsMine) StartCoroutine(ActionNum(action.forward,0.32f));
                break;
            case 1:
                anim.Play("backward");
                if (PhotonNetwork.IsMasterClient)
                {
                    // Stepping back gives up the attack right if this team holds it.
                    if(gamecon.attackRight == team)
                    {
                        gamecon.DecideAttackRight(0);
                    }
                }
                if (photonView.IsMine) StartCoroutine(ActionNum(action.backward, 0.32f));
                break;
            case 2:
                anim.Play("lunge");
                PlayVoice(0);
                if (photonView.IsMine)
                {
                    isPerform = true;
                    StartCoroutine(ActionNum(action.attacking, 0.36f));
                }
                break;
            case 3:
                anim.Play("idle_block");
                if (photonView.IsMine)
                {
                    isPerform = true;
                    StartCoroutine(ActionNum(action.blocking, 0.25f));
                }
                break;
            case 4:
                anim.Play("repost");
                PlayVoice(0);
                if (photonView.IsMine)
                {
                    StartCoroutine(ActionNum(action.repost, 0.25f));
                }
                break;
            case 5:
                anim.Play("sakud");
                if (PhotonNetwork.IsMasterClient)
                {
                    // If this team holds the right it drops to 0; if nobody holds it, the other
                    // team gets it.
                    if (gamecon.attackRight == team)
                    {
                        gamecon.DecideAttackRight(0);
                    }else if(gamecon.attackRight == 0)
                    {
                        gamecon.DecideAttackRight(otherteam);
                    }
                }
                if (photonView.IsMine) StartCoroutine(ActionNum(action.sakud, 0.32f));
                break;
            case 6:
                anim.Play("stepblock");
                if (photonView.IsMine)
                {
                    isPerform = true;
                    StartCoroutine(ActionNum(action.stepblock, 0.32f));
                }
                break;
            case 7:
                anim.Play("twing");
                if (PhotonNetwork.IsMasterClient)
                {
                    // Being knocked into twing hands the attack right from this team to the other.
                    if(gamecon.attackRight == team)
                    {
                        gamecon.DecideAttackRight(otherteam);
                    }
                }
                if (photonView.IsMine)
                {
                    StartCoroutine(ActionNum(action.twing, 0.15f));
                }
                se.Play(0);
                break;
        }
    }


    /// <summary>
    /// Sets the action and both contact flags, waits, and returns to idle only if no later call has
    /// replaced the action. For example, a block at 0 s followed by a repost at 0.1 s leaves repost
    /// in place when the block's wait ends at 0.25 s.
    /// </summary>
    private IEnumerator ActionNum(action a,float time)
    {
        isNewAction = true;
        isNewAction2 = true;
        action = a;
        yield return new WaitForSeconds(time);
        if(action == a)
        {
            action = action.idle;
            if (isPerform)
            {
                isPerform = false;
                // An action still marked as performing when it times out sends the attack right
                // back to the master to pass on.
                photonView.RPC("LoseAttackRight", RpcTarget.MasterClient);
            }
        }
    }


    /// <summary>
    /// Runs on the master and passes the right to the other team only if this team holds it, so
    /// repeated calls change nothing more.
    /// </summary>
    [PunRPC]
    public void LoseAttackRight()
    {
        if (gamecon.attackRight == team)
        {
            gamecon.DecideAttackRight(otherteam);
        }
    }

    /// <summary>
    /// Sets a short target speed that FixedUpdate eases MoveDir toward. For example, with movespeed
    /// 2 a forward step targets 2/20 = 0.1 units per fixed step for 0.1 s, then 0. Codes 3, 4 and 7
    /// cause no movement.
    /// </summary>
    private IEnumerator StepTime(byte num)
    {
        switch (num)
        {
            case 0:
                actionmul = smoothactionmul;
                TargetMoveDir = curmul * movespeed / 20;
                yield return new WaitForSeconds(0.1f);
                TargetMoveDir = 0;
                break;
            case 1:
                actionmul = smoothactionmul;
                TargetMoveDir = -curmul * movespeed / 20;
                yield return new WaitForSeconds(0.1f);
                TargetMoveDir = 0;
                break;
            // The lunge raises the easing rate first, waits 0.05 s, then pushes forward
            // thrustspeed times faster for 0.125 s before both return to normal.
            case 2:
                actionmul = smoothactionmul * thrustspeed;
                yield return new WaitForSeconds(0.05f);
                TargetMoveDir = curmul * movespeed * thrustspeed / 20;
                yield return new WaitForSeconds(0.125f);
                actionmul = smoothactionmul;
                TargetMoveDir = 0;
                break;
            case 5:
                actionmul = smoothactionmul;
                TargetMoveDir = -curmul * movespeed / 20;
                yield return new WaitForSeconds(0.1f);
                TargetMoveDir = 0;
                break;
            case 6:
                actionmul = smoothactionmul;
                TargetMoveDir = curmul * movespeed / 20;
                yield return new WaitForSeconds(0.1f);
                TargetMoveDir = 0;
                break;
        }
    }

    private void OnTriggerStay(Collider other)
    {
        // Only the owner judges contacts, using its own current action against the struck player
        // found through Ref_parent. Clearing isPerform means ActionNum will not later send
        // LoseAttackRight for this action.
        if (photonView.IsMine) { 
            if (other.CompareTag("Player"))
            {
                if (!isNewAction) return;
                PlayerController instance = other.GetComponent<Ref_parent>().baseParent;
                isPerform = false;
                isNewAction = false;
                instance.GetHit("body", action, this, other.ClosestPointOnBounds(transform.position));
            }if (other.CompareTag("Sword"))
            {
                if (!isNewAction2) return;
                PlayerController instance = other.GetComponent<Ref_parent>().baseParent;
                isPerform = false;
                isNewAction2 = false;
                instance.GetHit("sword", action, this, other.ClosestPointOnBounds(transform.position));
            }
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (photonView.IsMine)
        {
            // A Bullet contact while play is movable costs this player a point on every client
            // through DeadScore.
            if(collision.gameObject.tag == "Bullet" && gamecon.movable)
            {
                gamecon.menucon.SetDebug("Die");
                photonView.RPC("DeadScore",RpcTarget.All);
            }
            if(collision.gameObject.tag == "Stage")
            {
                // Stage contact sends this position, lifted by 0.2, to the other clients.
                photonView.RPC("UpdatePos", RpcTarget.Others, transform.position.x, transform.position.y+0.2f, transform.position.z);
            }
        }
    }

    public void SendUpdatePos(Player target)
    {
        // Sends this position, lifted by 0.32, to one given player only.
        photonView.RPC("UpdatePos", target, transform.position.x, transform.position.y+0.32f, transform.position.z);
    }



    [PunRPC]
    public void UpdatePos(float x,float y, float z)
    {
      transform.position = new Vector3(x, y, z);
        if (gamecon == null) return;
        // Skipped only when online with gamecon.myQ below 2 and no character selected; otherwise
        // the menu's camera targets are refreshed.
        if (!(gamecon.myQ < 2 && !gamecon.isOffline) || gamecon.isSelectedChar)
        {
            gamecon.menucon.UpdateCamTarget();
        }
    }

    public void Twing()
    {
        photonView.RPC("PlayerAnim", RpcTarget.All, (byte)7);
        gamecon.menucon.SetDebug("twing");
    }

    /// <summary>
    /// Runs on the struck player's instance on the attacker's client. act is the attacker's action
    /// and this.action is the struck player's own, as last synced.
    /// </summary>
    public void GetHit(string hitpart, action act,PlayerController attacker, Vector3 pos)
    {
        byte isHit = 0;//0:no1:block2:lose3:resist
        switch (act)//相手の行動値
        {
            case action.twing:
                break;
            case action.blocking:
                // A blocking attacker's contact counts as a block on a sword, and on the body only
                // when this player was attacking or reposting.
                if (hitpart == "sword")
                {
                    isHit = 1;
                }
                else
                {
                    if (action == action.attacking || action == action.repost)
                    {
                        isHit = 1;
                    }
                }
                break;
            case action.stepblock:
                if (hitpart == "sword")
                {
                    isHit = 1;
                }
                else
                {
                }
                break;
            case action.sakud:
                if (hitpart == "sword")
                {
                    isHit = 1;
                }
                break;
            case action.attacking:
                if (hitpart == "sword")
                {
                }
                else
                {
                    // A body contact is judged by this player's action. An attack against an
                    // attack gives 3, against a guard gives 1, and against anything else, such as
                    // idle, gives 2.
                    if (action == action.attacking || action == action.repost)
                    {
                        isHit = 3;
                    }else if(action == action.sakud || action == action.blocking || action == action.stepblock)
                    {
                        isHit = 1;
                    }
                    else
                    {
                        isHit = 2;
                    }
                }
                break;
            case action.repost:
                if (hitpart == "sword")
                {
                }
                else
                {
                    if (action == action.attacking || action == action.repost)
                    {
                        isHit = 3;
                    }
                    else if(action == action.sakud || action == action.blocking || action == action.stepblock)
                    {
                        isHit = 1;
                        // The attacker also gets GetHit as if this player had blocked its sword,
                        // which yields code 1, so the attacker is knocked into twing as well.
                        attacker.GetHit("sword",action.blocking,this,pos);
                    }
                    else
                    {
                        isHit = 2;
                    }
                }
                break;
            default :
                break;
        }


        byte isSword = 0;
        if (hitpart == "sword")
        {
            isSword = 1;
        }
        else if (hitpart == "body")
        {
            isSword = 0;
        }

        if (isHit > 0){
            // isSword picks the effect: 1 for sword sparks, 0 for body impact.
            photonView.RPC("HitPUN", RpcTarget.All, isSword, pos.x, pos.y, pos.z, isHit);
        }
    }

    [PunRPC]
    public void HitPUN(byte num, float x, float y, float z,byte command)
    {
        if (num == 1)//sword
        {
            Instantiate(HitParticle, new Vector3(x, y, z), Quaternion.identity);
        }else if(num == 0)//body
        {
            se.Play(1);
            se.Play(2);
            Instantiate(BodyParticle, new Vector3(x, y, z), Quaternion.identity);
        }


        switch (command)
        {
            case 0:
                break;
            case 1:
                PlayVoice(1);
                PlayerAnim(7);
                break;
            case 2:
                AddScore();
                break;
            case 3:
                PlayVoice(1);
                ResetR();
                break;

        }
    }

    /// <summary>
    /// Every client plays the losing clip and voice. Only the master, during play and with scoring
    /// not stopped, gives the point to the other team. For example, a hit on team 1 adds to
    /// Team2_score and calls CheckForNextAction(2).
    /// </summary>
    public void AddScore()
    {
        if (team == 1)
        {
            anim.Play("lose");
            PlayVoice(2);
        }
        else if (team == 2)
        {
            anim.Play("lose");
            PlayVoice(2);
        }
        if (gamecon.isStopScore) return;

        if (PhotonNetwork.IsMasterClient)
        {
            if (gamecon.gamestate == GameState.play)
            {
                byte scoring = 0;
                if (team == 1)
                {
                    scoring = 2;
                    gamecon.Team2_score++;
                }
                else if (team == 2)
                {
                    gamecon.Team1_score++;
                    scoring = 1;
                }
                gamecon.CheckForNextAction(scoring);
            }
        }
    }

    [PunRPC]
    public void DeadScore()
    {
        if (gamecon.isStopScore) return;
        if (PhotonNetwork.IsMasterClient)
        {
            if (gamecon.gamestate == GameState.play)
            {
                byte scoring = 0;
                if (team == 1)
                {
                    gamecon.Team1_score--;
                    scoring = 2;
                }
                else if (team == 2)
                {
                    gamecon.Team2_score--;
                    scoring = 1;
                }
                gamecon.CheckForNextAction(scoring);
            }
        }
    }

    [PunRPC]
    public void ResetR()
    {
        if (gamecon.isStopScore) return;

        if (gamecon.gamestate == GameState.play && PhotonNetwork.IsMasterClient)
        {
            if(gamecon.attackRight == 2)
            {
                gamecon.Team2_score++;
                gamecon.CheckForNextAction(2);
            }else if(gamecon.attackRight == 1)
            {
                gamecon.Team1_score++;
                gamecon.CheckForNextAction(1);
            }else if(gamecon.attackRight == 0)
            {
                gamecon.CheckForNextAction(3);
            }
        }
    }

    /// <summary>
    /// Random.Range with ints excludes its upper bound. So 0 picks clip 0 or 1, 1 picks 5 or 6, 2
    /// picks 2 to 4, and 3 picks 7 or 8.
    /// </summary>
    public void PlayVoice(byte num)
    {
        if (num == 0)
        {
            voicese.Play(Random.Range(0, 2));
        }
        else if (num == 1)
        {
            voicese.Play(Random.Range(5, 7));
        } else if (num == 2)
        {
            voicese.Play(Random.Range(2, 5));
        }else if (num == 3)
        {
            voicese.Play(Random.Range(7, 9));
        }
    }

    public void PlayWinner()
    {
        // The win clip and voice play on every client.
        photonView.RPC("PlayWinnerPUN",RpcTarget.All);
    }

    [PunRPC]
    public void PlayWinnerPUN()
    {
        anim.Play("win");
        PlayVoice(3);
    }


    /// <summary>
    /// Only the action crosses this stream, packed into one byte. Remote copies use it in GetHit
    /// and in the master's idle timer.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.IsWriting)
        {
            stream.SendNext((byte)action);
        }else if (stream.IsReading)
        {
            action = (action)(byte)stream.ReceiveNext();
        }
    }
}
