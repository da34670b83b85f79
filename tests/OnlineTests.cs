/*
 * Drives the online flow through the built scene, with PhotonServer acting as the server and the
 * other clients: connecting and changing region, creating, finding and joining rooms, the actor
 * queue that rotates fighters between rounds, a master leaving, queue text, the Tab scoreboard and
 * remote fighter copies. Each test starts from Connect or OnlineRoom and advances simulated time
 * with Run so that server answers and timers land. It then reads the menu and game fields.
 */
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using Xunit;

public class OnlineTests : SceneTest
{
    [Fact]
    public void ConnectNamesThePlayerAndShowsTheRegion()
    {
        Connect();
        Assert.True(menu.joinPage.activeSelf);
        // The nickname is expected to be "Player" followed by digits.
        Assert.Matches("^Player[0-9]+$", PhotonNetwork.NickName);
        Assert.Equal("Europe", menu.servername.text);
        // openServerMenu toggles: the first call shows the server list and the second hides it.
        menu.openServerMenu();
        Assert.True(menu.serverlist_menu.activeSelf);
        menu.openServerMenu();
        Assert.False(menu.serverlist_menu.activeSelf);
        // The label reads "changing.." at once, and only after a Run does the server's answer set
        // the new region name.
        menu.ConnectToserver("jp");
        Assert.Equal("changing..", menu.servername.text);
        Run(0.1f);
        Assert.Equal("Japan", menu.servername.text);
        menu.Back();
        Assert.True(menu.connectPage.activeSelf && !menu.joinPage.activeSelf);
    }

    [Fact]
    public void CreateRoomMakesTheCreatorHeadTheQueue()
    {
        Connect();
        menu.OpenCreateMenu();
        var creation = menu.CreateMenu.GetComponent<RoomCreation>();
        // SelectOne(2) marks the second mode, so dual_mode turns grey while tour_mode stays white.
        creation.SelectOne(2);
        Assert.Equal((grey, Color.white), (creation.dual_mode.color, creation.tour_mode.color));
        menu.CloseCreateMenu();
        Assert.False(menu.CreateMenu.activeSelf);
        // The room's name, shown in gameState, is expected to be 10 followed by one digit once the
        // server answers.
        menu.CreateRoom();
        Run(0.1f);
        Assert.Matches("^10[0-9]$", menu.gameState.text);
        Assert.True(menu.gameUI.activeSelf);
        // The creator is the only actor in the queue and starts with 0 wins of 0 games; with no
        // opponent the game waits and the second name shows "....".
        Assert.Equal(new List<int> { PhotonNetwork.LocalPlayer.ActorNumber }, game.ActorQueue);
        Assert.Equal((0, 0), ((int)PhotonNetwork.LocalPlayer.CustomProperties["win"], (int)PhotonNetwork.LocalPlayer.CustomProperties["total"]));
        Assert.Equal((GameState.wait, "...."), (game.gamestate, menu.player2_name.text));
        Assert.Equal("Now your turn!", menu.myqueueInfo.text);
    }

    [Fact]
    public void ATakenRoomNameFails()
    {
        Connect();
        // Seeding 7 again after the draw makes CreateRoom repeat the same random sequence, so its
        // name collides with the room Alice opened and creation fails back to the join page.
        Random.InitState(7);
        int digit = Random.Range(0, 10);
        Random.InitState(7);
        PhotonServer.OpenRoom("21" + digit, "Alice");
        menu.CreateRoom();
        Run(0.1f);
        Assert.StartsWith("Created room failed: ", menu.debugMessage.text);
        Assert.True(menu.joinPage.activeSelf);
    }

    [Fact]
    public void FindRoomKeepsTryingUntilARoomOpens()
    {
        Connect();
        // With no room open, FindRoom keeps the finding panel up and retries, so a room opened 2 s
        // later is joined within another 1.1 s.
        menu.FindRoom();
        Run(0.1f);
        Assert.Equal("no open room", menu.debugMessage.text);
        Assert.True(menu.Findingmatch.activeSelf);
        Run(2);
        PhotonServer.OpenRoom("555", "Alice");
        Run(1.1f);
        Assert.True(menu.gameUI.activeSelf && !menu.Findingmatch.activeSelf);
        Assert.Equal("555", menu.gameState.text);

        // The second run checks that CancelFind stops the retries, so a room opened afterwards is
        // not joined.
        Restart();
        Connect();
        menu.FindRoom();
        Run(0.1f);
        menu.CancelFind();
        Assert.Equal("Cancelled", menu.debugMessage.text);
        Run(1);
        PhotonServer.OpenRoom("555", "Alice");
        Run(2);
        Assert.True(menu.joinPage.activeSelf && !menu.Findingmatch.activeSelf);
    }

