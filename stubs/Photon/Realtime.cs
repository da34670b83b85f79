// Stand-in for Photon Realtime's players and rooms, and PhotonServer: an in-process stand-in of
// the server that holds the rooms and lets the host (the example or a test) act as the other
// players, whose own code does not run here. Not Photon's code.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;
using Photon.Pun;
using UnityEngine;

namespace ExitGames.Client.Photon
{
    // A missing key reads null.
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get => TryGetValue(key, out var value) ? value : null;
            set => base[key] = value;
        }
    }
}

namespace Photon.Realtime
{
    public class AppSettings
    {
        public string AppIdChat = "";
        public string FixedRegion = "eu";
    }

    public enum DisconnectCause { DisconnectByClientLogic }

    public class RoomOptions
    {
        public int MaxPlayers;
    }

    public class Player
    {
        public int ActorNumber { get; internal set; } = -1;
        public string NickName { get; set; } = "";
        public Hashtable CustomProperties { get; } = new Hashtable();
        internal Room room;

        public bool IsLocal => this == PhotonNetwork.LocalPlayer;
        public bool IsMasterClient => room != null && room.MasterClientId == ActorNumber;

        public bool SetCustomProperties(Hashtable propertiesToSet)
        {
            foreach (var entry in propertiesToSet) CustomProperties[entry.Key] = entry.Value;
            return true;
        }
    }

    public class Room
    {
        readonly SortedDictionary<int, Player> players = new SortedDictionary<int, Player>();
        int nextActor = 1;

        public Room(string name, int maxPlayers)
        {
            Name = name;
            MaxPlayers = maxPlayers;
        }

        public string Name { get; }
        public int MaxPlayers { get; }
        public bool IsOpen { get; set; } = true;
        public int MasterClientId { get; private set; }
        public int PlayerCount => players.Count;
        internal bool IsFull => MaxPlayers > 0 && PlayerCount >= MaxPlayers;

        public Player GetPlayer(int id) => players.TryGetValue(id, out var player) ? player : null;
        public override string ToString() => Name;

        internal void Add(Player player)
        {
            player.ActorNumber = nextActor++;
            player.room = this;
            players[player.ActorNumber] = player;
            if (MasterClientId == 0) MasterClientId = player.ActorNumber;
        }

        // True when the master left and the next actor took over.
        internal bool Remove(Player player)
        {
            players.Remove(player.ActorNumber);
            player.room = null;
            if (player.ActorNumber != MasterClientId || players.Count == 0) return false;
            MasterClientId = players.Keys.First();
            return true;
        }
    }

    public static class PhotonServer
    {
        internal static readonly List<Room> rooms = new List<Room>();

        internal static bool Remove(Player player)
        {
            var room = player.room;
            bool switched = room.Remove(player);
            if (room.PlayerCount == 0) rooms.Remove(room);
            return switched;
        }

        // Another player opens a room and holds it as its master.
        public static Player OpenRoom(string roomName, string nickName)
        {
            var room = new Room(roomName, 10);
            rooms.Add(room);
            var player = new Player { NickName = nickName };
            room.Add(player);
            return player;
        }

        // Another player enters the local player's room.
        public static Player Enter(string nickName)
        {
            var player = new Player { NickName = nickName };
            PhotonNetwork.CurrentRoom.Add(player);
            PhotonNetwork.Raise(c => c.OnPlayerEnteredRoom(player));
            return player;
        }

        // Another player leaves the local player's room, and the objects it instantiated go with it.
        public static void Leave(Player player)
        {
            foreach (var view in UnityEngine.Object.FindObjectsOfType<PhotonView>().Where(v => v.Owner == player))
                UnityEngine.Object.Destroy(view.gameObject);
            var room = player.room;
            bool switched = Remove(player);
            PhotonNetwork.Raise(c => c.OnPlayerLeftRoom(player));
            if (switched) PhotonNetwork.Raise(c => c.OnMasterClientSwitched(room.GetPlayer(room.MasterClientId)));
        }

        // An RPC that another player's client sends to this view.
        public static void Rpc(PhotonView view, string methodName, params object[] parameters) => view.Execute(methodName, parameters);

        // An object that another player's client instantiated, seen here as its remote copy.
        public static GameObject Instantiate(Player owner, string prefabName, Vector3 position) =>
            PhotonNetwork.Spawn(owner, prefabName, position, Quaternion.identity);

        // The state that the owner's client wrote for its view, read by the remote copy here.
        public static void Serialize(PhotonView view, params object[] data)
        {
            foreach (var observed in view.gameObject.components.OfType<IPunObservable>())
            {
                try { observed.OnPhotonSerializeView(new PhotonStream(false, data), new PhotonMessageInfo()); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }

        // Forgets every room, the connection and the local player.
        public static void Reset()
        {
            rooms.Clear();
            PhotonNetwork.pending.Clear();
            PhotonNetwork.connected = PhotonNetwork.offlineMode = false;
            PhotonNetwork.CurrentRoom = null;
            PhotonNetwork.CloudRegion = null;
            PhotonNetwork.LocalPlayer = new Player();
            PhotonNetwork.PhotonServerSettings = new ServerSettings();
        }
    }
}
