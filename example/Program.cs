using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using ExitGames.Client.Photon;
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

    public static void Main()
    {
        var scene = MainScene.Build();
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
                // An RPC that another player's client sends to the GameController.
                case "rpc": PhotonServer.Rpc(scene.game.photonView, w[1]); break;
                default: Click(w[0], w.Length > 1 ? w[1] : null); break;
            }
        }
        Console.WriteLine("--- screen ---");
        foreach (var t in Object.FindObjectsOfType<Text>().Where(t => t.text != ""))
            Console.WriteLine(t.name + ": " + t.text);
    }

    static float Seconds(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static IEnumerable<Component> Shown() => Object.FindObjectsOfType<Component>();

    // Name.Method [arg]: the handler a button calls, Name being a component's type or its object's name.
    static void Click(string target, string arg)
    {
        var parts = target.Split('.');
        foreach (var c in Shown().Where(c => c.GetType().Name == parts[0] || c.name == parts[0]))
        {
            var m = c.GetType().GetMethod(parts[1]);
            if (m == null) continue;
            var ps = m.GetParameters();
            var args = ps.Select(q => q.ParameterType == typeof(PointerEventData) ? new PointerEventData()
                : Convert.ChangeType(arg, q.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            try { m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null); }
            catch (Exception e) { Debug.LogException(e); }
            return;
        }
        Console.WriteLine("no button " + target + " on the screen");
    }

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