    [Fact]
    public void JoinRoomByCode()
    {
        Connect();
        menu.OpenJoinMenu();
        Assert.True(menu.JoinCode.activeSelf);
        menu.CloseJoin();
        Assert.False(menu.JoinCode.activeSelf);
        menu.inputCode.text = "777";
        // JoinRoom shows the finding panel at once; an unknown code reports its name and hides the
        // panel again.
        menu.JoinRoom();
        Assert.True(menu.Findingmatch.activeSelf);
        Run(0.1f);
        Assert.Equal("no room named 777", menu.debugMessage.text);
        Assert.False(menu.Findingmatch.activeSelf);
        PhotonServer.OpenRoom("777", "Alice");
        menu.JoinRoom();
        Run(0.1f);
        Assert.Equal("777", menu.gameState.text);
        // The local player enters Alice's room second and gets actor number 2.
        Assert.Equal(2, PhotonNetwork.LocalPlayer.ActorNumber);
    }

    [Fact]
    public void TheQueueRunsRoundsAndTheLoserGoesToTheBack()
    {
        // The local player is actor 1 and Bob is 2; Carol enters as 3, and the queue keeps the
        // order of entering.
        var bob = OnlineRoom();
        var carol = Enter("Carol");
        Assert.Equal(new List<int> { 1, 2, 3 }, game.ActorQueue);
        Assert.Equal(("Bob", "Now your turn!"), (menu.player2_name.text, menu.myqueueInfo.text));
        // After 3.1 s character choice opens, and SelectChar(1) puts the local fighter at the
        // first start point.
        Run(3.1f);
        Assert.True(menu.SelectCharMenu.activeSelf);
        menu.SelectChar(1);
        Assert.Equal(game.player_start[0].position.x, game.playercon.transform.position.x);
        // Bob's fighter is spawned at the second start point, and ReadyToPlay starts the
        // countdown; after it Bob's fighter is on team 2 and the score reads 0:0.
        var other = PhotonServer.Instantiate(bob, "player", game.player_start[1].position).GetComponent<PlayerController>();
        PhotonServer.Rpc(game.photonView, "ReadyToPlay");
        Run(5.2f);
        Assert.Equal((2, "0:0"), (other.team, menu.scoring.text));

        // With team 1 at 7, one lunge makes 8:0 and wins the round: loser Bob goes behind Carol
        // (queue 1, 3, 2), and wins and totals update on both players.
        game.Team1_score = 7;
        Lunge();
        Assert.Equal(("8:0", "win"), (menu.scoring.text, game.playercon.anim.state));
        Assert.Equal(new List<int> { 1, 3, 2 }, game.ActorQueue);
        Assert.Equal((1, 1), ((int)PhotonNetwork.LocalPlayer.CustomProperties["win"], (int)PhotonNetwork.LocalPlayer.CustomProperties["total"]));
        Assert.Equal((0, 1), ((int)bob.CustomProperties["win"], (int)bob.CustomProperties["total"]));
        Assert.Equal(("Carol", "1/1"), (menu.player2_name.text, menu.scoreboardman.scores[0].text));
        // 3.1 s after the win the local fighter is destroyed and character choice opens for the
        // next pair.
        Run(3.1f);
        Assert.True(game.playercon == null);
        Assert.True(menu.SelectCharMenu.activeSelf);

        // Carol, now playing, leaves: the round ends and the next pair is called.
        menu.SelectChar(1);
        // Leave removes Carol's actor from the queue at once.
        PhotonServer.Leave(carol);
        Assert.Equal(new List<int> { 1, 2 }, game.ActorQueue);
        Run(3.1f);
        Assert.True(game.playercon == null);
        // Bob leaves too, his fighter with him: the last one waits.
        PhotonServer.Leave(bob);
        Assert.True(other == null);
        // With one player left the game goes back to waiting.
        Assert.Equal(("..Wait for players..", GameState.wait), (menu.debugMessage.text, game.gamestate));
        // LeaveRoom needs a Run before the join page returns.
        menu.LeaveRoom();
        Run(0.1f);
        Assert.True(menu.joinPage.activeSelf);

        // From practice, LeaveRoom returns to the offline menu without a Run.
        Restart();
        Practice();
        menu.LeaveRoom();
        Assert.True(menu.offlineUI.activeSelf && !menu.gameUI.activeSelf);
    }

