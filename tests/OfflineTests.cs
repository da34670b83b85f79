using System;
using UnityEngine;
using Xunit;

public class OfflineTests : SceneTest
{
    [Fact]
    public void PracticeSpawnsTheBotAndThePickStartsTheCountdown()
    {
        menu.PlayOffline();
        Assert.True(menu.offlineUI.activeSelf);
        menu.PlayPractice();
        Assert.Equal("passive_bot(Clone)", game.player2con.name);
        Assert.True(menu.gameUI.activeSelf && menu.SelectCharMenu.activeSelf);
        menu.SelectChar(2);
        Assert.Equal("player2(Clone)", game.playercon.name);
        Run(5.2f);
        Assert.Contains("3\n2\n1\nStart!!\n", log.ToString().Replace("\r", ""));
        Assert.Equal("0:0", menu.scoring.text);
        Assert.True(game.movable);
    }

    [Fact]
    public void EachLevelSpawnsItsBot()
    {
        foreach (var (play, bot) in new (Action<MenuController>, string)[] {
            (m => m.PlayEasy(), "easy_bot"), (m => m.PlayNormal(), "normal_bot"), (m => m.PlayHard(), "hard_bot") })
        {
            Restart();
            menu.PlayOffline();
            play(menu);
            Assert.Equal(bot + "(Clone)", game.player2con.name);
            Assert.True(game.player2con.isBot);
        }
    }

    [Fact]
    public void WithNoPickIn10SecondsCharacter1IsPicked()
    {
        menu.PlayOffline();
        menu.PlayPractice();
        Run(9.9f);
        Assert.Null(game.playercon);
        Run(0.2f);
        Assert.Equal("player(Clone)", game.playercon.name);
    }

    [Fact]
    public void ALungeThatReachesTheOtherScoresUntil8()
    {
        var p = Practice();
        Hold(KeyCode.D, 1);
        Assert.Equal(1, game.attackRight);
        Assert.Equal(green, menu.side_1_light.color);
        Hold(KeyCode.G, 0.3f);
        Assert.Equal("1:0", menu.scoring.text);
        Assert.Same(game.gainLight, game.light_1.material);
        Assert.Equal("lose", game.player2con.anim.state);
        Assert.False(game.movable);
        Run(5);
        Assert.True(game.movable);
        Assert.Same(game.baseLight, game.light_1.material);

        game.Team1_score = 7;
        Lunge();
        Assert.Equal("8:0", menu.scoring.text);
        Assert.Equal(GameState.end, game.gamestate);
        Assert.Equal("win", p.anim.state);
    }

    [Fact]
    public void GetHitJudgesTheClash()
    {
        var p = Practice();
        var b = game.player2con;
        // A riposte met by a defence: both twing, no score.
        b.action = action.blocking;
        b.GetHit("body", action.repost, p, Vector3.zero);
        Assert.Equal(("twing", "twing", "0:0"), (p.anim.state, b.anim.state, menu.scoring.text));
        // Blocked on the sword.
        p.anim.Play("idle");
        b.action = action.idle;
        b.GetHit("sword", action.blocking, p, Vector3.zero);
        Assert.Equal(("idle", "twing"), (p.anim.state, b.anim.state));
        // A lunge on the body against a block.
        b.action = action.stepblock;
        b.anim.Play("idle");
        b.GetHit("body", action.attacking, p, Vector3.zero);
        Assert.Equal("twing", b.anim.state);
        // Both attacking: the one with attack right scores.
        b.action = action.attacking;
        game.attackRight = 2;
        b.GetHit("body", action.attacking, p, Vector3.zero);
        Assert.Equal("0:1", menu.scoring.text);
        Run(5);
        // A hit on the body.
        b.action = action.idle;
        b.GetHit("body", action.attacking, p, Vector3.zero);
        Assert.Equal(("lose", "1:1"), (b.anim.state, menu.scoring.text));
    }

