using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// The start: builds the main scene, runs its frames and delivers the lines of standard input as
/// a user's clicks and keys, or as the other players' moves. At the end it prints what the screen
/// shows.
/// </summary>
public static class Program
{
    static readonly Dictionary<string, Player> others = new Dictionary<string, Player>();

    // "mobile" builds the scene as a phone build has it, with the on-screen pad.
    public static void Main(string[] options)
    {
        var scene = MainScene.Build();
        scene.menu.isMobile = options.Contains("mobile");
        EngineHost.Frames(1);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0 || w[0].StartsWith("#")) continue;
            Console.WriteLine("> " + string.Join(" ", w));
            switch (w[0])
            {
                case "wait": EngineHost.Run(Seconds(w[1])); break;
                case "key":
                    var key = Enum.Parse<KeyCode>(w[1]);
                    Input.Hold(key);
                    EngineHost.Run(Seconds(w[2]));
                    Input.Release(key);
                    break;
                case "set": Set(w[1], string.Join(" ", w.Skip(2))); break;
                // Another player opens a room: open <room> <name>.
                case "open": others[w[2]] = PhotonServer.OpenRoom(w[1], w[2]); break;
                // Another player enters; their own client sets their games and wins to 0.
                case "enter":
                    var p = others[w[1]] = PhotonServer.Enter(w[1]);
                    p.SetCustomProperties(new Hashtable { { "total", 0 }, { "win", 0 } });
                    break;
                case "leave": PhotonServer.Leave(others[w[1]]); break;
                // An RPC that another player's client sends to the GameController, with its arguments.
                case "rpc":
                    var rpc = typeof(GameController).GetMethod(w[1]);
                    try { PhotonServer.Rpc(scene.game.photonView, w[1], Args(rpc, w.Skip(2).ToArray())); }
                    catch (Exception e) { Debug.LogException(e); }
                    break;
                // That player's client spawns its fighter at its place in the queue, seen here as a remote copy.
                case "spawn":
                    var place = scene.game.ActorQueue.IndexOf(others[w[1]].ActorNumber);
                    PhotonServer.Instantiate(others[w[1]], w[2], scene.game.player_start[place].position);
                    break;
                case "despawn": Object.Destroy(Fighter(w[1]).gameObject); break;
                // That player's client streams its fighter's action, as a byte.
                case "state": PhotonServer.Serialize(Fighter(w[1]), (byte)Enum.Parse<action>(w[2])); break;
                // A button that shows or hides an object.
                case "show": case "hide":
                    var shown = Object.FindObjectsOfType<Transform>().SelectMany(t => Enumerable.Range(0, t.childCount).Select(t.GetChild))
                        .FirstOrDefault(t => t.name == w[1]);
                    if (shown == null) Console.WriteLine("no object " + w[1] + " on the screen");
                    else shown.gameObject.SetActive(w[0] == "show");
                    // The next frame starts what was shown, before any click on it.
                    EngineHost.Frames(1);
                    break;
                default: Click(w[0], w.Skip(1).ToArray()); break;
            }
        }
        Console.WriteLine("--- screen ---");
        foreach (var t in Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            Console.WriteLine(t.name + ": " + t.text);
    }

    static float Seconds(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    // The view of the fighter that another player owns.
    static PhotonView Fighter(string player) => Object.FindObjectsOfType<PhotonView>().First(v => v.Owner == others[player]);

    static IEnumerable<Component> Shown() => Object.FindObjectsOfType<Component>();

    // Name.Method [arg]: the handler a button calls, Name being a component's type or its object's name.
    static void Click(string target, string[] arg)
    {
        var parts = target.Split('.');
        foreach (var c in Shown().Where(c => c.GetType().Name == parts[0] || c.name == parts[0]))
        {
            var m = c.GetType().GetMethod(parts[1]);
            if (m == null) continue;
            try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, Args(m, arg), null); }
            catch (Exception e) { Debug.LogException(e); }
            return;
        }
        Console.WriteLine("no button " + target + " on the screen");
    }

    // The words after a method's name as its parameters; a comma list is a byte array.
    static object[] Args(MethodInfo m, string[] words) => m.GetParameters().Select((q, i) =>
        q.ParameterType == typeof(PointerEventData) ? new PointerEventData()
        : q.ParameterType == typeof(byte[]) ? words[i].Split(',').Select(byte.Parse).ToArray()
        : Convert.ChangeType(i < words.Length ? words[i] : null, q.ParameterType, CultureInfo.InvariantCulture)).ToArray();

    // set <object> <value>: a Slider dragged, a Dropdown picked or an InputField typed in.
    static void Set(string name, string value)
    {
        foreach (var c in Shown().Where(c => c.name == name))
        {
            if (c is Slider s) s.value = Seconds(value);
            else if (c is Dropdown d) d.value = int.Parse(value);
            else if (c is InputField f) f.text = value;
            else continue;
            return;
        }
        Console.WriteLine("no field " + name + " on the screen");
    }
}