    [Fact]
    public void AChangeOfMasterMakesEveryoneLeave()
    {
        Connect();
        var alice = PhotonServer.OpenRoom("777", "Alice");
        menu.inputCode.text = "777";
        menu.JoinRoom();
        Run(0.1f);
        // The RPC's byte payload is passed as it stands; afterwards the local queue place is 1 and
        // player 1's name shows Alice.
        PhotonServer.Rpc(game.photonView, "UpdateMemberPUN", new byte[] { 1, 2, 0, 0, 0, 0, 0, 0, 0, 0 });
        Assert.Equal((1, "Alice"), (game.myQ, menu.player1_name.text));
        // When Alice, who opened the room, leaves, the local client leaves too: join page, no game
        // UI, no current room.
        PhotonServer.Leave(alice);
        Run(0.1f);
        Assert.True(menu.joinPage.activeSelf && !menu.gameUI.activeSelf);
        Assert.Null(PhotonNetwork.CurrentRoom);
    }

    [Fact]
    public void QueueTextFollowsThePlace()
    {
        OnlineRoom();
        // Place 1 fights now, place 2 is next, and past that the text counts the players ahead, so
        // place 4 gives 3; offline the text is empty.
        foreach (var (place, text) in new[] { (1, "Now your turn!"), (2, "-You are the next player-"), (4, "3 Players in queue") })
        {
            game.myQ = place;
            menu.UpdateQueue();
            Assert.Equal(text, menu.myqueueInfo.text);
        }
        game.isOffline = true;
        menu.UpdateQueue();
        Assert.Equal("", menu.myqueueInfo.text);
    }

    [Fact]
    public void ScoreboardShowsOnTabOnlineOnly()
    {
        OnlineRoom();
        // The scoreboard shows only while Tab is held and is hidden one frame after release.
        Hold(KeyCode.Tab, 0.1f);
        Assert.True(menu.scoreboard.activeSelf);
        Run(0.02f);
        Assert.False(menu.scoreboard.activeSelf);
        var board = menu.scoreboardman;
        Assert.Equal((PhotonNetwork.NickName, "0/0", "Bob"), (board.names[0].text, board.scores[0].text, board.names[1].text));
        Assert.Equal((true, false), (board.icons[0].gameObject.activeSelf, board.icons[1].gameObject.activeSelf));
        Assert.Equal(237, board.my_cursor.localPosition.y);
        // An actor number that is not in the room shows "--- error ---" with an empty score, and
        // rows past the players stay blank.
        board.playernum[1] = 9;
        board.UpdateScoreboard();
        Assert.Equal(("--- error ---", "", ""), (board.names[1].text, board.scores[1].text, board.names[2].text));

        // In practice Tab never opens the scoreboard.
        Restart();
        Practice();
        Input.Hold(KeyCode.Tab);
        Run(0.1f);
        Assert.False(menu.scoreboard.activeSelf);
    }

    [Fact]
    public void ARemoteCopyReadsTheStreamAndTeam2HandsAttackRightOn()
    {
        var bob = OnlineRoom();
        // Bob's copy is not owned locally, so it takes its action from the stream, where the
        // serialized byte becomes action.attacking.
        var copy = PhotonServer.Instantiate(bob, "player", game.player_start[1].position).GetComponent<PlayerController>();
        Run(0.02f);
        Assert.False(copy.photonView.IsMine);
        PhotonServer.Serialize(copy.photonView, (byte)action.attacking);
        Assert.Equal(action.attacking, copy.action);
        // After DecideAttackRight(2), the team-2 copy's LoseAttackRight RPC hands the right to
        // side 1 and lights side_1_light green.
        game.DecideAttackRight(2);
        PhotonServer.Rpc(copy.photonView, "LoseAttackRight");
        Assert.Equal(1, game.attackRight);
        Assert.Equal(green, menu.side_1_light.color);
    }
}
