using System;
using System.IO;
using Photon.Realtime;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game anew: the scene as example/ builds it, a fresh network stand-in and an
/// empty save folder, with the log kept to read.
/// </summary>
public abstract class SceneTest : IDisposable
{
    protected MainScene s;
    protected readonly StringWriter log = new StringWriter();
    readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    protected MenuController menu => s.menu;
    protected GameController game => s.game;

    protected SceneTest()
    {
        Console.SetOut(log);
        Application.persistentDataPath = dir;
        Restart();
    }

    public void Dispose()
    {
        if (Directory.Exists(dir)) Directory.Delete(dir, true);
    }

    // A new start of the program, keeping the save folder.
    protected void Restart()
    {
        EngineHost.Clear();
        PhotonServer.Reset();
        s = MainScene.Build();
        EngineHost.Frames(1);
    }

    protected static void Run(float seconds) => EngineHost.Run(seconds);

    protected static void Hold(KeyCode key, float seconds)
    {
        Input.Hold(key);
        Run(seconds);
        Input.Release(key);
    }

    // Offline against the passive bot, character 1 picked and the countdown over.
    protected PlayerController Practice()
    {
        menu.PlayOffline();
        menu.PlayPractice();
        menu.SelectChar(1);
        Run(5.2f);
        return game.playercon;
    }

    // Player 1 steps in and lunges into the other fighter.
    protected static void Lunge()
    {
        Hold(KeyCode.D, 1);
        Hold(KeyCode.G, 0.3f);
    }

    // Connect clicked and the master server's answer in.
    protected void Connect()
    {
        menu.Connect();
        Run(0.1f);
    }

    // Online in a room made here, which Bob enters, his client setting his games and wins to 0.
    protected Player OnlineRoom()
    {
        Connect();
        menu.CreateRoom();
        Run(0.1f);
        return Enter("Bob");
    }

    protected static Player Enter(string name)
    {
        var p = PhotonServer.Enter(name);
        p.SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "total", 0 }, { "win", 0 } });
        return p;
    }

    protected static readonly Color green = new Color(0.25f, 1, 0), grey = new Color(0.5f, 0.5f, 0.5f);
}