    [Fact]
    public void MovementCommandPlaysWhatTheActionAllows()
    {
        var p = Practice();
        var cases = new (action, movement, string)[] {
            (action.idle, movement.back, "backward"), (action.twing, movement.back, "backward"),
            (action.blocking, movement.back, "sakud"), (action.repost, movement.back, "sakud"),
            (action.attacking, movement.back, null), (action.idle, movement.step, "forward"),
            (action.forward, movement.step, null), (action.idle, movement.attack, "lunge"),
            (action.stepblock, movement.attack, "lunge"), (action.blocking, movement.attack, "repost"),
            (action.sakud, movement.attack, null), (action.idle, movement.block, "idle_block"),
            (action.backward, movement.block, "sakud"), (action.forward, movement.block, "stepblock"),
            (action.twing, movement.block, "idle_block"), (action.attacking, movement.block, null) };
        foreach (var (act, move, played) in cases)
        {
            Run(1);
            p.anim.Play(null);
            p.action = act;
            p.MovementCommand(move);
            Assert.True(played == p.anim.state, act + " " + move + " played " + p.anim.state);
        }
    }

    [Fact]
    public void AttackRightIsTakenLostAndHandedOn()
    {
        var p = Practice();
        p.PlayerAnim(0);
        Assert.Equal(1, game.attackRight);
        p.PlayerAnim(1);
        Assert.Equal(0, game.attackRight);
        p.PlayerAnim(5);
        Assert.Equal(2, game.attackRight);
        game.player2con.PlayerAnim(7);
        Assert.Equal(1, game.attackRight);
        // Idle for over 0.75 s loses it.
        Run(1.2f);
        Assert.Equal(0, game.attackRight);
        // A lunge that meets nothing hands it on.
        game.player2con.transform.position = new Vector3(10, 0, 0);
        p.PlayerAnim(0);
        Run(0.4f);
        p.PlayerAnim(2);
        Run(0.4f);
        Assert.Equal(2, game.attackRight);
        Assert.Equal((grey, green), (menu.side_1_light.color, menu.side_2_light.color));
        // Handed on once: a later step keeps attack right.
        game.DecideAttackRight(1);
        p.MovementCommand(movement.step);
        Assert.Equal(1, game.attackRight);
    }

    [Fact]
    public void ALungeThrustsAtItsOwnPace()
    {
        var p = Practice();
        float x = p.transform.position.x;
        p.MovementCommand(movement.attack);
        Run(0.75f);
        Assert.InRange(p.transform.position.x - x, 1.6f, 2.2f);
    }

    [Fact]
    public void VersusSpawnsTheSecondPlayerAndRestartsAt0To0()
    {
        menu.PlayOffline();
        menu.PlayVersus();
        menu.SelectChar(1);
        Assert.True(menu.SelectCharMenu2.activeSelf);
        menu.SelectChar2(2);
        var p2 = game.player2con;
        Assert.Equal("player2(Clone)", p2.name);
        Run(5);
        float x = p2.transform.position.x;
        Hold(KeyCode.LeftArrow, 1);
        Assert.True(p2.transform.position.x < x - 0.5f);
        game.Team2_score = 7;
        Hold(KeyCode.LeftArrow, 0.5f);
        Hold(KeyCode.Comma, 0.3f);
        Assert.Equal("win", p2.anim.state);
        Assert.Equal(("0:0", GameState.play), (menu.scoring.text, game.gamestate));
        Run(5);
        Assert.True(game.movable);
    }

    [Fact]
    public void PadPressesOnlyWhileMovementIsAllowed()
    {
        menu.PlayOffline();
        menu.PlayVersus();
        menu.SelectChar(1);
        menu.SelectChar2(1);
        menu.PadControl(1);
        menu.PadControl2(0);
        Assert.False(game.playercon.controls[1] || game.player2con.controls[0]);
        Run(5);
        menu.PadControl(1);
        menu.PadControl2(0);
        Assert.True(game.playercon.controls[1] && game.player2con.controls[0]);
        menu.PadControlOFF(1);
        menu.PadControl2OFF(0);
        Assert.False(game.playercon.controls[1] || game.player2con.controls[0]);
    }
}
