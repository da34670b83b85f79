/*
 * Runs Program.Main on a script fed to standard input after clearing the engine and PhotonServer,
 * then reads the console log captured by SceneTest.
 */
using System;
using System.IO;
using System.Linq;
using Photon.Realtime;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The start as README runs it: Program reads the lines and builds the scene itself.
/// </summary>
public class StartTests : SceneTest
{
    /// <summary>
    /// Start returns the whole log, including output from the constructor's own start.
    /// </summary>
    string Start(string input, params string[] options)
    {
        EngineHost.Clear();
        PhotonServer.Reset();
        Console.SetIn(new StringReader(input));
        Program.Main(options);
        return log.ToString();
    }

    [Fact]
    public void AnotherPlayersFighterSpawnsAndStreamsItsBlock()
    {
        var output = Start(@"MenuController.Connect
wait 0.1
MenuController.CreateRoom
wait 0.1
enter Bob
wait 3.5
MenuController.SelectChar 1
spawn Bob player
rpc ReadyToPlay
wait 5.5
state Bob blocking
key D 1
key G 0.3");
        var bob = Object.FindObjectsOfType<PlayerController>().Single(p => !p.photonView.IsMine);
        // Bob's copy, set to blocking by the state line, ends the lunge in anim state "twing" on
        // team 2, and the score stays 0:0.
        Assert.Equal((2, "twing"), (bob.team, bob.anim.state));
        Assert.Contains("Score: 0:0", output);
    }

    [Fact]
    public void APhoneSceneMovesTheFighterByThePad()
    {
        var output = Start(@"MenuController.PlayOffline
MenuController.PlayPractice
MenuController.SelectChar 1
wait 5
MenuController.PadControl 1
wait 1
MenuController.PadControlOFF 1
MenuController.PadControl 2
wait 0.3
MenuController.PadControlOFF 2", "mobile");
        // With the "mobile" option, holding pad 1 and then pad 2 scores one point for team 1.
        Assert.Contains("Score: 1:0", output);
    }
}
