/*
 * Tests the parts beside the fight, reading them straight from the built scene s and advancing
 * time with Run: the camera that follows its targets, the tournament board that pairs teams, and
 * the chat panel with its channel button and app id check.
 */
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PartsTests : SceneTest
{
    [Fact]
    public void CameraFollowsItsTargetsAndPullsBackAsTheySpread()
    {
        // With no fighters the camera rests at basePos; setting base_num to 1 moves it to basePos2
        // within one frame.
        var cam = s.cam;
        Assert.Equal(cam.basePos, cam.transform.position);
        cam.base_num = 1;
        Run(0.02f);
        Assert.Equal(cam.basePos2, cam.transform.position);

        // Practice adds both fighters as targets, and after 3 s the camera is centred near x 0.
        Practice();
        Assert.Equal(2, cam.targets.Count);
        Run(3);
        Assert.InRange(cam.transform.position.x, -0.1f, 0.1f);
        float z = cam.offSet.z, y = cam.offSet.y;
        // Moving player 2 to x 26 spreads the targets, so the offset pulls back (z drops and y
        // rises by over 1) and the camera shifts right.
        game.player2con.transform.position = new Vector3(26, 0, 0);
        Run(3);
        Assert.True(cam.offSet.z < z - 1 && cam.offSet.y > y + 1);
        Assert.True(cam.transform.position.x > 5);
    }

    [Fact]
    public void CameraDropsDestroyedTargetsAndSkipsNone()
    {
        var cam = s.cam;
        var gone = new GameObject("gone");
        var kept = new GameObject("kept").transform;
        kept.position = new Vector3(10, 0, 0);
        // Destroying gone leaves a dead entry in the list; the next frame drops it and the camera
        // follows only kept at x 10.
        Object.Destroy(gone);
        cam.targets = new List<Transform> { gone.transform, kept };
        Run(0.02f);
        Assert.Equal(new List<Transform> { kept }, cam.targets);
        Assert.True(cam.transform.position.x > 0);
    }

    [Fact]
    public void TournamentBoardPairsTheTeamsThatHaveNotLost()
    {
        var t = s.board;
        // After 1.6 s, round 1 pairs teams 0 and 1 with 4 children in map, and NextTurn before any
        // winner leaves the round at 1.
        t.gameObject.SetActive(true);
        Run(1.6f);
        Assert.Equal((1, 0, 1, 4), (t.now_round, t.team1_num, t.team2_num, t.map.childCount));
        Assert.True(t.cur_fight.activeSelf);
        t.NextTurn();
        Assert.Equal(1, t.now_round);

        // SetWinner(1) lets side 1 win, so team 1 on side 2 is marked lost, the fight marker hides
        // and map grows by one child, then by another after 1.5 s.
        t.SetWinner(1);
        Run(0.1f);
        Assert.Equal((true, false, 5), (t.isLose[1], t.cur_fight.activeSelf, t.map.childCount));
        Run(1.5f);
        Assert.Equal(6, t.map.childCount);
        t.NextTurn();
        // Each later round pairs only teams without a loss: team 3 beats 0 in round 5 and team 4
        // beats 7 in round 6, so round 7 pairs 3 and 4.
        Assert.Equal((2, 2, 3), (t.now_round, t.team1_num, t.team2_num));
        foreach (var side in new[] { 2, 1, 2 })
        {
            t.SetWinner(side);
            t.NextTurn();
        }
        Assert.Equal((5, 0, 3), (t.now_round, t.team1_num, t.team2_num));
        t.SetWinner(2);
        t.NextTurn();
        Assert.Equal((6, 4, 7), (t.now_round, t.team1_num, t.team2_num));
        t.SetWinner(1);
        t.NextTurn();
        Assert.Equal((7, 3, 4), (t.now_round, t.team1_num, t.team2_num));
    }

    [Fact]
    public void ChatPartsShowTheChannelAndTheAppIdWarning()
    {
        // With no chat app id the checker shows a warning, and once AppIdChat is set its
        // description is emptied on the next frame.
        s.chatPanel.gameObject.SetActive(true);
        Run(0.02f);
        Assert.Contains("WARNING", s.appIdChecker.Description.text);
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "chat-app";
        Run(0.02f);
        Assert.Equal("", s.appIdChecker.Description.text);

        // SetChannel labels the button, and clicking it makes that channel the chat's current one.
        s.channel.SetChannel("general");
        Assert.Equal("general", s.channel.GetComponentInChildren<Text>().text);
        s.channel.OnPointerClick(new PointerEventData());
        Assert.Equal("general", s.chat.CurrentChannelText.text);

        // The panel accepts raycasts only while it is active.
        Assert.True(s.chatPanel.IsRaycastLocationValid(new Vector2(), null));
        s.chatPanel.gameObject.SetActive(false);
        Assert.False(s.chatPanel.IsRaycastLocationValid(new Vector2(), null));
    }
}
