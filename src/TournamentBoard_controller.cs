/*
 * Drives an eight-slot bracket on the map transform. Each round places the cur_fight marker,
 * SetWinner flags the loser in isLose and animates the winner's two line segments, and NextTurn
 * advances only after a winner is set. Rounds 1 to 4 pair slots 0-1 through 6-7 on floor 1. Rounds
 * 5 and 6 pair the survivors of slots 0-1 against 2-3, then 4-5 against 6-7, on floor 2. Later
 * rounds pit the survivors of slots 0-3 against 4-7 on floor 3.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TournamentBoard_controller : MonoBehaviour
{
    public Transform map;
    public GameObject[] allLines;
    public List<GameObject> curline;
    public GameObject cur_fight;
//=========================
    public float[] Y_Linepos;
    public float[] X_Linepos;
    public float[] X_Linepos_2;
    public float[] X_Linepos_3;
    public float[] X_Linepos_4;
    public float[] X_Linepos_5;
    public float[] X_Linepos_6;
    public Image Award_pic;
    //玩家ID
    public int myIndex;
    public Color myColor;
    //當前回合
    public int now_round;
    public int team1_num;
    public int team2_num;
    //紀錄勝負
    public byte winner_side = 0;
    //誰已經輸過了
    public bool[] isLose;
    public int mainfloor;
    void Start()
    {
        InitP();
    }

    void Update()
    {
        
    }

    void InitP()
    {
        // Eight slots, all starting as not lost.
        isLose = new bool[8];
        curline.Clear();
        now_round = 1;

        cur_fight.SetActive(true);
        //畫線
        UpdateRound();

    }

    public void SetWinner(int side)
    {
        int targetindex = 0;
        if(side == 1)
        {
            targetindex = team1_num;
            // Flagging the loser lets UpdateRound's IndexOf skip it when later rounds pick each
            // side.
            isLose[team2_num] = true;
        }
        else
        {
            targetindex = team2_num;
            isLose[team1_num] = true;
        }


        cur_fight.SetActive(false);

        winner_side = (byte)side;
        // The winner's line belongs to the next floor. For example, slot 3 winning in round 2
        // draws on floor 2 at X_Linepos_3[1].
        StartCoroutine(DrawLine(targetindex, mainfloor+1));

    }

    //畫線編號
    IEnumerator DrawLine(int num, int floor)
    {
        // floor 表示現在是第幾場的
        float theX = 0;

        int base_ind = 0;
        //不能像原本直接用 round * 2 - 4，因為有敗部
        if (floor == 1)
        {
            // Each slot has its own x on floor 1. Higher floors share one x per pair (num / 2) or
            // per block of four (num / 4).
            base_ind = num;
            theX = X_Linepos[base_ind];
        }
        else if (floor == 2)
        {
            base_ind = num / 2;
            theX = X_Linepos_3[base_ind];
        }
        else if (floor == 3)
        {
            base_ind = num / 4;
            theX = X_Linepos_5[base_ind];
        }

        //畫線
        GameObject theline = Instantiate(allLines[floor * 2 - 2], map);
        // Each floor uses two line prefabs and two Y rows, at indices floor*2-2 and floor*2-1.
        theline.transform.localPosition = new Vector2(theX, Y_Linepos[(floor - 1) * 2]);

        yield return new WaitForSeconds(1.5f);

        //畫線
        if (floor == 1)
        {
            theX = X_Linepos_2[base_ind];
        }
        else if (floor == 2)
        {
            theX = X_Linepos_4[base_ind];
        }
        else if (floor == 3)
        {
            theX = X_Linepos_6[base_ind];
        }

        GameObject theline2 = 
            Instantiate(allLines[floor * 2 - 1], map);

        theline2.transform.localPosition = 
            new Vector2(theX, Y_Linepos[(floor - 1) * 2 + 1]);
    }

    public void NextTurn()
    {
        // NextTurn does nothing until SetWinner has set winner_side.
        if (winner_side > 0) {
            
            cur_fight.SetActive(true);
            winner_side = 0;
            now_round++;

            UpdateRound();
        }
    }

    void UpdateRound()
    {
        float xpos = 0;
        if (now_round > 4)
        {
            if (now_round > 6)
            {
                // 最後一場吧
                mainfloor = 3;
            }
            else
            {
                //常規回合
                mainfloor = 2;
                xpos = X_Linepos_5[now_round - 5];
            }
            // Each side is the team of its half of the match's block that has not lost.
            int half = mainfloor == 2 ? 2 : 4;
            int first = mainfloor == 2 ? (now_round - 5) * 4 : 0;
            // Round 5 searches slots 0-1 against 2-3, round 6 searches 4-5 against 6-7, and floor
            // 3 searches 0-3 against 4-7.
            team1_num = System.Array.IndexOf(isLose, false, first, half);
            team2_num = System.Array.IndexOf(isLose, false, first + half, half);
        }
        else 
        {
            //第一回合
            mainfloor = 1;
            team1_num = now_round * 2 - 2;
            team2_num = now_round * 2 - 1;
            // First-round entries draw both teams' floor-1 lines as the match opens.
            StartCoroutine(DrawLine(team1_num, mainfloor));
            StartCoroutine(DrawLine(team2_num, mainfloor));
            xpos = X_Linepos_3[now_round-1];
        }
        
        // The marker sits on the second Y row of the current floor. In round 7 and later xpos
        // stays 0.
        cur_fight.transform.localPosition =
            new Vector2(xpos, Y_Linepos[mainfloor*2 - 1]);
    }
}
